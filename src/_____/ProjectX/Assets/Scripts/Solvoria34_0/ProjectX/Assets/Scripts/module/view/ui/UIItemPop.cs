/*
 * Shows an item's icon, name and description from the item table, placed beside the mouse. Set
 * does the lookup, then GetPos works out a screen point and converts it to world space through the
 * NGUI camera.
 */
using FrameWork;
using UnityEngine;

public class UIItemPop : MonoBehaviour
{
    private UIPart self;

    private UISprite m_icon;
    private UILabel m_name;
    private UILabel m_des;
    private UISprite m_bg;

    private int m_offset = 50;

    void Awake()
    {
        self = GetComponent<UIPart>();

        m_icon = self.Get<UISprite>(0);
        m_name = self.Get<UILabel>(1);
        m_des = self.Get<UILabel>(2);
        m_bg = self.Get<UISprite>(3);
    }

    public void Set(int id)
    {
        ItemTemplate temp = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[id];

        Utils.SetIcon(m_icon, id, 60);
        m_name.text = temp.Name;
        m_des.text = temp.Disc;

        GetPos(Input.mousePosition);
    }

    private void GetPos(Vector3 input)
    {
        // With a 200-wide background and the mouse at x 100, x is 100 + 100 + 50 = 250. Near the
        // right edge the popup flips to the cursor's left side.
        float x = input.x + m_bg.width / 2 + m_offset;
        float y = input.y - m_bg.height / 2 + m_offset;

        if (x > Define.SCREEN_WIDTH - m_bg.width * 2)
        {
            x = input.x - m_bg.width / 2 - m_offset;
        }

        // Keeps the popup's lower half from going below the bottom of the screen.
        if (y <= m_bg.height / 2)
        {
            y = m_bg.height / 2;
        }

        transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(x, y, 0));
    }
}
