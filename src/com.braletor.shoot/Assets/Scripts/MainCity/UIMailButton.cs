/*
 * Left mail button: its 'new' mark starts lit when the mailbox is not empty and then follows
 * UINotify_New_Email. The whole button is shown only when the server switch enables mail.
 */
using System;
using UnityEngine;
using FrameWork;

/// <summary>
/// 左侧按钮：邮件
/// 8.	主界面左侧按钮：整体规范为配置按钮+开启和关闭部分
/// </summary>
public class UIMailButton : UIOpenHelper
{
    Transform mNew;
	#region mono
    protected override void Onload()
    {
        mNew = transform.FindChild("new");
        Utils.SetActive(mNew, !Singleton<EmailMgr>.Instance().IsEmpty);
        Utils.Register(FrameWork.UIGameMsgType.UINotify_New_Email, this, OnTipNewEmail);

		this.gameObject.SetActive (Singleton<ServerSwitch>.Instance ().OpenEmail);
    }
	#endregion

    void OnTipNewEmail(object ob)
    {
        // Convert.ToBoolean accepts bool, numeric or string payloads; a true value also requests
        // fresh mail data.
        bool show = Convert.ToBoolean(ob);
        mNew.gameObject.SetActive(show);
        if (show)
        {
            Singleton<EmailMgr>.Instance().RequestEmailData();
        }
    }
}
