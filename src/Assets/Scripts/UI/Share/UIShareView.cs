/*
 * Lists one share card per share template in a grid. Awake caches the children, wires the back and
 * invite buttons, and subscribes both ChangeShareView and RefreshShareView to the same
 * refresh-share message. It then builds the cards on a later frame through a coroutine. Cards are
 * kept in m_Id_ShareCard by template id, so both handlers can rewrite each card's "Sure/Label"
 * count text. Both handlers also notify whether the share new-marker should show. m_shareJson is
 * passed to every card when it is created.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class UIShareView : MonoBehaviour {
    //UI initial variable
    private Transform m_transform;
    private Transform m_backButton;
    public Transform m_sharePrefabs;
    private Transform m_grid;
    private Transform m_inviteBtn;
    private JsonObject m_shareJson = new JsonObject();
    private Vector3 m_changePos = new Vector3(0, 40, 0);
    /// <summary>
    /// Filled once per template in initShareCardItem; Add throws if the same template id appears
    /// twice.
    /// </summary>
    private IDictionary<int, Transform> m_Id_ShareCard = new Dictionary<int, Transform>();

    void Awake() {
        m_transform = transform;
        m_backButton = m_transform.FindChild("BgFrame/ExitSprite");
        m_grid = m_transform.FindChild("Scroll View/Grid");
        m_inviteBtn = m_transform.FindChild("BgFrame/InviteFriendsBtn");

        UIListener();
        m_Id_ShareCard.Clear();
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Refresh_Share, this, ChangeShareView);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_Refresh_Share, this, RefreshShareView);
        // WaitForSeconds(0) puts InitViewFromTemplate off to a later frame instead of running it
        // inside Awake.
        StartCoroutine("StartLoadShareView");
    }

    IEnumerator StartLoadShareView() {
        yield return new WaitForSeconds(0);
        InitViewFromTemplate();
        StopCoroutine("StartLoadShareView");
    }

    void UIListener() {
        UIEventListener.Get(m_backButton.gameObject).onClick = OnCloseShareView;
        UIEventListener.Get(m_inviteBtn.gameObject).onClick = OnInviteFriends;
    }

    void OnCloseShareView(GameObject obj) {
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Switch_ShareView, false);
    }

    void InitViewFromTemplate() {
        var templates = FrameWork.TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic.GetTotalDic;
        Debuger.Log("sharetemplates=" + templates.Count);
        if (templates == null) return;
        foreach (var item in templates) {
            initShareCardItem(item);
        }
        // After all cards are placed, the first grid child is moved to m_changePos, which is 40
        // units up.
        m_grid.GetComponent<UIGrid>().GetChild(0).localPosition = m_changePos;
    }

    void initShareCardItem(ShareTemplate template) {
        Transform sharePatren = Instantiate(m_sharePrefabs) as Transform;
        sharePatren.parent = m_grid;
        sharePatren.localScale = Vector3.one;
        var shareCard = sharePatren.GetComponent<UIShareCardView>();
        shareCard.InitShareCard(template, m_shareJson);
        // The grid is repositioned after each card is added, so the layout stays current as cards
        // arrive.
        m_grid.GetComponent<UIGrid>().Reposition();
        m_Id_ShareCard.Add(template.TemplateId, sharePatren);
    }

    //刷新界面
    void RefreshShareView(object o = null) {
        if (!gameObject.activeInHierarchy) return;
        foreach (var id in m_Id_ShareCard.Keys) {
            Transform sharePatren = m_Id_ShareCard[id];
            UILabel countLB = sharePatren.FindChild("Sure/Label").GetComponent<UILabel>();
            ShareTemplate template = FrameWork.TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic[id];
            int totalCount = template.Count;
            // Resets every card label to 0 of its total and turns the new-marker on. It does
            // nothing while the panel is inactive.
            countLB.text = string.Format(Localization.Get("TEXT_LABLE_SHARE"), 0, totalCount);
        }
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Flush_Share_New, true);
    }

    void ChangeShareView(object o) {
        if (o == null) return;
        int templateId = (int)o;
        // When m_shareJson has an entry for this id, its "progress" value is used as the count.
        // Otherwise 10000 marks that there is no entry. The message object must be a boxed int.
        bool TemplateEmpty = m_shareJson.ContainsKey(Convert.ToString(templateId)) ? true : false;
        int showTemplateId = TemplateEmpty ? templateId : 10000;
        ShareTemplate template = FrameWork.TemplateMgr<ShareTemplateMgr, ShareTemplate>.Dic[templateId];
        int totalCount = template.Count;

        int count = totalCount + 1;
        if (showTemplateId != 10000) {
            JsonObject item = m_shareJson[Convert.ToString(templateId)] as JsonObject;
            count = Convert.ToInt32(item["progress"]);
        }
        // If progress equals the total, the new-marker goes off and the label is left as it is.
        // Otherwise the label shows progress+1; for example, progress 1 with total 3 shows 2 of 3.
        if (totalCount == count) {
            Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Flush_Share_New, false);
            return;
        }
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_Flush_Share_New, true);
        Transform sharePatren = m_Id_ShareCard[templateId];
        UILabel countLB = sharePatren.FindChild("Sure/Label").GetComponent<UILabel>();
        countLB.text = string.Format(Localization.Get("TEXT_LABLE_SHARE"), count + 1, totalCount);
    }

    //邀请好友界面
    void OnInviteFriends(GameObject bt) {
        MonoSingleton<NetMgr>.Instance().RequesInviteFriendsHomePage();
    }
}
