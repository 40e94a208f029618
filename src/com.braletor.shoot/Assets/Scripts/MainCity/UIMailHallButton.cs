/*
 * Right-side mail toast: a true new-mail message shows the tweened panel, enables its collider,
 * requests mail data and starts a timer that fades it out. A false message hides it at once.
 * Listening starts only when the server switch enables mail.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

/// <summary>
/// 右侧按钮：邮件
/// </summary>
public class UIMailHallButton : UIOpenHelper
{
    Transform mMain;
    BoxCollider mbc;
    TweenRotation mtr;
    TweenAlpha mta;

    protected override void Onload()
    {
        mMain = transform.FindChild("Tween");
        mtr = mMain.GetComponent<TweenRotation>();
        mta = mMain.GetComponent<TweenAlpha>();
        mbc = transform.GetComponent<BoxCollider>();

        Utils.SetActive(mMain, false);
        mbc.enabled = false;

        if (Singleton<ServerSwitch>.Instance().OpenEmail)
            Utils.Register(FrameWork.UIGameMsgType.UINotify_New_Email, this, OnTipNewEmail);
    }

    void OnTipNewEmail(object ob)
    {
        bool show = Convert.ToBoolean(ob);

        // Stopping by name before restarting means repeated mail messages restart the 30-second
        // timer instead of stacking hides.
        StopCoroutine("IEDelayHide");
        mta.ResetToBeginning();
        Utils.SetActive(mMain, show);
        mbc.enabled = show;
        if (show)
        {
            Singleton<EmailMgr>.Instance().RequestEmailData();

            StartCoroutine("IEDelayHide");
        }
    }


    private IEnumerator IEDelayHide()
    {
        mtr.Replay();
        // The rotation plays, the panel stays for 27 seconds, and the alpha tween runs for the
        // last 3; then the same handler hides it with false.
        yield return new WaitForSeconds(27);
        mta.Replay();
        yield return new WaitForSeconds(3);
        OnTipNewEmail(false);
    }
}
