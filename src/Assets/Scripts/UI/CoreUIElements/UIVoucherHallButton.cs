/*
 * Shows how many of item 8201 the bag holds, together with that count times
 * Define.VOUCHEREXCHRATE, on a hall button whose click opens the recharge view with
 * OpenRechagre(6). Awake binds the marked fields, the click and the voucher notify listener.
 * OnEnable writes the label quietly and hides the guide. OnFreshInfo writes it with the scale and
 * rotation tweens and can start a timed guide display.
 */
using FrameWork;
using UnityEngine;

public class UIVoucherHallButton : MonoBehaviour
{
    [NguiBufField(new int[] { 0 })]
    private Transform mButton;
    [NguiBufField(new int[] { 1 })]
    private UILabel mLabel;
    [NguiBufField(new int[] { 2 })]
    private TweenScale mLabelTS;
    [NguiBufField(new int[] { 3 })]
    private TweenRotation mButtonTR;
    [NguiBufField(new int[] { 4 })]
    private Transform m_guide;

    private void Awake()
    {
        // The attribute-marked fields such as mButton are read right below, so this call has to
        // come first.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(mButton, OnOpenExchangeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Item_Voucher, this, OnFreshInfo);
        // The whole button stays hidden unless the version switch turns on the voucher count.
        Utils.SetActive(transform, Singleton<VersionSwitch>.Instance().ShowVoucherCount);
    }

    private void OnOpenExchangeView(object obj)
    {
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.RECHARGEVIEW).
            GetComponent<UIRechargeView>().OpenRechagre(6);
    }

    private void OnEnable()
    {
        int voucherNum = 0;
        // Without item 8201 in the bag the count stays 0, so both numbers in the label read 0.
        if (Singleton<Bag>.Instance().Check(8201))
        {
            voucherNum = Singleton<Bag>.Instance().GetItemNum(8201);
        }

        mLabel.text = string.Format(Localization.Get("TEXT_VOUCHEROWNED_NUM"),
            voucherNum, voucherNum * Define.VOUCHEREXCHRATE);

        Utils.SetActive(m_guide, false);
    }

    private void OnFreshInfo(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        // A null payload counts as true, so a notify that sends no value still starts the guide
        // sequence; only an explicit false skips it.
        bool hasMessagePop = (obj == null || (bool)obj);

        if (Singleton<Bag>.Instance().Check(8201))
        {
            int voucherNum = Singleton<Bag>.Instance().GetItemNum(8201);

            mButtonTR.PlayForward();
            mLabelTS.PlayForward();

            mLabel.text = string.Format(Localization.Get("TEXT_VOUCHEROWNED_NUM"),
                voucherNum, voucherNum * Define.VOUCHEREXCHRATE);

            if (hasMessagePop)
            {
                // Stopping earlier runs restarts the timers, so an older coroutine cannot hide the
                // guide early after a second notify arrives inside its window.
                StopAllCoroutines();
                StartCoroutine(PlayActions());
            }
        }
    }

    /// <summary>
    /// After 1.5 seconds the tweens play back and the guide appears; 5 seconds later it hides
    /// again, 6.5 seconds after the start.
    /// </summary>
    System.Collections.IEnumerator PlayActions()
    {
        yield return new WaitForSeconds(1.5f);
        mLabelTS.PlayReverse();
        mButtonTR.PlayReverse();
        Utils.SetActive(m_guide, true);
        yield return new WaitForSeconds(5);
        Utils.SetActive(m_guide, false);
    }
}
