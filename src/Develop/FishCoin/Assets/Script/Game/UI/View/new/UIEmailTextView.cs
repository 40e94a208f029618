/*
 * Shows one mail in full: its title, its body text and any attached award items, and turns the
 * bottom button into the confirm or claim action. ExchangeTemplateFromServ is the entry point. It
 * resolves the mail id through EmailMgr, looks up the mail's template by typeId, and then SetText
 * fills the title and body while SetAward rebuilds the award icons from the mail's goods JSON.
 * m_MailId is stored there and read back by the button handler, so the button acts on the mail
 * opened last. OnEnable records the scroll view position, and OnDisable restores it and clears the
 * panel clip offset, so each opening starts from the same scroll state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FrameWork;

//邮件全文
public class UIEmailTextView : UIPopView
{
    private Transform m_menghui;
    private UILabel m_tilte;
    private UILabel m_text;
    private Transform m_button;
    private UILabel m_Btnlab;
    private UISprite m_icon;
    private UILabel m_count;
    private Transform m_line;
    public Transform m_awardPrefab;
    private Transform m_award;
    private Transform m_content;
    private UIScrollView m_scroll;
    private Transform m_scrollView;
    private Transform m_ContentLab;

    /// <summary>
    /// Id of the mail on display. It is set in ExchangeTemplateFromServ before the existence check,
    /// and OnCloseCurrentView uses it to fetch the mail again.
    /// </summary>
    private int m_MailId;
    /// <summary>
    /// Character count of the body text without the appended args line; SetText compares it with 90
    /// to decide whether the text can be scrolled.
    /// </summary>
    private int m_strLength;
    /// <summary>
    /// Measured height of the body label after its text is set, used to place the label vertically.
    /// </summary>
    private float m_height;

    void Awake()
    {
        m_menghui = transform.FindChild("BgFarme/menghui");
        m_button = transform.FindChild("GetButton");
        m_Btnlab = transform.FindChild("GetButton/Label").GetComponent<UILabel>();
        m_tilte = transform.FindChild("BgFarme/TopSprite/Title").GetComponent<UILabel>();
        m_text = transform.FindChild("Scroll View/content").GetComponent<UILabel>();
        m_scroll = transform.FindChild("Scroll View").GetComponent<UIScrollView>();
        m_scrollView = transform.FindChild("Scroll View");
        m_content = transform.FindChild("Scroll View/content");

        m_award = transform.FindChild("AwardFrame/Grid");
        m_line = transform.FindChild("BgFarme/Line");
        m_ContentLab = transform.FindChild("Scroll View/content");


        // m_awardPrefab is assigned in the inspector rather than found here, and SetAward needs
        // this pool before the first mail is shown.
        mPools = new Utils.SimplePool<UIItemIcon>(m_awardPrefab);
        // The single bottom button both closes the view and sends the mail request in
        // OnCloseCurrentView.
        Utils.OnClick(m_button, OnCloseCurrentView,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    private void OnCloseCurrentView(GameObject obj)
    {
        OnBackEvent(obj);
        EmailMessage emm = Singleton<EmailMgr>.Instance().Data[m_MailId];
        // (haveGoods + 1) % 2 flips the flag: a mail with goods (haveGoods 1) sends request type
        // 0, and a mail without goods (0) sends type 1.
        Singleton<EmailMgr>.Instance().RequestGiftOnSure((emm.haveGoods + 1)%2, emm.mailId);
    }

    /// <summary>
    /// 邮件全文
    /// </summary>
    /// <param name="template"></param>
    /// <param name="mail"></param>
    private void OpenEmailText(EmailTemplate template, EmailMessage mail)
    {
        SetText(template, mail);
        SetAward(template,mail);
    }

    private void SetText(EmailTemplate template, EmailMessage mail)
    {

      // The label is reparented under the scroll view and its scale is reset on every open, so the
      // localPosition set further down is in the scroll view's space.
      m_ContentLab.parent = m_scrollView;
      m_ContentLab.localScale = Vector3.one;

      // haveGoods 0 means no attachment, so the button reads "Ensure"; any other value shows
      // "GainAward".
      if (mail.haveGoods == 0)
	  {
		m_Btnlab.text = "Ensure";
      }else
	  {
		m_Btnlab.text = "GainAward";
	  }
     
      string value = mail.rank.ToString();
      // The title placeholders are plain substring replacements. For example, a template "Rank
      // number in gameName" with rank 3 and room "A" becomes "Rank 3 in A".
      string name = template.Name.Replace("number", value);
      string gameName = mail.roomName;
      string name2 = name.Replace("gameName", gameName);
      m_tilte.text = name2;



      // A mail-supplied desc overrides the template body. args[0] is appended on its own line
      // after padding spaces, so args needs at least one element, and m_strLength counts only
      // desc.
      if(mail.desc != string.Empty)
      {
          ((UILabel)(m_ContentLab.GetComponent("UILabel"))).text = mail.desc + "\n                                                       " + mail.args[0];

          m_strLength = mail.desc.Length;
		  Debuger.Log("desc="+mail.desc.Length);
      }
      else
      {
          // The template path also reads args[2], so args needs three elements here. Replace is
          // ordinal and case-sensitive, so "number" leaves "propNumber" untouched and "score"
          // leaves "totalFishScore" untouched.
          string desc = template.Desc;
			Debuger.Log(desc);

          desc = desc.Replace("gameName", mail.roomName);     //"gameName"
          desc = desc.Replace("number", mail.rank.ToString()); //"number"
          desc = desc.Replace("nickName", mail.nickName);
          desc = desc.Replace("time", mail.args[2]);
          desc = desc.Replace("propNumber", mail.propNums);
          desc = desc.Replace("propName", mail.propName);
          
          desc = desc.Replace("achievement", mail.achievementName);
          desc = desc.Replace("score", Utils.FormartGoldNum(mail.score));
          desc = desc.Replace("code", mail.code);
          desc = desc.Replace("totalFishScore", Utils.FormartGoldNum(mail.totalFishScore));
          desc = desc.Replace("rate", mail.rate);            

          ((UILabel)(m_ContentLab.GetComponent("UILabel"))).text = desc + "\n                                                        " + mail.args[0];

          m_strLength = desc.Length;
      }
	  
	  // The height is read after the text is assigned so it reflects the new content. The y
	  // position is 70 - height/2, so a label 200 high sits at y -30.
	  m_height = ((UILabel)m_ContentLab.GetComponent("UILabel")).localSize.y;
      m_ContentLab.localPosition = new Vector3(10, -m_height / 2 + 70f, 0);
      m_ContentLab.gameObject.SetActive(true);

      // The decision uses character count, not measured height. A 120-character body enables
      // dragging, while an 80-character body keeps the scroll view fixed.
      if (m_strLength > 90)
      {
          m_scroll.enabled = true;
      }
      else
      {
          m_scroll.enabled = false;
      }
    }

    /// <summary>
    /// Award icon pool. DestoryAll at the start of SetAward removes the icons left from the
    /// previously shown mail.
    /// </summary>
    private Utils.SimplePool<UIItemIcon> mPools = null;
    private void SetAward(EmailTemplate template, EmailMessage mail)
    {

        mPools.DestoryAll();
        // goodsObj is parsed into items. An empty list returns early and skips the grid
        // reposition.
        List<Item> lsAwards = Item.CreateItemListFromJson(mail.goodsObj);
        if (lsAwards.Count == 0)
        {
            //奖品列表为空
            m_line.gameObject.SetActive(true);
            return;
        }
        m_line.gameObject.SetActive(true);
        lsAwards.ForEach((it) =>
        {
            // Only items reporting IsExist get an icon, keyed and named by their template id.
            if (it.IsExist)
            {
                UIItemIcon itemIcon = mPools.Create(it.ItemTemplateId.ToString(), m_award, Vector3.zero, it.ItemTemplateId.ToString());
                itemIcon.Set(it, true);
            }
        });

        // The grid is laid out once, after every icon has been created.
        m_award.GetComponent<UIGrid>().Reposition();
    }

    public void ExchangeTemplateFromServ(int mailId)
    {
        // -1 asks for the newest mail, whose id comes from EmailMgr.GetNewId.
        if (mailId == -1)
        {
            mailId = Singleton<EmailMgr>.Instance().GetNewId;    // 邮件ud
        }
        m_MailId = mailId;
        // If EmailMgr does not report the mail, the view closes instead of showing stale content.
        if (!Singleton<EmailMgr>.Instance().Check(mailId))
        {
            OnBackEvent(null);
            return;
        }
        EmailMessage emplistdata = Singleton<EmailMgr>.Instance().Get(mailId); // 邮件详情
        // The mail's typeId selects the template that supplies the title and the fallback body.
        EmailTemplate template = TemplateMgr<EmailTemplateMgr, EmailTemplate>.Dic[emplistdata.typeId]; // 邮件模板
        OpenEmailText(template, emplistdata);
    }
    
    Vector3 pos;
    protected override void OnEnable()
    {
        base.OnEnable();
        // The scroll view position is captured on every enable so that OnDisable can put it back.
        pos = m_scrollView.localPosition;
    }

    /// <summary>
    /// Sends UINotify_New_Email with false before the base class handles closing.
    /// </summary>
    protected override void OnBackEvent(System.Object obj)
    {
        //检测是否还有新邮件
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_Email, false);
        base.OnBackEvent(obj);
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        // The label is hidden here and shown again by SetText. Zeroing clipOffset and restoring
        // the position undoes any scrolling done while the view was open.
        m_ContentLab.gameObject.SetActive(false);
        m_scrollView.GetComponent<UIPanel>().clipOffset = new Vector2(0f, 0f);
        m_scrollView.localPosition = pos;
    }
    
}
