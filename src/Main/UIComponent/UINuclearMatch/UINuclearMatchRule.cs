/*
 * Shows rule text in a scrollable label and switches between four localized rule sections with
 * toggle buttons. Awake binds the widgets and click handlers once. Each enable resets the view to
 * the joining rules with the entry toggle selected. Closing selects that toggle again, so the next
 * opening starts from the same state.
 */
using UnityEngine;

public class UINuclearMatchRule : UIPopView
{
    [NguiBufFieldAttribute(0)]
    UILabel m_labContent = null;
    [NguiBufFieldAttribute(1)]
    UIToggle m_btnEntry = null;
    [NguiBufFieldAttribute(2)]
    UIToggle m_btnCompetiton = null;
    [NguiBufFieldAttribute(3)]
    UIToggle m_btnRanking = null;
    [NguiBufFieldAttribute(4)]
    UIToggle m_btnBonus = null;
    [NguiBufFieldAttribute(5)]
    Transform m_btnClose = null;
    [NguiBufFieldAttribute(6)]
    UIScrollView m_sc = null;

    void Awake()
    {
        // Fills the NguiBufField-marked fields from this view's hierarchy; it must run before the
        // click bindings below, which dereference those fields.
        NguiBuf.Instance.DeSerilize(this, this.gameObject);
        Utils.OnClickNoScale(m_btnEntry.transform, (GameObject go) =>
        {
            SetText("TEXT_RULE_CONTENT_JOINRULE");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClickNoScale(m_btnCompetiton.transform, (GameObject go) =>
        {
            SetText("TEXT_RULE_CONTENT_RACERULE");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClickNoScale(m_btnRanking.transform, (GameObject go) =>
        {
            SetText("TEXT_RULE_CONTENT_RANKRULE");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClickNoScale(m_btnBonus.transform, (GameObject go) =>
        {
            SetText("TEXT_RULE_CONTENT_AWARDRULE");
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_btnClose, OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        this.SetText("TEXT_RULE_CONTENT_JOINRULE");
        m_btnEntry.value = true;
    }

    private void SetText(string value)
    {
        // The scroll position is reset before the text changes, so a new section starts at its top
        // rather than at the previous section's offset.
        m_sc.ResetPosition();
        m_labContent.text = Localization.Get(value);
    }


    private void OnClose(GameObject go)
    {
        m_btnEntry.value = true;
        Utils.SetActive(this.transform, false);
    }
}
