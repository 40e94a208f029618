/*
 * Shows the local player's portrait, name, title frame, level and VIP badge in the hall header,
 * and a click on the achievement button requests the achievement list. Awake caches the child
 * widgets by path and subscribes to level, experience, info and new-achievement notices. Start
 * waits one frame and then fills the whole panel through InitPlayerMsg. Level and experience
 * notices rewrite only the level number, while info and new-achievement notices redraw everything.
 * Handlers return early while the object is inactive in the hierarchy, so a hidden panel keeps its
 * old values until a notice arrives while it is active.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;

public class UIPlayerInfo : MonoBehaviour
{
    private UILabel m_LevelNum;
    private UISprite m_icon;
    private UILabel m_name;
    private Transform m_level;

    private Transform m_vip;
    private UILabel m_vipLevelNum;

    private UISprite m_euipmentFaceIcon;
    private Transform m_achieveBtn;   
    private Transform m_achieveNew;    //新成就
    private List<Transform> m_achieveStarList = new List<Transform>();
    private List<Transform> m_itemStarList = new List<Transform>();

    private TweenPosition m_pushTween;


    private FrameWork.Player m_player;

    void Awake()
    {
        // The player reference is taken once here, and every later refresh reads the current
        // fields of this same object.
        m_player = GameMgr.Instance().Self;

        m_icon = transform.FindChild("Icon").GetComponent<UISprite>();
        m_name = transform.FindChild("name").GetComponent<UILabel>();
        m_euipmentFaceIcon = transform.FindChild("Icon/EqupmentBG").GetComponent<UISprite>();


        m_vip = transform.FindChild("VIP");
        m_vipLevelNum = m_vip.FindChild("VipLevel").GetComponent<UILabel>();
        m_level = transform.FindChild("Level");


        m_achieveBtn = transform.FindChild("Achieve_Button/BG");
        m_achieveNew = transform.FindChild("Achieve_Button/new");

        // This is looked up under the Level child found above, so m_level must be assigned before
        // this line.
        m_LevelNum = m_level.FindChild("Level").GetComponent<UILabel>();

        m_pushTween = transform.GetComponent<TweenPosition>();

        Utils.OnClick(m_achieveBtn, OnAchieve);

        // Level and experience notices both go to OnChangeLevel, which only rewrites the level
        // number.
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_level, this, OnChangeLevel);
        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Exp, this, OnChangeLevel);

        GameMgr.Instance().Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);       
        GameMgr.Instance().Register(UIGameMsgType.UINotify_TipNewAchieve, this, OnChangeInfo);
    }

    IEnumerator Start()
    {
        // Yielding null moves the first fill to the next frame.
        yield return null;
        
        InitPlayerMsg();
    }

    private void OnChangeInfo(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        InitPlayerMsg();
    }

    private void OnChangeLevel(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        InitLevel(m_player.Level);
    }


    /*
     * 
     * 数据初始化 
     * 
     * */

    // 初始化vip  
    private void InitVip(int Vip)
    {
        m_vipLevelNum.text = Vip.ToString();
        // A VIP level of zero or less hides both the number and the VIP mark, although the label
        // text has already been set.
        if (Vip <= 0)
        {
            m_vip.FindChild("VipLevel").gameObject.SetActive(false);
            m_vip.FindChild("Vip").gameObject.SetActive(false);
            return;
        }

        m_vip.FindChild("VipLevel").gameObject.SetActive(true);
        m_vip.FindChild("Vip").gameObject.SetActive(true);

        return;
    }


    // 初始化玩家数据
   
    
    private void InitPlayerMsg()
    {
        // Without a player the widgets keep whatever they showed before.
        if (m_player == null)
        {
            Debuger.Log("player is Null");
            return;
        }

        m_icon.spriteName = Utils.GetFaceId(m_player.Icon);
        m_name.text = m_player.NickName;
        InitAchieve(m_player.Title);
        InitLevel(m_player.Level);
        InitVip(m_player.VIP);
    }

    private void InitAchieve(int title)
    {
        // The player's title id selects an achievement template, and its FaceIcon is drawn over
        // the portrait.
        AchieveTemplate template = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[title];
        if (template != null)
        {
            m_euipmentFaceIcon.spriteName = template.FaceIcon;
        }
        else
        {
            Utils.SetActive(m_euipmentFaceIcon, false);
        }
        // The new-achievement marker shows whenever the count of new achievements is above zero,
        // whatever the title is.
        Utils.SetActive(m_achieveNew, AchieveMgr.Instance().newAchieveNum() > 0);
    }

    private void InitLevel(int level)
    {
        FrameWork.LevelTemplate template = FrameWork.TemplateMgr<FrameWork.LevelTemplateMgr, FrameWork.LevelTemplate>.Dic[level];
        // The label changes only for levels that have a template entry, and otherwise the previous
        // number stays.
        if (template == null)
            return;

        m_LevelNum.text = level.ToString();
    }

    void OnAchieve(GameObject obj)
    {
        // The click only sends a request for the achievement list, and nothing is shown from here.
        NetMgr.Instance().RequestGetAchievementList(true);
    }
}
