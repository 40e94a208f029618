/*
 * Shows the guild promotion ranking, the own guild's active value and rank, and two exchange
 * offers read from GuildConfig.PromoteTemplateDic under the keys "1" and "2". OnEnable calls
 * UpdateView, which fills in the offers straight away and rebuilds the ranking from pooled cards
 * once GuildMgr returns the list. An exchange click checks the cost, asks for confirmation and
 * calls GuildMgr.ExchangePromotion. It then reloads with the cache bypassed so the new values
 * appear.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class UIGuildPromotion : UIPopView
{
    #region Cache Component
    [NguiBufField(0)]
    Transform m_btnClose;
    [NguiBufField(1)]
    UIScrollView m_scrollview;
    [NguiBufField(2)]
    UIGrid m_grid;
    [NguiBufField(3)]
    UILabel m_labRanking;
    [NguiBufField(4)]
    UILabel m_labValue;
    [NguiBufField(5)]
    Transform m_btnExchangeLittle;
    [NguiBufField(6)]
    UISprite m_spExchangeLittle;
    [NguiBufField(7)]
    UILabel m_labExchangeLittle;
    [NguiBufField(8)]
    Transform m_btnExchangeQuantity;
    [NguiBufField(9)]
    UISprite m_spExchangeQuantity;
    [NguiBufField(10)]
    UILabel m_labExchangeQuantity;
    [NguiBufField(11)]
    Transform m_tfPromotionCard;
    #endregion

    /// <summary>
    /// Pool of ranking cards cloned from m_tfPromotionCard, emptied and refilled on each list
    /// update.
    /// </summary>
    private Utils.SimplePool<UIGuildPromotionCard> m_pool;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_btnClose, (GameObject go) => {
            Utils.SetActive(transform, false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_pool = new Utils.SimplePool<UIGuildPromotionCard>(m_tfPromotionCard);
        
        Utils.OnClick(m_btnExchangeLittle, (GameObject go) => {
            AskForExchange("1");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnExchangeQuantity, (GameObject go) => {
            AskForExchange("2");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        UpdateView();
    }

    /// <summary>
    /// isCache is passed on to GetPromotionList: opening the panel accepts cached data, while the
    /// refresh after an exchange passes false.
    /// </summary>
    private void UpdateView(bool isCache = true)
    {
        m_labValue.text = Singleton<GuildMgr>.Instance().SelfGuildInfo.ActiveValue.ToString();

        Item costLittle = GuildConfig.PromoteTemplateDic["1"].CostItem;
        m_spExchangeLittle.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[costLittle.ItemTemplateId].Icon;
        m_labExchangeLittle.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_PROMOTE"), costLittle.Num);

        Item costQuantity = GuildConfig.PromoteTemplateDic["2"].CostItem;
        m_spExchangeQuantity.spriteName = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[costQuantity.ItemTemplateId].Icon;
        m_labExchangeQuantity.text = string.Format(Localization.Get("TEXT_GUILD_VALUE_PROMOTE"), costQuantity.Num);

        Singleton<GuildMgr>.Instance().GetPromotionList((List<GuildInfo> list) => 
        {
            // Clears the previous cards first so that a shorter list leaves no stale rows behind.
            m_pool.DestoryAll();
            int ranking = 0;
            foreach(var item in list)
            {
                // Rank is the 1-based position in the list, so the list order is the ranking; the
                // same number keys the pooled card and names its object.
                var index = list.IndexOf(item) + 1;
                if(item.ID == Singleton<GuildMgr>.Instance().SelfGuildInfo.ID)
                {
                    ranking = index;
                }
                m_pool.Create(index, m_grid.transform, Vector3.zero, index.ToString()).InitView(index, item);
            }
            m_grid.Reposition();
            m_scrollview.ResetPosition();
            // ranking stays 0 when the own guild's ID is not in the list, and then the no-ranking
            // text is shown instead of a number.
            m_labRanking.text = ranking == 0 ? Localization.Get("TEXT_GUILD_VALUE_NORANKING") : ranking.ToString();
        }, isCache);
    }

    private void AskForExchange(string id)
    {
        PromoteTemplate template = GuildConfig.PromoteTemplateDic[id];
        // Stops before any prompt is shown when the cost check fails.
        if(!Utils.CheckCostItem(template.CostItem.ItemTemplateId, template.CostItem.Num))
        {
            return;
        }
        PopObj data = new PopObj();
        data.Type = PopType.Button2PopView;
        data.TextKey = "TIPS_GUILD_PROMOTE";
        // The prompt arguments are the cost count joined directly to the item name, for example
        // "5" followed by the name, and then template.Value.
        data.args = new string[] {
            template.CostItem.Num.ToString() + TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[template.CostItem.ItemTemplateId].Name,
            template.Value.ToString()
        };
        data.CallBack = obj => 
        {
            Singleton<GuildMgr>.Instance().ExchangePromotion(id, () => 
            {
                UpdateView(false);
            });
        };

        Singleton<UIPopsMgr>.Instance().CreatePop(data);
    }
}
