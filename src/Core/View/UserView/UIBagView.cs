/*
 * Shows the player's gold, diamonds and exchange points, and offers buy buttons that open the
 * recharge view on the gold or diamond tab. The labels are redrawn on enable, and also on money,
 * diamond and new-item notifications while the view is active.
 */
using UnityEngine;
using FrameWork;

[AddComponentMenu("Game/UIBagView")]
public class UIBagView : MonoBehaviour {

    private Transform m_transform;
    private Transform m_playerFortune;
    private UILabel m_money;
    private UILabel m_diamod;
    private UILabel m_yuka;

	void Awake () 
    {
        m_transform = transform;
        m_playerFortune = m_transform.FindChild("Fortune");
        m_money = m_playerFortune.FindChild("Money/Num").GetComponent<UILabel>();
        m_diamod = m_playerFortune.FindChild("Diamod/Num").GetComponent<UILabel>();
        m_yuka = m_playerFortune.FindChild("yuka/Num").GetComponent<UILabel>();
          
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_Money, this, OnFreshInfo);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Change_Diamond, this, OnFreshInfo);
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_New_Item, this, OnFreshInfo);
        // Awake runs only on an active object, so this first call passes the active check and
        // fills the labels at once.
        OnFreshInfo(null);

        Utils.OnClick(m_playerFortune.FindChild("Money/Buy"), delegate(GameObject go)
        {
            Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, (int)MALLTYPE.GOLD);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_playerFortune.FindChild("Diamod/Buy"), delegate(GameObject go)
        {
            Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, (int)MALLTYPE.DIAMOND);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
	}
    void OnEnable()
    {
        InitView();
    }

    void OnFreshInfo(object obj)
    {
        // Updates that arrive while the view is hidden are skipped, because OnEnable redraws
        // everything when the view is shown again.
        if (!gameObject.activeInHierarchy)
            return;
        InitView();
    }

    void InitView()
    {
        Player player=Singleton<GameMgr>.Instance().Self;
        // Money and diamonds go through FormartGoldNum, while exchange points are shown as a plain
        // integer.
        m_money.text = Utils.FormartGoldNum(player.Money);
        m_diamod.text =Utils.FormartGoldNum( player.Diamond);
        m_yuka.text = player.ExchangePoint.ToString();
    }
}
