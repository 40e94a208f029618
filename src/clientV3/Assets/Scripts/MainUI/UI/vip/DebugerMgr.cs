/*
 * Shows the child arrow once the UISKIP interface is not showing, then stays idle until Init hides
 * the arrow and rearms it.
 */
using UnityEngine;


public class UIShowPlayerPosition : MonoBehaviour {

	Transform mArrow;
	
	bool isShow = false;
	
	float mTime;
	public AnimationCurve animationCurve;
	
	void Awake()
	{
		mArrow = transform.FindChild("empty");
	}
	
	public void Init(Vector3 vec){
		mArrow.gameObject.SetActive(false);
		isShow = false;
	}
	
	void Update(){
		if (isShow || MonoSingleton<UIMgr>.Instance().IsShow(EN_UI_TYPE.UISKIP))
			return;
		
		isShow = true;
		mTime = 0;
		mArrow.gameObject.SetActive(true);
	}
}
