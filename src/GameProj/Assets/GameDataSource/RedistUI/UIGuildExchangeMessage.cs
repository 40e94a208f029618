/*
 * One row in the guild message list that offers a puzzle trade. It shows the poster and both
 * puzzle items, and on click runs the checks and server round trips needed to accept. InitView
 * stores the poster uid, the deal id, the id of the wanted item and the offered item. OnExchange
 * checks these locally, asks GuildMgr whether the deal is still open and, on a yes, asks the
 * player to confirm. Confirming leads to OnChange, which sends the actual deal request.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;

public class UIGuildExchangeMessage : MonoBehaviour 
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    UISprite m_spHeadPortrait;

    [NguiBufFieldAttribute(1)]
    UISprite m_spHeadFrame;

    [NguiBufFieldAttribute(2)]
    Transform m_tfPresident;

    [NguiBufFieldAttribute(3)]
    Transform m_tfAdmin;

    [NguiBufFieldAttribute(4)]
    UILabel m_labNickName;

    [NguiBufFieldAttribute(5)]
    UILabel m_labPuzzleName0;

    [NguiBufFieldAttribute(6)]
    UITexture m_texPuzzle0;

    [NguiBufFieldAttribute(7)]
    UILabel m_labPuzzleName1;

    [NguiBufFieldAttribute(8)]
    UITexture m_texPuzzle1;
    #endregion

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The whole row acts as the button.
        Utils.OnClick(transform, OnExchange,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    GuildMessage m_message;
    //玩家uid
    int m_playerUid;
    //交易id
    int m_dealId;
    //接收的拼图id
    int m_IncomeId;
    //提供的拼图
    Item ItemConsume;

    public void InitView(GuildMessage message)
    {
        m_message = message;

        m_spHeadPortrait.spriteName = message.HeadPortrait;
        m_spHeadFrame.spriteName = message.HeadFrame;

        Utils.SetActive(m_tfPresident, message.Post == GuildPost.President);
        Utils.SetActive(m_tfAdmin, message.Post == GuildPost.Admin);

        m_labNickName.text = message.NickName;

        // Consume and Income arrive as JSON and are parsed into Item objects; the template table
        // supplies each icon and name.
        ItemConsume = Item.CreateItemFromJson(message.Consume);
        ItemTemplate template0 = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[ItemConsume.ItemTemplateId];
        Utils.SetIcon(m_texPuzzle0,null, template0.NetIcon);
        m_labPuzzleName0.text = template0.Name;

        Item IncomeItem = Item.CreateItemFromJson(message.Income);
        // Only the template id of the income item is kept, for the bag check in OnExchange.
        m_IncomeId = IncomeItem.ItemTemplateId;
        ItemTemplate template1 = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[IncomeItem.ItemTemplateId];
        Utils.SetIcon(m_texPuzzle1,null, template1.NetIcon);
        m_labPuzzleName1.text = template1.Name;

        m_playerUid = message.Userid;
        m_dealId = message.DealId;

    }

    public void OnExchange(object obj)
    {
        // The checks run in order. A player cannot take their own offer, must hold at least one of
        // the item the poster asks for, and must pass the shared operation interval. Only then is
        // the server asked.
        if (Singleton<GameMgr>.Instance().Self.Uid == m_playerUid)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_20");
            return;
        }

        if(Singleton<Bag>.Instance().GetItemNum(m_IncomeId) <= 0)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_21");
            return;
        }

        if (!GuildConfig.CheckOperateInterval())
            return;
        

        // The deal status comes back asynchronously, and the confirm prompt appears only if the
        // server reports the deal can still be exchanged.
        Singleton<GuildMgr>.Instance().CheckDealStatus(m_dealId,delegate(bool EnableExchange)
        {
            if (EnableExchange)
            {
                PopObj obj2;
                obj2 = new PopObj();
                obj2.Type = FrameWork.PopType.Button2PopView;
                obj2.CallBack = new NotifyCallBack(OnChange);
                obj2.TextKey = "是否交换拼图";
                Singleton<UIPopsMgr>.Instance().CreatePop(obj2);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("POPS_GUILD_MESSAGE_22");
            }

        }); 

    }

    public void OnChange(object obj)
    {
        // On success the award popup shows the offered item; on failure nothing is shown here.
        Singleton<GuildMgr>.Instance().ReceiveGuildDeal(m_dealId, delegate (bool isDealSuccess)
        {
            if (isDealSuccess)
            {
                List<Item> itemList = new List<Item>();
                itemList.Add(ItemConsume);

                Singleton<UIPopsMgr>.Instance().CreateAwardPop(itemList, null);
            }
        });
    }
}
