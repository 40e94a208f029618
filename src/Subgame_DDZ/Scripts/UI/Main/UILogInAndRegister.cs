/*
 * A login and registration popup that keeps its account and password inputs and a drop-down list
 * of saved accounts in step with AccountMgr, filtered by the current account type. Awake binds the
 * child nodes and click handlers, picks the starting type from the last quick-login type, and
 * builds the list. Each list rebuild (UpdateScrollList) clears the old items, refills the inputs
 * from the first matching account, resizes the panel and creates one item per stored index. The
 * list-item delete button only records an index and asks for confirmation; the deletion itself
 * arrives back through a GameMgr notification. Login and registration both pass through the user
 * agreement before Main sends the request.
 */
using FrameWork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class UILogInAndRegister : UIPopView
{
    private Transform m_closeBtn;

    //登录
    private Transform m_toggleLogin;
    private Transform m_btn_login;

    private Transform m_accountLabel;
    private Transform m_passWordLabel;
    private Transform m_listBtn;

    private Transform m_acountList;
    private Transform m_acountListGrid;
    private Transform m_accountItemPrefab;

    private Transform[] _listItem;

    //注册
    private Transform m_toggleRegister;

    private Transform m_RegisterAcountLable;
    private Transform m_RegisterPassWordLable;
    private Transform m_RegisterSureButton;

    //忘记密码    
    private Transform m_ForgetPassword;

    private Transform m_LoginTypeBtn;
    private UILabel m_LoginTypeLabel;

    private UILabel m_AccountDes;

    /// <summary>
    /// The type whose saved accounts are listed; SetAccountType settles it to a concrete value and
    /// loads the matching list.
    /// </summary>
    EN_ACCOUNT_TYPE m_CurrentAccountType;
    /// <summary>
    /// Indices into AccountMgr's stored accounts, not positions in the grid; each list item is
    /// named after one of these indices.
    /// </summary>
    private List<int> m_CurrentAccoutList = new List<int>();

    void Awake()
    {
        m_closeBtn = transform.FindChild("Btn_Close");

        m_toggleLogin = transform.FindChild("Toggle_NormalLogIn");
        m_btn_login = m_toggleLogin.FindChild("Btn_Login");
        m_accountLabel = m_toggleLogin.FindChild("AccountLabel");
        m_passWordLabel = m_toggleLogin.FindChild("PassWordLabel");
        m_listBtn = m_accountLabel.FindChild("ListButton");
        m_acountList = m_toggleLogin.FindChild("ListContainer");
        m_acountListGrid = m_toggleLogin.FindChild("ListContainer/ScrollList/UIGrid");

        m_LoginTypeBtn = m_accountLabel.FindChild("change");
        m_AccountDes = m_accountLabel.FindChild("Des").GetComponent<UILabel>();
        m_LoginTypeLabel = m_LoginTypeBtn.FindChild("Label").GetComponent<UILabel>(); 

        m_toggleRegister = transform.FindChild("Toggle_Register");
        m_RegisterAcountLable = m_toggleRegister.FindChild("AccountLabel");
        m_RegisterPassWordLable = m_toggleRegister.FindChild("PassWordLabel");
        m_RegisterSureButton = m_toggleRegister.FindChild("Btn_Register");

        m_accountItemPrefab = transform.FindChild("Go/AccountListItem");

        //忘记密码
        m_ForgetPassword = m_passWordLabel.FindChild("ForgetPassword");

        Utils.OnClick(m_ForgetPassword, OnForgetPassword, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_RegisterSureButton, OnNormalRegist, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_listBtn, OnOpenOrCloseList, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btn_login, OnLogin, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_closeBtn, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_LoginTypeBtn, OnChanegLoginType, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // Each input's Tab target is the other input, so Tab alternates between account and
        // password.
        m_accountLabel.GetComponent<UIInput>().selectOnTab = m_passWordLabel.gameObject;
        m_passWordLabel.GetComponent<UIInput>().selectOnTab = m_accountLabel.gameObject;

        // The delete confirmation in OnDelAccount raises this message, so the actual removal runs
        // in DelAccount.
        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_Del_Account, this, DelAccount);

        // NONE here becomes Account in SetAccountType, so a user with no quick-login history
        // starts on the account/device list.
        m_CurrentAccountType = Singleton<AccountMgr>.Instance().LastQuickLoginType; 

        SetAccountType();


        UpdateScrollList();
    }

    /// <summary>
    /// NickName loads nickname accounts only; DeviceId keeps its type but shares the Account list;
    /// NONE and any other value fall back to Account. In every branch the list is reloaded and both
    /// labels get fixed text keys.
    /// </summary>
    void SetAccountType()
    {
        if (m_CurrentAccountType == EN_ACCOUNT_TYPE.NONE)
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.Account;
            m_CurrentAccoutList = Singleton<AccountMgr>.Instance().GetAccountListFormType(new EN_ACCOUNT_TYPE[] { EN_ACCOUNT_TYPE.Account, EN_ACCOUNT_TYPE.DeviceId });
            m_LoginTypeLabel.text = "TEXT_UILOGINANDRE_01";
            m_AccountDes.text = "TEXT_UILOGINANDRE_02";
            return;
        }
        else if(m_CurrentAccountType == EN_ACCOUNT_TYPE.NickName)
        {
            m_CurrentAccoutList = Singleton<AccountMgr>.Instance().GetAccountListFormType(new EN_ACCOUNT_TYPE[] { EN_ACCOUNT_TYPE.NickName });
            m_CurrentAccountType = EN_ACCOUNT_TYPE.NickName;
            m_LoginTypeLabel.text = "TEXT_UILOGINANDRE_03";
            m_AccountDes.text = "TEXT_UILOGINANDRE_01";
            return;

        }
        else if(m_CurrentAccountType == EN_ACCOUNT_TYPE.DeviceId)
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.DeviceId;
            m_CurrentAccoutList = Singleton<AccountMgr>.Instance().GetAccountListFormType(new EN_ACCOUNT_TYPE[] { EN_ACCOUNT_TYPE.Account, EN_ACCOUNT_TYPE.DeviceId });
            m_LoginTypeLabel.text = "TEXT_UILOGINANDRE_01";
             m_AccountDes.text = "TEXT_UILOGINANDRE_02";

            return;
        }
        else
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.Account;
            m_CurrentAccoutList = Singleton<AccountMgr>.Instance().GetAccountListFormType(new EN_ACCOUNT_TYPE[] { EN_ACCOUNT_TYPE.Account, EN_ACCOUNT_TYPE.DeviceId });
            m_LoginTypeLabel.text = "TEXT_UILOGINANDRE_01";
            m_AccountDes.text = "TEXT_UILOGINANDRE_02";
            return;
        }
    }

    /// <summary>
    /// An open drop-down is fully rebuilt on re-show; with it closed, only the two inputs are
    /// refilled from the first saved account.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (m_acountList.gameObject.activeSelf)
            UpdateScrollList();
        else
            UpdateAccount();
    }


    /// <summary>
    /// m_willDelIndex was set by OnDelAccount before the confirmation. ResizeList runs first so the
    /// panel height follows the list's visibility; once no accounts remain, the list is hidden and
    /// both inputs are cleared.
    /// </summary>
    void DelAccount(object obj)
    {
        Singleton<AccountMgr>.Instance().Delete(m_willDelIndex);
        ResizeList();
        UpdateScrollList();

        if (Singleton<AccountMgr>.Instance().GetAccountNum <= 0)
        {
            m_acountList.gameObject.SetActive(false);
            m_accountLabel.GetComponent<UIInput>().value = string.Empty;
            m_passWordLabel.GetComponent<UIInput>().value = string.Empty;
        }
    }


    void OnNormalRegist(GameObject button)
    {
        string accountvalue = m_RegisterAcountLable.GetComponent<UIInput>().value;
        string passwordvalue = m_RegisterPassWordLable.GetComponent<UIInput>().value;

        // Either check failing stops registration before the agreement popup opens.
        if (!AccountMgr.CheckAccount(accountvalue))
            return;

        if (!AccountMgr.CheckPassWord(passwordvalue))
            return;

        // Registration is sent only from the agreement's confirm callback, so closing or refusing
        // the agreement sends nothing.
        Singleton<UIPopsMgr>.Instance().CreateUserAgreement(UIUserAgreement.InitType.WHEN_REGISTER, () =>
        {
            MonoSingleton<Main>.Instance().OnCTSNormalRegister(accountvalue, passwordvalue);
        });
    }

    private void OnLogin(GameObject button)
    {
        string acountvalue = m_accountLabel.GetComponent<UIInput>().value;
        string password = m_passWordLabel.GetComponent<UIInput>().value;

        // An empty account gets its own tip ahead of the length tip.
        if (string.Empty == acountvalue)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Account_Null");
            return;
        }

        // Accepted lengths run from 5 to 50 inclusive; for example, 4 or 51 characters shows the
        // length tip.
        if (acountvalue.Length < 5 || acountvalue.Length > 50)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Account_Lenth");
            return;
        }

        if (!AccountMgr.CheckPassWord(password))
        {
            return;
        }

        // Once the agreement box has been ticked, the flag is stored on AccountMgr and later
        // logins skip the popup.
        if (Singleton<AccountMgr>.Instance().IsUserAgreementChecked)
            OnRequestLogin(acountvalue, password);
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateUserAgreement(UIUserAgreement.InitType.WHEN_LOGIN, () =>
            {
                OnRequestLogin(acountvalue, password);
            });
        }
    }

    /// <summary>
    /// Sends the request, opens the loading screen at zero progress and hides this popup; nothing
    /// here waits for the server's answer.
    /// </summary>
    void OnRequestLogin(string acountvalue, string password)
    {
        //请求登陆
        MonoSingleton<Main>.Instance().OnCTSLogin(acountvalue, password);

        //隐藏登录界面，进入loading界面
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.LOADSCENE).GetComponent<UILoadScene>().SetPress(0, null);
        gameObject.SetActive(false);
    }

    public void CloseList()
    {
        m_acountList.gameObject.SetActive(false);

        m_passWordLabel.gameObject.SetActive(true);
        // Rotating 180 degrees flips the arrow icon; every open/close goes through such a half
        // turn, so the arrow alternates between its two directions.
        m_listBtn.Rotate(new Vector3(0, 0, -90), 180);

        UpdateScrollList();
    }

    void OnOpenOrCloseList(GameObject button)
    {
        bool isActive = m_acountList.gameObject.activeSelf;
        m_acountList.gameObject.SetActive(!isActive);
        
        m_listBtn.Rotate(new Vector3(0, 0, -90), 180);

        UpdateScrollList();
    }

    /// <summary>
    /// Order matters: UpdateAccount refreshes m_CurrentAccoutList before ResizeList and the item
    /// loop read its Count.
    /// </summary>
    void UpdateScrollList()
    {
        DestroyList();
        UpdateAccount();

        ResizeList();

        int i= 0;
        m_CurrentAccoutList.ForEach(v =>
            {
                // The copies give each item creation its own index pair; c counts 0, 1, 2… as the
                // grid position while d is the stored account index.
                int d = v;
                int c = i++;
                initListItem(d, c);
            });
    }

    void initListItem(int index, int transIndex)
    {
        //创建
        Transform item = (Transform)Instantiate(m_accountItemPrefab, Vector3.zero, Quaternion.identity);
        item.parent = m_acountListGrid;
        item.localScale = Vector3.one;

        // With two or more accounts, y = 40 - (transIndex - 1) * 70, so positions 0, 1 and 2 land
        // at 110, 40 and -30; a single item sits at 0.
        item.localPosition = new Vector3(0, m_CurrentAccoutList.Count >= 3 ? (40 - (transIndex - 1) * 70) : (m_CurrentAccoutList.Count == 2 ? 40 - (transIndex -1 ) * 70 : 0), 0);

        // The name carries the account index, which OnDelAccount and OnSelectAccount read back
        // with Convert.ToInt32.
        item.name = index.ToString();

        item.FindChild("Label").GetComponent<UILabel>().text = Singleton<AccountMgr>.Instance().Get(index).Account;

        // The delete button is a child of the item, so its parent's name is the index to delete.
        UIEventListener.Get(item.FindChild("disButton").gameObject).onClick = OnDelAccount;

        //点击事件
        UIEventListener.Get(item.gameObject).onClickNoChangeScare = OnSelectAccount; 

    }


    void OnDelAccount(GameObject obj)
    {
        // Only records the index; AccountMgr is changed later, in DelAccount, after the user
        // confirms.
        m_willDelIndex = Convert.ToInt32(obj.transform.parent.name);

        PopObj popObj = new PopObj();
        popObj.Type = PopType.Button2PopView;
        popObj.TextKey = "TEXT_DELETE_ACCOUNT";
        popObj.CallBack = o =>
        {
            // Raises the message registered in Awake, which ends in DelAccount.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_Del_Account, null);
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_DelAccount_Success");
       };

        Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
    }

    /// <summary>
    /// Index of the last picked account; DestroyList resets it to 0 on every rebuild.
    /// </summary>
    int m_selectIndex = 0;
    int m_willDelIndex = 0;

    void OnSelectAccount(GameObject obj)
    {
        m_selectIndex = Convert.ToInt32(obj.name);

        // An index equal to the account count plus one is ignored; any other index fills both
        // inputs and closes the list.
        if (m_selectIndex == Singleton<AccountMgr>.Instance().GetAccountNum + 1)
        {
           
        }
        else
        {
            m_accountLabel.GetComponent<UIInput>().value = Singleton<AccountMgr>.Instance().Get(m_selectIndex).Account;
            m_passWordLabel.GetComponent<UIInput>().value = Singleton<AccountMgr>.Instance().Get(m_selectIndex).Password;
            m_acountList.gameObject.SetActive(false);
            m_accountLabel.gameObject.SetActive(true);
            m_passWordLabel.gameObject.SetActive(true);

            // Runs after the list is hidden, so the account board shrinks back to its closed
            // height of 78.
            ResizeList();
        }
    }

    void ResizeList()
    {
        // A closed list gives 78. With the list open and n accounts, the height is n * 78 + 78
        // while that stays under 240, else 240: one account gives 156, two give 234, three or more
        // give 240.
        int boardHeight = !m_acountList.gameObject.activeSelf ? 78 : ((240 - m_CurrentAccoutList.Count * 78 - 78) > 0 ? m_CurrentAccoutList.Count * 78 + 78 : 240);

        m_accountLabel.GetComponent<UISprite>().height = boardHeight;

        // The clip region is 90 less than the board height, for example 144 for a 234-high board.
        m_acountList.FindChild("ScrollList").GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, 550, boardHeight - 90);

        // y = -(total accounts - 1) * 15, floored at -30: one account gives 0, two give -15, three
        // or more give -30. This uses the total account count rather than the filtered list.
        m_acountList.FindChild("ScrollList").localPosition = new Vector3(-20, Math.Max(-30, -(Singleton<AccountMgr>.Instance().GetAccountNum - 1) * 15), 0);

        m_acountList.FindChild("ScrollList").GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);
    }


    void DestroyList()
    {
        for (int i = 0; i < m_acountListGrid.childCount; ++i)
        {
            // Destroyed objects go away at the end of the frame, so childCount stays fixed while
            // this loop runs.
            DestroyObject(m_acountListGrid.GetChild(i).gameObject);
        }

        m_selectIndex = 0;
    }

    void UpdateAccount()
    {
        SetAccountType();
        // The first entry of the filtered list prefills both inputs; an empty list clears them.
        if (m_CurrentAccoutList.Count > 0)
        {
            m_accountLabel.GetComponent<UIInput>().value = Singleton<AccountMgr>.Instance().Get(m_CurrentAccoutList[0]).Account;
            m_passWordLabel.GetComponent<UIInput>().value = Singleton<AccountMgr>.Instance().Get(m_CurrentAccoutList[0]).Password;
        }
        else
        {
            m_accountLabel.GetComponent<UIInput>().value = string.Empty;
            m_passWordLabel.GetComponent<UIInput>().value = string.Empty;
        }
    }

    private void OnClose(GameObject btn)
    {
        //登录界面的返回按键，是返回首界面然后隐藏此界面
        gameObject.SetActive(false);
        // Returning means hiding this popup and bringing the front login UI back up.
        MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UILOGIN);
    }


    /// <summary>
    /// Cycles NONE or DeviceId to NickName, and NickName to Account; any other type is left as is.
    /// SetAccountType then loads the matching list and labels.
    /// </summary>
    void OnChanegLoginType(object obj)
    {
        if (m_CurrentAccountType == EN_ACCOUNT_TYPE.NONE)
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.NickName;
        }
        else if (m_CurrentAccountType == EN_ACCOUNT_TYPE.NickName)
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.Account;
        }
        else if (m_CurrentAccountType == EN_ACCOUNT_TYPE.DeviceId)
        {
            m_CurrentAccountType = EN_ACCOUNT_TYPE.NickName;
        }

        // UpdateScrollList calls SetAccountType again through UpdateAccount, so the type settles
        // before the rebuild.
        SetAccountType();
      UpdateScrollList();
    }

    private void OnForgetPassword(GameObject obj)
    {
        string accountName = m_accountLabel.GetComponent<UIInput>().value;
        // Main looks up the phone bound to the typed account; a non-empty number opens password
        // retrieval in the safe center, otherwise a one-button notice is shown.
        MonoSingleton<Main>.Instance().CheckPhone(accountName, (phoneNum) =>
        {
            if (!string.IsNullOrEmpty(phoneNum))
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISAFECENTER).GetComponent<UISafeCenterView>().InitRetrievePassWord(accountName, phoneNum);
            }
            else
            {
                PopObj popObj = new PopObj();
                popObj.Type = PopType.Button1PopView;
                // The localized text is joined with Define.EXTENDINFO to form the notice body.
                popObj.TextKey = Localization.Get("TEXT_SAFECENTERCODE_15") + Define.EXTENDINFO;
                Singleton<UIPopsMgr>.Instance().CreatePop(popObj);
            }
        });
    }
}
