/*
 * Fills one reward entry in the guild box tip: it sets the item icon using IconSize and labels the
 * quantity as X followed by the count.
 */
using UnityEngine;

public class UIGUildeBoxTipItem : MonoBehaviour
{
    public int IconSize = 48;
    [NguiBufField(0)]
    UISprite m_icon;

    #region UI
    [NguiBufField(1)]
    UILabel m_labNum;
    #endregion

    #region 本地方法

    public void InitView(Item it)
    {
        Utils.SetIcon(m_icon, it, IconSize);
        m_labNum.text = "X" + it.Num;
    }
    #endregion

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }
}
