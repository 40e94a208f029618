/*
 * An exchange popup that converts one bag item into another through NuclearWarMgr. InitView shows
 * the activity time, the cost, output and extra item icons with their amounts, and the two current
 * item counts from the given LimitEnergyMessage. Convert sends one request and, on success,
 * refreshes both counts from the callback's items and shows the award popup. In both paths the two
 * count labels are first set from the bag and then overwritten by the message or callback values.
 */
using FrameWork;
using System;
using UnityEngine;

/// <summary>
/// 材料兑换核弹
/// </summary>
public class UILimitedEnergy : UIPopView
{
    [NguiBufField(0)]
    private Transform m_tfClose;
    [NguiBufField(1)]
    private Transform m_tfConvert;
    [NguiBufField(2)]
    private UILabel m_labBombNum;
    [NguiBufField(3)]
    private UILabel m_labNuclearBomdNum;
    [NguiBufField(4)]
    private UISprite m_spCostItem;
    [NguiBufField(5)]
    private UILabel m_labCostItem;
    [NguiBufField(6)]
    private UISprite m_spOutItem;
    [NguiBufField(7)]
    private UILabel m_labOutItem;
    [NguiBufField(8)]
    private UISprite m_spOtherItem;
    [NguiBufField(9)]
    private UILabel m_labOtherItem;
    [NguiBufField(10)]
    private UILabel m_labActivityTime;
    [NguiBufField(11)]
    private UISprite m_spBombNum;
    [NguiBufField(12)]
    private UISprite m_spNuclearBomdNum;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_tfClose.OnClick(go =>
        {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Close and convert are hooked up once here.
        m_tfConvert.transform.OnClick(OnConvert, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitView(LimitEnergyMessage _limitEnergyMessage)
    {
        // Bag counts are written first and then replaced just below by the message's current
        // items.
        OnChangeBulletAndEnergyNum();
        m_labActivityTime.text = string.Format(Localization.Get("TEXT_LIMITENERGY_TIP_1"), _limitEnergyMessage.ActivityTime);
        m_spCostItem.SetIcon(_limitEnergyMessage.CostItem);
        m_labCostItem.text = _limitEnergyMessage.CostItem.Num.ToString();
        m_spOutItem.SetIcon(_limitEnergyMessage.OutItem);
        m_labOutItem.text = _limitEnergyMessage.OutItem.Num.ToString();
        m_spOtherItem.SetIcon(_limitEnergyMessage.OtherItem);
        m_labOtherItem.text = _limitEnergyMessage.OtherItem.Num.ToString();

        m_labNuclearBomdNum.text = _limitEnergyMessage.CurrentOutItem.Num.ToString();
        m_labBombNum.text = _limitEnergyMessage.CurrentRawItem.Num.ToString();

        m_spBombNum.SetIcon(_limitEnergyMessage.CurrentRawItem);
        // Sizes the sprite to its native pixels; the scale set on the next line then halves it on
        // screen.
        m_spBombNum.MakePixelPerfect();
        m_spBombNum.transform.localScale = new Vector3(0.5f, 0.5f, 1);

        m_spNuclearBomdNum.SetIcon(_limitEnergyMessage.CurrentOutItem);
        m_spNuclearBomdNum.MakePixelPerfect();
        m_spNuclearBomdNum.transform.localScale = new Vector3(0.5f, 0.5f, 1);
    }

    /// <summary>
    /// 转换
    /// </summary>
    public void OnConvert(UnityEngine.Object obj)
    {
        // The callback acts only on success. On failure the view is left as it was.
        Singleton<NuclearWarMgr>.Instance().LimitEnergyConvert((IsSucc, _award, _rawItem, _outItem) =>
        {
            if (IsSucc)
            {
                OnChangeBulletAndEnergyNum();
                // Values from the callback replace the bag counts written just above.
                m_labNuclearBomdNum.text = _outItem.Num.ToString();
                m_labBombNum.text = _rawItem.Num.ToString();
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(_award);
            }
        }, 1);
    }

    /// <summary>
    /// 设置弹药和能量数
    /// </summary>
    private void OnChangeBulletAndEnergyNum()
    {
        // Reads both counts from the bag by fixed item id.
        m_labNuclearBomdNum.text = Singleton<Bag>.Instance().GetItemNum(4021).ToString();
        m_labBombNum.text = Singleton<Bag>.Instance().GetItemNum(4014).ToString();
    }
}
