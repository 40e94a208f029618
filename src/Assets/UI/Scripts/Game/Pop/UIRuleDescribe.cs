/*
 * Pop showing a localized title and description. NguiBuf fills the fields by the index in each
 * attribute, and the cancel button only hides the pop.
 */
using UnityEngine;

public class UIRuleDescribe : UIPopView
{
    [NguiBufField(new int[] { 0 })]
    private UILabel m_labTitle;

    [NguiBufField(new int[] { 1 })]
    private UILabel m_labDes;

    [NguiBufField(new int[] { 2 })]
    private Transform m_tfCancel;

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfCancel, delegate(GameObject go)
        {
            gameObject.SetActive(false);
        }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void InitView(string title, string description)
    {
        m_labTitle.text = Localization.Get(title);
        m_labDes.text   = Localization.Get(description);
    }
}
