/*
 * Left rookie-package button: it is visible on load only if the rookie package info is active, and
 * the close-rookie-package message hides it.
 */
using UnityEngine;
using FrameWork;
/// <summary>
/// 左侧按钮:新手礼包
/// </summary>
public class UIRookiePacketButton : UIOpenHelper
{
    protected override void Onload()
    {
        this.gameObject.SetActive(MonoSingleton<RechargeCommonApi>.Instance().mRookiePackageInfo.isActive);

        Utils.Register(FrameWork.UIGameMsgType.UINotify_Close_RookiePackage, this, OnCloseRookiePackage);
    }

    void OnCloseRookiePackage(object obj)
    {
        this.gameObject.SetActive(false);
    }
}
