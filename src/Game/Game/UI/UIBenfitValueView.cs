/*
 * Relief-fund popup. Init shows the remaining claim count from the player data. The get button
 * sends a gainAlms request with the player's uid. The view hides itself on the close button, when
 * the player quits the room, or when money becomes positive while it is shown.
 */
using FrameWork;
using SimpleJson;
using UnityEngine;

/// <summary>
/// 救济金弹框：显示剩余领取次数，领取救济金
/// </summary>
public class UIBenfitValueView : UIPopView
{
    private UILabel m_times;
    private Transform m_get;

    private void Awake()
    {
        m_times = transform.FindChild("Times").GetComponent<UILabel>();
        m_get = transform.FindChild("GetButton");
        Utils.OnClick(m_get, OnGet, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(transform.FindChild("CloseButton"), OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, OnMoneyChange);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnCloseView);
    }

    public void Init()
    {
        m_times.text = Singleton<GameMgr>.Instance().Self.AlmsTimes.ToString();
    }

    private void OnGet(GameObject go)
    {
        JsonObject js = new JsonObject();
        js["uid"] = Singleton<GameMgr>.Instance().Self.Uid;
        MonoSingleton<Net>.Instance().Request(RequestPro.gainAlms, js, (res) =>
        {
            gainAlms msg = new gainAlms(res);
            // The view closes before the result is checked, so it hides whether or not the claim
            // succeeded.
            OnCloseView(null);
            // Any nonzero result zeroes the local claim count and opens the bankrupt popup.
            if (msg.result != 0)
            {
                Singleton<GameMgr>.Instance().Self.AlmsTimes = 0;
                Singleton<UIPopsMgr>.Instance().CreateBankruptPop();
            }
        }, true, false);
    }

    private void OnMoneyChange(object o)
    {
        // The activeInHierarchy check ignores money changes while the popup is hidden.
        if (gameObject.activeInHierarchy && Singleton<GameMgr>.Instance().Self.Money > 0)
        {
            OnCloseView(o);
        }
    }

    private void OnCloseView(object o)
    {
        gameObject.SetActive(false);
    }
}
