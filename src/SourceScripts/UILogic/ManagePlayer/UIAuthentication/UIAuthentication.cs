/*
 * Real-name verification popup. NguiBuf fills the four fields from the object using the indexes in
 * their attributes. Confirm sends the name and ID number to AccountMgr.PreventAddiction, and close
 * dismisses the popup.
 */
using UnityEngine;

/// <summary>
/// Name : UIAuthentication
/// Desc : 实名认证：填写姓名和身份证号，交给服务器认证，成功后关闭
/// </summary>
public class UIAuthentication : UIPopView
{
    [NguiBufField(new int[] { 0 })]
    UIInput mRealName;// 姓名
    [NguiBufField(new int[] { 1 })]
    UIInput mIdCard;// 身份证号
    [NguiBufField(new int[] { 2 })]
    Transform mConfirm;// 确认按钮
    [NguiBufField(new int[] { 3 })]
    Transform mClose;// 关闭

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(mConfirm, OnConfirm, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mClose, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void OnConfirm(GameObject go)
    {
        // The popup closes from the callback handed to PreventAddiction, not right after the call.
        Singleton<AccountMgr>.Instance().PreventAddiction(mRealName.value, mIdCard.value, () => OnBackEvent(null));
    }
}
