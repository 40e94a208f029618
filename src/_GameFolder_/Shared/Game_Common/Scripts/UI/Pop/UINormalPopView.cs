/*
 * Shows a short fading tip label. Each InitView call snaps the label back to its origin, restarts
 * its alpha, position and scale tweens, fills in localized text and widens the backing sprite to
 * fit. When the alpha tween finishes, the whole object deactivates itself.
 */
using UnityEngine;

public class UINormalPopView : MonoBehaviour {
	
	NotifyCallBack CloseEvent = null;
	
	UILabel label;
	
	UISprite sprite;
	
	public UINormalPopView()
	{
	}
	
	void Awake()
	{
		label = transform.FindChild("Label").GetComponent<UILabel>();
		label.GetComponent<TweenAlpha>().AddOnFinished(delegate() {
			gameObject.SetActive(false);
		});
		sprite = transform.FindChild("Label/Sprite").GetComponent<UISprite>();
	}
	
	public void InitView(PopObj popObj)
	{
		label.transform.localPosition = Vector3.zero;
		label.GetComponent<TweenAlpha>().ResetToBeginning();
		label.GetComponent<TweenPosition>().ResetToBeginning();
		label.GetComponent<TweenScale>().ResetToBeginning();
		label.GetComponent<TweenAlpha>().PlayForward();
		label.GetComponent<TweenPosition>().PlayForward();
		label.GetComponent<TweenScale>().PlayForward();
		
		// The callback receives this GameObject before the label text is set.
		if(popObj.CallBack != null)
		{
			popObj.CallBack(this.gameObject);
		}
		if(popObj.args == null || popObj.args.Length <= 0)
		{
			label.text = Localization.Get(popObj.TextKey);
		}
		else
		{
			label.text = string.Format(Localization.Get(popObj.TextKey),popObj.args);
		}
		// The backing sprite is kept 300 units wider than the label, so a 220-wide label gets a
		// 520-wide sprite.
		sprite.width = label.width + 300;
	}
	
	
}
