/*
 * Shows an item's cooldown overlay and destroys its own GameObject when the cooldown ends.
 * InitEffect loads ItemCD and the icon from the template. Each FixedUpdate then sets the fill to
 * the time left divided by ItemCD and counts down whole seconds. For example, with ItemCD 10 the
 * object goes after about ten seconds.
 */
using UnityEngine;
using FrameWork;
using SimpleJson;

public class UIItemEffect : MonoBehaviour
{
    private Transform m_transform;
    private UISprite m_cdPic;
    private UISprite m_icon;
    private int m_cdTime;
    private float m_time;
    private int m_comfigCD;
    private float m_clock;

    void Awake()
    {
        m_transform = this.transform;
        m_cdPic = m_transform.FindChild("cd").GetComponent<UISprite>();
        m_icon = m_transform.FindChild("Icon").GetComponent<UISprite>();
    }
    public void InitEffect(int templateId)
    {
        ItemTemplate it = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[templateId];
        if (it == null)
        {
            return;
        }
        this.m_comfigCD = it.ItemCD;
        this.m_cdTime = this.m_comfigCD;
        this.m_time = this.m_comfigCD;
        this.m_icon.spriteName = it.Icon;

        m_cdPic.fillAmount = 1;
    }

    void CutDown()
    {
        // If InitEffect was never called, m_cdTime is 0 and the object is destroyed on its first
        // fixed step.
        if (m_cdTime <= 0)
        {
            DestroyObject(gameObject);
        }

        m_clock += Time.deltaTime;
        this.m_time -= Time.deltaTime;

        float f = this.m_time / this.m_comfigCD;
        this.m_cdPic.fillAmount = f;

        if (m_clock >= 1)
        {
            m_cdTime--;
            m_clock = 0;
        }
    }

    void FixedUpdate()
    {
        CutDown();
    }
}
