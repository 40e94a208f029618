/*
 * A detail popup for one achievement, opened from SingleAchieveView.OnDetail. initView fills three
 * description labels, creates a display-only medal in the inner frame, and shows either the equip
 * or the equipped button from AchieveMgr data. OnDisable destroys that medal. Equip sends a change
 * request to NetMgr. When the success message arrives, the popup applies the change in AchieveMgr,
 * refreshes its buttons, rebroadcasts the data-change message to the cells and closes.
 */
using System;
using UnityEngine;
using FrameWork;

public class SingleAchieveDetailView : MonoBehaviour
{
    private Transform m_tranform;
    private Transform m_cancel;
    private Transform m_equip;
    private Transform m_equipped;
    private Transform m_neikuang;
    private Transform m_achieveItem;
    private UILabel m_medalDes;
    private UILabel m_unlockDes;
    private UILabel m_equipEffectDes;

    private int m_templateId;

    public Transform m_achievePrefab;

    void Awake()
    {
        m_tranform = this.transform;
        m_cancel = m_tranform.FindChild("closeBtn");
        m_equip = m_tranform.FindChild("equipBtn");
        m_equipped = m_tranform.FindChild("equippedBtn");
        m_neikuang = m_tranform.FindChild("neikuang");

        m_medalDes = m_tranform.FindChild("neikuang/medalDes").GetComponent<UILabel>();
        m_unlockDes = m_tranform.FindChild("ScrollView1/unlockDes").GetComponent<UILabel>();
        m_equipEffectDes = m_tranform.FindChild("ScrollView2/equipEffectDes").GetComponent<UILabel>();

        Listener();

        // Subscribes to both messages, because equipping can arrive as a success reply or as a
        // change made elsewhere.
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_ChangeAchievement_Success, this, changeAchieveSuccess);
        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_SingleAchieveDataChanged, this, singleAchieveDataChanged);
    }

    private void Listener()
    {
        UIEventListener.Get(m_cancel.gameObject).onClick = OnCancel;
        // The equipped button does nothing but close the popup.
        UIEventListener.Get(m_equipped.gameObject).onClick = OnCancel;
        UIEventListener.Get(m_equip.gameObject).onClick = OnEquip;
    }

    void OnDisable()
    {
        DestroyMedal();
    }

    public void initView(int templateId)
    {
        m_templateId = templateId;

        AchieveTemplate template = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[templateId];

        m_medalDes.GetComponent<UILabel>().text = template.MedalDes;
        m_unlockDes.GetComponent<UILabel>().text = template.UnlockDes;
        m_equipEffectDes.GetComponent<UILabel>().text = template.EquipEffectDes;

        // A new medal is created on each call and is destroyed in DestroyMedal when the popup is
        // disabled.
        m_achieveItem = (Transform)Transform.Instantiate(m_achievePrefab, Vector3.zero, Quaternion.identity);
        m_achieveItem.parent = m_neikuang;
        m_achieveItem.localScale = Vector3.one;
        m_achieveItem.localPosition = new Vector3(0, 45, 0);
        m_achieveItem.name = template.TemplateId.ToString();
        // JustShow makes the copy ignore clicks and change messages. The collider is also turned
        // off so it cannot be clicked.
        m_achieveItem.GetComponent<SingleAchieveView>().JustShow(template.TemplateId);
        m_achieveItem.GetComponent<BoxCollider>().enabled = false;

        updateEquipBtn();
    }

    void updateEquipBtn()
    {
        // An achievement missing from Data shows only the equipped button, which closes the popup,
        // so it cannot be equipped.
        if (Singleton<AchieveMgr>.Instance().Data.ContainsKey(m_templateId))
        {
            var temp = Singleton<AchieveMgr>.Instance().Data[m_templateId].isEquipped;
            m_equip.gameObject.SetActive(!temp);
            m_equipped.gameObject.SetActive(temp);
        }
        else
        {
            m_equip.gameObject.SetActive(false);
            m_equipped.gameObject.SetActive(true);
        }
    }

    void OnCancel(GameObject button)
    {
        this.gameObject.SetActive(false);
    }

    void OnEquip(GameObject button)
    {
        MonoSingleton<NetMgr>.Instance().RequestChangeAchievement(m_templateId);
    }

    void DestroyMedal()
    {
        if (m_achieveItem != null)
        {
            UnityEngine.Object.DestroyObject(m_achieveItem.gameObject);
        }
    }

    void changeAchieveSuccess(object obj)
    {
        Debuger.Log("Change Achieve Success!!");

        // A hidden popup ignores the success message.
        if (!this.gameObject.activeSelf)
            return;

        Singleton<UIPopsMgr>.Instance().CreateNormalPop("EquipSuccess");
        // AchieveMgr is updated before updateEquipBtn and the broadcast, so both read the new
        // equip state.
        Singleton<AchieveMgr>.Instance().changeAchieve(m_templateId);
        updateEquipBtn();
        Singleton<GameMgr>.Instance().Notify(FrameWork.UIGameMsgType.UINotify_SingleAchieveDataChanged, m_templateId);
        OnCancel(null);
    }

    void singleAchieveDataChanged(object obj)
    {
        // Uses the same filter as SingleAchieveView: it skips only when hidden and the id differs.
        if (!this.gameObject.activeSelf && (int)obj != m_templateId)
            return;
        // If the achievement has left AchieveMgr data, the popup closes instead of showing stale
        // buttons.
        if (!Singleton<AchieveMgr>.Instance().Data.ContainsKey(m_templateId))
        {
            this.gameObject.SetActive(false);
            return;
        }

        updateEquipBtn();
    }
}
