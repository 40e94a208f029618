/*
 * Builds the fishing scene one piece per frame. It creates a chat UI, then instantiates the
 * shooters, fish pool, net pool manager, scrolling background and utils prefabs under fixed names.
 * Next it creates the fish-sync and marquee UIs and removes the chat UI. Finally it preloads the
 * gun, marks loading ready so the progress bar can finish, and asks the server to enter the fish
 * room.
 */
using UnityEngine;
using System.Collections;

public class UIFishScene : UIPreLoadScene {
	protected override IEnumerator LoadingResources() {
		MonoSingleton<UIMgr>.Instance ().ShowGameManager ();
		yield return new WaitForEndOfFrame ();
		
		// The chat UI is created here and destroyed again near the end of the load.
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.UICHAT);
		yield return new WaitForEndOfFrame ();
		
		GameObject shooters = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.SHOOTERS));
		shooters.name = "Shooters";
		yield return new WaitForFixedUpdate ();
		
		GameObject fishPool = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.FISHPOOL));
		fishPool.name = "FishPool";
		yield return new WaitForEndOfFrame ();
		
		GameObject fishMngr = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.FISHNETPOOLMNGR));
		fishMngr.name = "FihsNetPoolMngr";
		yield return new WaitForEndOfFrame ();
		
		GameObject bgFish = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.ROLLBGCHANGESCENE));
		bgFish.name = "RollBgChangeScene";
		yield return new WaitForEndOfFrame ();
		
		GameObject gameUtil = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.GAMEUTILS));
		gameUtil.name = "GameUtils";
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.SYNCHRONINGFISHS);
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.PAOMADENG);
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().DestoryUI (EN_UI_TYPE.UICHAT);
		yield return new WaitForEndOfFrame ();

		PreLoad ();
		yield return new WaitForEndOfFrame ();
		isLoadingReady = true;
		// Room entry is requested only after every scene object and UI above exists.
		MonoSingleton<NetMgr>.Instance().EnterFishRoom(false);
	}
}
