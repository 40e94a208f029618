/*
 * Shows a received-item popup with the count, template name and template icon. It destroys itself
 * at once if the item or its template is missing. OnFinished waits 2 seconds, shrinks the frame to
 * zero over 0.5 seconds, and then destroys the object.
 */
using FrameWork;
using UnityEngine;

public class UIReceiveAwardPop : MonoBehaviour
{
    private Transform m_transform;
    private Transform m_frame;
    private UILabel m_tipMsg;
    private UISprite m_icon;

    void Awake()
    {
        m_transform = transform;
        m_frame = m_transform.FindChild("Frame");
        m_tipMsg = m_frame.FindChild("text").GetComponent<UILabel>();
        m_icon = m_frame.FindChild("icon").GetComponent<UISprite>();
    }

    /// <summary>
    /// A null item or a null template entry closes the popup before any label is set.
    /// </summary>
    public void InitMsg(Item item)
    {
        if (item == null)
        {
            CloseEnd();
            return;
        }
        ItemTemplate template = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[item.ItemTemplateId];
        if (template == null)
        {
            CloseEnd();
            return;
        }
        m_tipMsg.text = string.Format(Localization.Get("ReciveAward"), item.Num, template.Name);
        m_icon.spriteName = template.Icon;
    }

    private void CloseEnd()
    {
        DestroyObject(gameObject);
    }

    /// <summary>
    /// iTween calls CloseEnd by name on this object when the scale-down ends.
    /// </summary>
    public void OnFinished()
    {
        iTween.ScaleTo(m_frame.gameObject, iTween.Hash(
            "scale", Vector3.zero,
            "time", 0.5f,
            "delay", 2f,
            "oncomplete", "CloseEnd",
            "oncompletetarget", this.gameObject));
    }
}
