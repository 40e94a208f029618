/*
 * Rename popup for the player's guild: on enable it fills the input with the current name.
 * Confirming checks the text against sensitive words and the configured cost item before asking
 * GuildMgr to rename.
 */
using FrameWork;
using UnityEngine;

public class UIGuildModifyName : UIPopView {
    [NguiBufField(0)]private UIInput m_oldName;
    [NguiBufField(1)]private UILabel m_labTip;
    [NguiBufField(2)]private Transform m_tfCancel;
    [NguiBufField(3)]private Transform m_tfEnsure;

    private string m_nowGuildName;

    void Awake() {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        // The tip embeds the rename cost amount between NGUI colour tags.
        m_labTip.text = "[29F3FFFF]修改将消耗[ffff00]"+GuildConfig.UpdateCost.Num + "钻石";
        Utils.OnClick(m_tfCancel, delegate(GameObject go) {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfEnsure, OnEnsure, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        
    }

    protected override void OnEnable() {
        base.OnEnable();
        InitView();
    }

    public void  InitView(){
        GuildInfo Info = GuildMgr.Instance().SelfGuildInfo;
        m_oldName.GetComponent<UILabel>().text = Info.Name;
        m_oldName.defaultText =Info.Name;

        m_oldName.value = Info.Name;

        m_nowGuildName = Info.Name;
    }

    void OnEnsure(GameObject go) {
        // An empty input falls back to the current name, so the sensitive-word check always gets
        // text.
        if (m_oldName.value == string.Empty) {
            m_oldName.value = m_nowGuildName;
        }
        if (m_oldName.value != string.Empty && SensitiveWordMgr.Instance().CheckString(m_oldName.value)) {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_KEYWORDS");
            // After a blocked name the input is cleared and nothing is sent.
            m_oldName.value = string.Empty;
            return;
        }

        // The rename is requested only when CheckCostItem passes for the configured item and
        // amount.
        if (Utils.CheckCostItem(GuildConfig.UpdateCost.ItemTemplateId, GuildConfig.UpdateCost.Num)) {
            GuildMgr.Instance().UpdateGuildName( m_oldName.value);
        }
    }
}
