/*
 * A paged user-agreement popup used in three modes: reading, before registering and before logging
 * in. Awake binds its fields by index, wires the buttons and splits the agreement text into pages.
 * InitView must be called to pick the mode and the callback; confirming, or ticking the login
 * checkbox, closes the popup and then runs that callback.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class UIUserAgreement : UIPopView
{
    public enum InitType
    {
        READING_MODE,
        WHEN_REGISTER,
        WHEN_LOGIN,
    }

    /// <summary>
    /// Each index tells NguiBuf which serialized node fills the field when DeSerilize runs in
    /// Awake.
    /// </summary>
    [NguiBufField(0)]
    private Transform m_tfMainView;
    [NguiBufField(1)]
    private Transform m_tfLoginEnquire;

    [NguiBufField(2)]
    private Transform m_btnCloseMain;
    [NguiBufField(3)]
    private UIScrollView m_svContainer;
    [NguiBufField(4)]
    private UILabel m_labContent;
    [NguiBufField(5)]
    private Transform m_btnConfirm;
    [NguiBufField(6)]
    private UILabel m_btnConfirmLabel;

    [NguiBufField(7)]
    private Transform m_tfRefuse;

    [NguiBufField(8)]
    private Transform m_tfPagePrevious;
    [NguiBufField(9)]
    private Transform m_tfPageNext;

    [NguiBufField(10)]
    UIToggle m_togLoginEnquire;

    /// <summary>
    /// 初始化类型
    /// </summary>
    InitType m_initType;

    /// <summary>
    /// 点击了“同意”按钮后的事件触发
    /// </summary>
    System.Action m_actionOnConfirm;

    /// <summary>
    /// 用户协议文本
    /// </summary>
    string m_sContent;
    /// <summary>
    /// The pages of m_sContent, split on "&lt;page&gt;" without regard to case.
    /// </summary>
    string[]m_saContent;

    /// <summary>
    /// 当前查看的页数索引
    /// </summary>
    int m_iCurrentIndex;


    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClick(m_btnConfirm, OnConfirm, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnCloseMain, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfRefuse.FindChild("Box"), OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfPagePrevious.FindChild("Box"), (o) =>
        {
            // The index changes before the call, and the page buttons are hidden at the ends, so
            // the index stays inside the page array.
            TurnToPage(--m_iCurrentIndex);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_tfPageNext.FindChild("Box"), (o) =>
        {
            TurnToPage(++m_iCurrentIndex);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_togLoginEnquire.transform, OnCheckBoxClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // A config copy from the hot-fix data path takes priority; otherwise the built-in
        // UserAgreement resource is used.
        string path = HotFix.GetDataPath(FIX_TYPE.config) + "source/UserAgreement.txt";
        if(File.Exists(path))
        {
            StreamReader sr = new StreamReader(path);
            m_sContent = sr.ReadToEnd();
            sr.Close();
        }
        else
        {
            var agreementFile = Resources.Load<TextAsset>("UserAgreement");
            if (agreementFile == null)
                return;
            m_sContent = agreementFile.text;
        }
        m_saContent = Regex.Split(m_sContent, "<page>", RegexOptions.IgnoreCase);
    }

    public void InitView(InitType initType, System.Action actionOnConfirm = null)
    {
        m_initType = initType;
        m_actionOnConfirm = actionOnConfirm;

        // Login mode shows only the checkbox panel; reading and register modes show the agreement
        // text, and only register mode shows the refuse box.
        Utils.SetActive(m_tfMainView, m_initType != InitType.WHEN_LOGIN);
        Utils.SetActive(m_tfLoginEnquire, m_initType == InitType.WHEN_LOGIN);
        Utils.SetActive(m_tfRefuse, m_initType == InitType.WHEN_REGISTER);

        m_btnConfirmLabel.text = Localization.Get(m_initType == InitType.WHEN_REGISTER ? "TEXT_USERAGREEMENT_AGREE" : "TEXT_USERAGREEMENT_CONFIRM");
        // The checkbox starts unticked each time the popup is set up.
        m_togLoginEnquire.value = false;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Only reading mode opens on the first page when shown.
        if (m_initType == InitType.READING_MODE && m_saContent.Length > 0)
            TurnToPage(0);
    }

    void OnConfirm(GameObject go)
    {
        // Closes first, then runs the callback, which can be the register request.
        OnClose(null);

        if (ReferenceEquals(m_actionOnConfirm, null))
            return;

        m_actionOnConfirm();
    }

    void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnCheckBoxClick(GameObject go)
    {
        // Stored on AccountMgr, so OnLogin skips this popup on later logins.
        Singleton<AccountMgr>.Instance().IsUserAgreementChecked = true;

        OnClose(null);

        if (ReferenceEquals(m_actionOnConfirm, null))
            return;

        m_actionOnConfirm();
    }

    void TurnToPage( int index )
    {
        if (index < 0)
            m_iCurrentIndex = 0;

        if (index > m_saContent.Length - 1)
            m_iCurrentIndex = m_saContent.Length - 1;


        m_iCurrentIndex = index;
        m_labContent.text = m_saContent[index];
        //根据当前页隐藏上一页按钮
        Utils.SetActive(m_tfPagePrevious, index > 0);
        //根据当前页隐藏下一页按钮
        Utils.SetActive(m_tfPageNext, index < (m_saContent.Length - 1));
        //滚动到条顶端
        m_svContainer.ResetPosition();
    }
}
