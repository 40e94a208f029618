/*
 * Popup shown to a bankrupt player that points them to one reward source. Awake fills the marked
 * fields through NguiBuf by index, hooks the go-ahead button and listens for money changes and
 * room quits. InitView sets the icon and caption for the chosen guide type. The go-ahead button
 * stores that type on UIMainScene and leaves the room with the bankrupt room type.
 */
using System;
using FrameWork;
using SimpleJson;
using UnityEngine;
using Random = UnityEngine.Random;


/// <summary>
/// 破产领取POP
/// </summary>
public class UIBankruptPop : UIPopView
{
    /// <summary>
    /// These numbers are the indexes that NguiBuf.DeSerilize in Awake uses to fill each field.
    /// </summary>
    [NguiBufField(0)]
    private UILabel m_content;
    [NguiBufField(1)]
    private Transform m_goahead;
    [NguiBufField(2)]
    private UISprite m_awardIcon;
    [NguiBufField(3)]
    private UILabel m_awardName;

    private GuideGetAwardType m_guideType;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        //界面添加监听
        Utils.OnClick(m_goahead, OnGoahead, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        //游戏逻辑监听
        Utils.Register(UIGameMsgType.UINotify_Change_Money, this, OnMonetyChange);
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnCloseView);
    }

    public void InitView(GuideGetAwardType guidType)
    {
        m_guideType = guidType;
        // Unlisted types leave the icon and caption as they were in the prefab or after an earlier
        // call.
        switch (m_guideType)
        {
            case GuideGetAwardType.TURNTABLE:
                m_awardIcon.spriteName = "icon_lunpan_dt";
                m_awardName.text = Localization.Get("TEXT_MAINVIEW_31");
                break;
            case GuideGetAwardType.DAILYSIGN:
                m_awardIcon.spriteName = "icon_Sign";
                m_awardName.text = Localization.Get("TEXT_MAINVIEW_23");
                break;
            case GuideGetAwardType.LUCKYPACKET:
                m_awardIcon.spriteName = "icon_redpacket";
                m_awardName.text = Localization.Get("TEXT_MAINVIEW_24");
                break;
            case GuideGetAwardType.MISSION:
                m_awardIcon.spriteName = "icon_Task";
                m_awardName.text = Localization.Get("TEXT_MAINVIEW_05");
                break;
                
            default:
                break;
        }
        
    }

    private void OnCloseView(object o)
    {
        gameObject.SetActive(false);
    }

    private void OnMonetyChange(object o)
    {
        // Ignored while hidden; when shown, the popup closes as soon as the player's money is
        // above zero.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (Singleton<GameMgr>.Instance().Self.Money > 0)
        {
            OnCloseView(o);
        }
    }

    //前往
    private void OnGoahead(object o)
    {
        // The guide type is stored on UIMainScene before quitting, so it is still available after
        // this room is left.
        UIMainScene.GuidType = m_guideType;

        Singleton<GameMgr>.Instance().QuitRoom(GameType.Room_Bankrupt);
    }
}
