/*
 * Fills a skill tooltip from an equipment's skill and places it next to the mouse pointer,
 * converting from screen pixels through the UI camera.
 */
using UnityEngine;

public class UISkillPop : MonoBehaviour {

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

    public void Set(Equipment eq)
    {
        m_icon.spriteName = eq.SKill.skillIcon;
        Utils.ResizeSprit(m_icon, 60, 60);
        m_name.text = eq.SKill.name;
        m_des.text = eq.SKill.skillDesc;
        GetPos(Input.mousePosition);
    }

    private void GetPos(Vector3 input)
    {
        //左右坐标
        float posx = input.x + m_bg.width / 2 + m_offset;
        float posy = input.y - m_bg.height / 2 + m_offset;
        // For example, with SCREEN_WIDTH 1280 and a 200-wide background, a pointer at x 1000 gives
        // 1150. That is past 1280 − 400 = 880, so the tooltip flips left to 1000 − 100 − 50 = 850.
        if (posx > FrameWork.Define.SCREEN_WIDTH - m_bg.width * 2)
        {
            posx = input.x - m_bg.width / 2 - m_offset;
        }
        // Clamping the centre to half the background height keeps the tooltip's lower edge on
        // screen.
        if (posy <= m_bg.height / 2)
        {
            posy = m_bg.height / 2;
        }
        transform.position = UICamera.mainCamera.ScreenToWorldPoint(new Vector3(posx, posy, 0));
    }
}
