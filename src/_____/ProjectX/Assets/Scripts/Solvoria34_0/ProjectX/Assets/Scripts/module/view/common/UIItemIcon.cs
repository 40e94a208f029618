/*
 * Draws one item slot with icon, count and background, and shows an item tip popup while the
 * background is held down. Awake takes its parts from UIPart slots 0 to 4. Each Set overload
 * records the template ID that the press handler looks up. The tip is destroyed on release or when
 * the icon is disabled.
 */
using FrameWork;
using UnityEngine;

public class UIItemIcon : MonoBehaviour
{
    #region 组件绑定
    private UIPart self;

    private UISprite m_icon;
    private UILabel m_Nums;
    private Vector3 m_OldNumsLocPos;
    private UISprite m_Bg;
    private UISprite m_BGSPi;//珍稀道具背景特效
    private UISprite m_light;
    #endregion

    private int m_itemId;

    public int IconSize = 80;

    private float m_itemScale = 1f;

    private void Awake()
    {
        self = GetComponent<UIPart>();

        m_icon = self.Get<UISprite>(0);
        m_Nums = self.Get<UILabel>(1);
        m_Bg = self.Get<UISprite>(2);
        m_BGSPi = self.Get<UISprite>(3);
        m_light = self.Get<UISprite>(4);
        // Saved so the third Set overload can place the count from the original spot on every call
        // instead of drifting.
        m_OldNumsLocPos = m_Nums.transform.localPosition;

        UIEventListener.Get(m_Bg.gameObject).onPress = ShowTips;
    }

    private void ShowTips(GameObject go, bool b)
    {
        if (b)
        {
            // IDs missing from the item table show no tip, and releasing still destroys the popup.
            if (TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic.CheckID(m_itemId))
            {
                MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UIITEMPOP).GetComponent<UIItemPop>().Set(m_itemId);
            }
        }
        else
        {
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIITEMPOP);
        }
    }

    public void Set(Item item, bool showBg = true)
    {
        Utils.SetIcon(m_icon, item, IconSize);
        m_itemId = item.ItemTemplateId;
        m_Nums.text = Utils.SwitchMoneyNumbers(item.Num, 100000);

        // Template ID 8201 turns on the light and the extra background sprite. Other IDs turn both
        // off, so a reused slot doesn't keep the previous item's look.
        if (m_light)
            Utils.SetActive(m_light, item.ItemTemplateId == 8201);
        if (showBg)
        {
            if (item.ItemTemplateId == 8201)
            {
                if (m_BGSPi) Utils.SetActive(m_BGSPi, true);
                // The background is faded to alpha 1/255 rather than deactivated, so its
                // GameObject, which holds the press listener, stays active.
                m_Bg.color = new Color(1, 1, 1, 1 / 255f);
            }
            else
            {
                if (m_BGSPi) Utils.SetActive(m_BGSPi, false);//这里设置成false防止当前状态对前一物品状态读取错误
                m_Bg.color = Color.white;
            }
        }
        else
        {
            if (m_BGSPi) Utils.SetActive(m_BGSPi, false);
            m_Bg.color = new Color(1, 1, 1, 1 / 255f);
        }
        // Only this overload applies the SetScale value, so SetScale must be called before it to
        // take effect.
        transform.transform.localScale = Vector3.one * m_itemScale;
    }

    public void Set(int itemId, int num = 1, bool showBg = true)
    {
        Set(new Item(itemId, num), showBg);
    }

    public void Set(Item item, string str, bool showBg = true, int movespace = 0)
    {
        Utils.SetIcon(m_icon, item, IconSize);
        m_icon.MakePixelPerfect();
        m_itemId = item.ItemTemplateId;
        m_Nums.text = str;

        // For example, movespace 10 moves the label from its saved spot 30 left and 10 down, with
        // a centered pivot.
        if (movespace != 0)
        {
            m_Nums.rawPivot = UIWidget.Pivot.Center;
            m_Nums.transform.localPosition = m_OldNumsLocPos;
            m_Nums.transform.localPosition += Vector3.left * 30;
            m_Nums.transform.localPosition += Vector3.down * movespace;
        }
        // Unlike the first overload, this deactivates the background, which also removes the press
        // tip.
        m_Bg.gameObject.SetActive(showBg);
        if (m_BGSPi)
            Utils.SetActive(m_BGSPi, showBg);
    }

    private void OnDisable()
    {
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UIITEMPOP);
    }

    public UIItemIcon SetScale(float scale)
    {
        m_itemScale = scale;
        return this;
    }
}
