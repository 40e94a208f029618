/*
 * Base for the scene loaders. Awake creates the loading slider above the scene's loading panel. It
 * then runs the subclass's LoadingResources alongside a simulated progress bar. The bar ends only
 * after LoadingResources sets isLoadingReady.
 */
using UnityEngine;
using System.Collections;

public class UIPreLoadScene : UIView {
	private Transform m_PanelLoading;

	private UILoadScene goSilder;

	protected bool isLoadingReady;
	public float startPercent = .5f;

	protected override void Awake() {
		base.Awake ();

		isLoadingReady = false;
		goSilder = MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene> ();
		m_PanelLoading = transform.FindChild ("PanelLoading");
		
		m_PanelLoading.GetComponent<UIPanel> ().depth = 300;
		// Depth 301 keeps the slider drawn above the loading panel at 300.
		goSilder.GetComponent<UIPanel>().depth = 301;

		StartCoroutine (LoadingResources ());
		StartCoroutine (UnrealLoading ());
	}
	protected virtual IEnumerator LoadingResources() {
		yield return new WaitForFixedUpdate ();
		isLoadingReady = true;
	}

	IEnumerator UnrealLoading() {
		while (!isLoadingReady || startPercent < 1f) {
			// The bar gains 0.03 per frame but is capped at 0.98 until ready. From 0.5 it reaches
			// 0.98 in about 16 frames, then jumps to 1 on the first frame after ready.
			startPercent = Mathf.Clamp (startPercent + 0.03f, 0f,isLoadingReady?1f:.98f);
			goSilder.SetPress (startPercent);
			yield return null;
		}
		if (startPercent >= 1f) {
			// The slider UI and loading panel are removed only once the bar has reached 1.
			MonoSingleton<UIMgr>.Instance ().DestoryUI (EN_UI_TYPE.LOADSCENE);
			GameObject.Destroy (m_PanelLoading.gameObject);	
		}
	}

	protected void PreLoad () {
		//提前加载炮台预制
		MonoSingleton<UIMgr>.Instance ().CreateUI (EN_UI_TYPE.FORGEVIEW).GetComponent<UIForgeView>().ToEquipmentFormTemID(Singleton<GameMgr>.Instance().Self.Equipment.GunTemplate.ID);
		MonoSingleton<UIMgr>.Instance().DestoryUI (EN_UI_TYPE.FORGEVIEW);
	}
}
