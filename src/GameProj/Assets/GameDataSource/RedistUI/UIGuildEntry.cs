/*
 * Guild entry popup with two pages, one for applying to an existing guild and one for creating a
 * new one. The close button hides it, and the tab buttons switch pages through SetPage.
 */
using UnityEngine;
using FrameWork;

public class UIGuildEntry: UIPopView
{
    #region Nguibuf 属性绑定
    [NguiBufFieldAttribute(0)]
    Transform     m_tfClose;

    [NguiBufFieldAttribute(1)]
    UIToggle     m_tfApply;

    [NguiBufFieldAttribute(2)]
    Transform     m_tfCreate;

    [NguiBufFieldAttribute(3)]
    Transform    m_pageApply;

    [NguiBufFieldAttribute(4)]
    Transform    m_pageCreate;

    public enum PageType
    { 
        APPLY,
        CREATE
    }
    #endregion

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_tfClose, delegate (GameObject o)
        {
            gameObject.SetActive(false);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfApply.transform,delegate (GameObject o)
        {
            SetPage(PageType.APPLY);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_tfCreate, delegate (GameObject o)
        {
            SetPage(PageType.CREATE);
        },EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// Shows exactly one page and reinitializes it on every switch, so going to the create page
    /// resets its form to defaults. The apply toggle is set here too, so a call from code selects
    /// the matching tab just as a click would.
    /// </summary>
    public void SetPage(PageType pageType)
    {
        Utils.SetActive(m_pageApply,   pageType == PageType.APPLY);
        Utils.SetActive(m_pageCreate,  pageType == PageType.CREATE);

        switch (pageType)
        {
            case PageType.APPLY:
                m_pageApply.GetComponent<UIGuildApply>().InitView();
                m_tfApply.value = true;
                break;
            case PageType.CREATE:
                m_pageCreate.GetComponent<UIGuildCreate>().InitView();
                break;
        }
    }
}
