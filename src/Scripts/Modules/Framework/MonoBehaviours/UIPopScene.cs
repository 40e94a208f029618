/*
 * Loads the pop-game scene. It plays the pop music, creates a temporary recharge view, the net
 * pool manager and the marquee, then removes the recharge view. Once loading is marked ready,
 * PopGameMgr is told the world was entered.
 */
using UnityEngine;
using System.Collections;
using PopGame;

public class UIPopScene : UIPreLoadScene {
	protected override IEnumerator LoadingResources() {
		MonoSingleton<UIMgr>.Instance ().ShowGameManager ();
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.RECHARGEVIEW);
		MusicMngr.Instance().PlayBGM(EN_MUSIC_TYPE.MUSIC_BG_POPGAME, true);
		yield return new WaitForFixedUpdate();

		GameObject fishMngr = (GameObject)GameObject.Instantiate (MonoSingleton<UIMgr>.Instance ().GetPrefab (EN_UI_TYPE.FISHNETPOOLMNGR));
		fishMngr.name = "FihsNetPoolMngr";
		yield return new WaitForFixedUpdate();

		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.PAOMADENG);
		yield return new WaitForFixedUpdate();

		MonoSingleton<UIMgr>.Instance ().DestoryUI (EN_UI_TYPE.RECHARGEVIEW);
		isLoadingReady = true;

		Singleton<PopGameMgr>.Instance().EnterPopWorldSuccess();
	}
}
