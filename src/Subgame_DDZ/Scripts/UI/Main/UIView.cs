/*
 * The shared base for UI views; on first use it matches the design resolution to the screen's
 * aspect ratio and sets the active UIRoot's manual height.
 */
using FrameWork;
using System;
using UnityEngine;

public class UIView : MonoBehaviour
{

	protected virtual void Awake ()
	{

		// Zero means no scale has been worked out yet, so the adjustment runs once.
		if(Define.UIRootScale == 0)
		{
			Single curScale = (Single)Screen.width / Screen.height;
			Single conScale = Define.SCREEN_WIDTH / Define.SCREEN_HEIGHT;

			// For example, a 4:3 screen against a wider design keeps the width and sets height to
			// width / 1.333, with scale 1.333.
			if(conScale > curScale)
			{
				//长度大于设计的ui比例，按高度缩放，宽度不变
				Define.SCREEN_HEIGHT = Define.SCREEN_WIDTH / curScale;
				Define.UIRootScale = curScale;
			}
			else
			{
				//按长度缩放，长度
				Define.SCREEN_WIDTH = Define.SCREEN_HEIGHT * curScale;
				Define.UIRootScale = 1;
			}
		}

		UIRoot uIRoot = GameObject.FindObjectOfType<UIRoot>();
		if(uIRoot != null && uIRoot.gameObject.activeSelf)
		{
			// The manual height is the adjusted design height, cast to an int.
			uIRoot.manualHeight = (int)Define.SCREEN_HEIGHT;
		}

	}



}
