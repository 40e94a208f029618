/*
 * Loads the major-game scene. A recharge view and the marquee are created across physics steps,
 * and the recharge view is destroyed again. Loading is then marked ready and MajorGameMgr enters
 * the major world.
 */
using UnityEngine;
using System.Collections;

public class UIMajorScene : UIPreLoadScene {
	protected override IEnumerator LoadingResources() {
		MonoSingleton<UIMgr>.Instance ().ShowGameManager ();
		yield return new WaitForFixedUpdate();
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.RECHARGEVIEW);
		yield return new WaitForFixedUpdate();
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.PAOMADENG);
		yield return new WaitForEndOfFrame ();
		
		MonoSingleton<UIMgr>.Instance ().DestoryUI (EN_UI_TYPE.RECHARGEVIEW);
		isLoadingReady = true;
		MonoSingletonDes<MajorGameMgr>.Instance ().EnterMajorWorld ();
	}
}
