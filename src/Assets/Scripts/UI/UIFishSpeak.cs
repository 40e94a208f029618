/*
 * Shows a speech bubble at a world position. Text whose info starts with "<emoji>" shows a sprite
 * named by the part after the first '|', and any other text is localized into the label. Awake
 * fills the tagged fields by index through NguiBuf.
 */
using UnityEngine;
using FrameWork;

public class UIFishSpeak : MonoBehaviour
{
	[NguiBufField(0)]
	private Transform mLabelTf;
	[NguiBufField(1)]
	private UILabel mLabel;
	[NguiBufField(2)]
	private Transform mEmojiTf;
	[NguiBufField(3)]
	private UISprite mSprite;
	
	void Awake()
	{
		NguiBuf.Instance.DeSerilize (this, gameObject);
	}
	
	public void ResetPos(Vector3 vec3)
	{
		transform.position = vec3;
		// Lifts the bubble by half the label height plus 50 local units; label height is used even
		// in emoji mode.
		transform.localPosition += new Vector3 (0, mLabel.height / 2f + 50, 0);
	}
	
	public void SetInfo(Vector3 vec3, string info)
	{
		bool isEmoji = info.StartsWith ("<emoji>");
		if (isEmoji)
		{
			Utils.SetActive(mLabelTf, false);
			Utils.SetActive(mEmojiTf, true);
			// For example, "<emoji>|smile" selects the sprite "smile".
			mSprite.spriteName = info.Split('|')[1];
		}
		else
		{
			Utils.SetActive(mLabelTf, true);
			Utils.SetActive(mEmojiTf, false);
			mLabel.text = Localization.Get(info);
		}
		
		gameObject.SetActive (true);
		ResetPos(vec3);
	}
}
