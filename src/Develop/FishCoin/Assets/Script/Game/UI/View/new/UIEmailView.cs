/*
 * Lists every mail held by EmailMgr as a pooled card and offers close, delete-all and claim-all
 * buttons. OnRefreshUI rebuilds all cards from EmailMgr.Data on enable and on each
 * UINotify_Refresh_EmailView message, and OnDialog shows or hides an empty-mailbox panel based on
 * EmailMgr.IsEmpty. Tapping a card sends UINotify_Open_EmailTextView with the card's name parsed
 * as the mail id, which is how the full-text view gets its id. The bulk buttons and forced
 * deletion all go through EmailMgr.RequestGiftOnSure with different type codes: 1 for a single
 * forced mail, 2 for claim-all and 3 for delete-all.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using UnityEngine.SocialPlatforms.GameCenter;
using SimpleJson;
using FrameWork;


/// <summary>
/// Scroll View		邮件列表
/// </summary>

//邮件主界面
public class UIEmailView : UIPopView
{
    public Transform m_mailCard;
    
    private UILabel m_BottomLab;

    private Transform m_delete;
    private Transform m_closeBtn;
    private Transform m_get;

	private Transform m_dialog;
	private Transform m_lab;

    private UIGrid m_Grid;
    private UIScrollView m_sv;
    private Transform m_tipClone;

    private Vector3 pos;
    /// <summary>
    /// Card pool keyed by the mail id string.
    /// </summary>
    private Utils.SimplePool<UIEmailCard> mPools;

    void Awake()
    {
        m_sv = transform.FindChild("EmailCenterScroll").GetComponent<UIScrollView>();
        m_Grid = transform.FindChild("EmailCenterScroll/Grid").GetComponent<UIGrid>();
        // Every grid reposition also resets the scroll view, so the list returns to its start
        // whenever cards are added.
        m_Grid.onReposition = () =>
        {
            m_sv.ResetPosition();
        };
        m_lab = transform.FindChild("BgFrame/MessageStatus");
        m_delete = transform.FindChild("BottomFrame/onkeyDelete");
        
        m_get = transform.FindChild("BottomFrame/onkeyGet");
        m_closeBtn = transform.FindChild("BottomFrame/closeBtn");
        m_dialog = transform.FindChild("MRYVIEW");

        mPools = new Utils.SimplePool<UIEmailCard>(m_mailCard);

        Utils.OnClick(m_closeBtn, OnBackEvent,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_delete, OnKeyDelete,EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_get, OnKeyGet, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Both message handlers are registered once in Awake; OnRefreshUI itself ignores messages
        // while the view is inactive.
        Utils.Register(UIGameMsgType.UINotify_Force_DeleteEmail,this,ForeceDeleteEmail);
        Utils.Register(UIGameMsgType.UINotify_Refresh_EmailView,this,OnRefreshUI);
    }

    private void OnRefreshUI(System.Object obj = null)
    {
        // A refresh message that arrives while hidden is dropped, but OnEnable rebuilds the list
        // anyway, so the next opening still shows current data.
        if(!gameObject.activeInHierarchy)
            return;
        // All existing cards are removed before every mail is recreated, so deleted mails
        // disappear.
        mPools.DestoryAll();
        foreach (EmailMessage emm in Singleton<EmailMgr>.Instance().Data.Values)
        {
            InitViewFromTemplate(emm);
        }
        OnDialog();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        OnDialog();
        OnRefreshUI();
    }

    protected override void OnBackEvent(System.Object obj)
    {
        // A pending voucher flag is reported once on leaving and then cleared, so it is not
        // reported again on the next close.
        if (Singleton<EmailMgr>.Instance().HasVoucher)
        {
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Item_Voucher, null);
        }
        Singleton<EmailMgr>.Instance().HasVoucher = false;
        gameObject.SetActive(false);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_New_Email, false);
        base.OnBackEvent(obj);
    }

    private void InitViewFromTemplate(EmailMessage em)
    {
        
        // The mail id string given here is what OnEnterEamilView later parses from the clicked
        // card's name.
        UIEmailCard slot =  mPools.Create(em.mailId.ToString(), m_Grid.transform, Vector3.zero, em.mailId.ToString());
        slot.ExchangeTemplateFromServ(em);
        // The click handler is attached each time a card is created, including on every rebuild.
        Utils.OnClickNoScale(slot.transform, OnEnterEamilView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        // Repositioning after each card triggers onReposition, so the scroll view is reset once
        // per card.
        m_Grid.Reposition();       
    }    
       
    /// <summary>
    /// 删除所有邮件
    /// </summary>
    void OnKeyDelete(GameObject obj)
    {
        // An empty mailbox shows a popup instead of sending a request; both bulk buttons use the
        // same text key.
        if (Singleton<EmailMgr>.Instance().IsEmpty)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
            return;
        }
        // Type 3 with id 0 applies to all mails rather than one.
        Singleton<EmailMgr>.Instance().RequestGiftOnSure(3, 0);    // 删除所有邮件
    }
    void OnKeyGet(GameObject obj)
    {
        if (Singleton<EmailMgr>.Instance().IsEmpty)
        {           
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
            return;
        }
        Singleton<EmailMgr>.Instance().RequestGiftOnSure(2, 0);   // 获取所有邮件
    }
    
    /// <summary>
    /// Local position of the empty-mailbox panel, recorded when it is shown and written back when
    /// it is hidden.
    /// </summary>
    Vector3 _Mrypos;
    private void OnDialog(System.Object obj = null)
    {
        if (!Singleton<EmailMgr>.Instance().IsEmpty)
        {
            m_dialog.localPosition = _Mrypos;
            m_dialog.gameObject.SetActive(false);
        }
        else
        {
            _Mrypos = m_dialog.localPosition;
            TweenPosition tweenPosition = m_dialog.gameObject.GetComponent<TweenPosition>();
            // The tween is rewound before PlayForward so it replays from its start on every show.
            tweenPosition.ResetToBeginning();
            tweenPosition.PlayForward();
            m_dialog.gameObject.SetActive(true);
        }
    }
    void OnEnterEamilView(GameObject obj)
    {
        // The card's object name holds the mail id, so TryParseInt turns it back into the id sent
        // to the text view.
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Open_EmailTextView, Utils.TryParseInt(obj.name));
    }   

    void ForeceDeleteEmail(System.Object obj)
    {
        // A null payload is ignored; any other payload must be a boxed int mail id.
        if (obj == null)
        {
            return;
        }

        int mailId = (int)obj;
        // The mail is looked up by id and request type 1 is sent for that single mail.
        EmailMessage em = Singleton<EmailMgr>.Instance().Data[mailId];
        Singleton<EmailMgr>.Instance().RequestGiftOnSure(1, em.mailId); 

    }
}
