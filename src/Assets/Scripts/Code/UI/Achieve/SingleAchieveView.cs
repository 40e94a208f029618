/*
 * A medal cell that shows an achievement's icon, name and an arc of stars for its level, drawn lit
 * or grayed from AchieveMgr data. Awake must run first: it resolves the child sprites, creates the
 * star pool, hooks the click and subscribes to data-change messages that call freshView. initView
 * binds a template id and an optional click callback, then freshView applies the lit or gray
 * state. JustShow draws a template without binding the id and sets isJustShow, so clicks and
 * change messages are then ignored.
 */
using System;
using UnityEngine;

public class SingleAchieveView : MonoBehaviour 
{
    private Transform m_cancel;
    private Transform m_equipTag;

    private UISprite m_nameBgSprite;
    private UISprite m_iconBgSprite;
    private UISprite m_iconSprite;
    private UISprite m_iconSpriteDark;
    private UISprite m_iconCoverSprite;
    private UILabel m_name;
    private Utils.SimplePool<UISprite> m_starPool;
    private int m_templateId = -1;

    public Transform m_starPrefab;
    private Action action;

    private bool isJustShow;

	void Awake()
    {
        m_starPool = new Utils.SimplePool<UISprite>(m_starPrefab);
        m_iconBgSprite = transform.FindChild("layer1").GetComponent<UISprite>();
        m_iconSprite = transform.FindChild("layer2").GetComponent<UISprite>();
        m_iconSpriteDark = transform.FindChild("layer2/Sprite").GetComponent<UISprite>();
        m_iconCoverSprite = transform.FindChild("layer3").GetComponent<UISprite>();
        m_nameBgSprite = transform.FindChild("nameBg").GetComponent<UISprite>();
        m_name = transform.FindChild("name").GetComponent<UILabel>();
        m_equipTag = transform.FindChild("equipTag");

        UIEventListener.Get(this.gameObject).onClick = OnDetail;

        Singleton<GameMgr>.Instance().Register(FrameWork.UIGameMsgType.UINotify_SingleAchieveDataChanged, this, singleAchieveDataChanged);
	}

    public void JustShow(int id = -1)
    {
        this.isJustShow = true;

        AchieveTemplate template = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[id];
        m_equipTag.gameObject.SetActive(false);
        // A null template shows the placeholder text with a gray icon; this branch creates no
        // stars.
        if (template == null)
        {
            m_name.text = "TEXT_NO_ACHIEVEMENT";
            m_iconSprite.color = FrameWork.Define.Gray;
            m_iconCoverSprite.spriteName = "VIP_Kuang1";
        }
        else
        {
            m_iconCoverSprite.color = Color.white;
            m_iconBgSprite.color = Color.white;
            m_iconSprite.color = Color.white;
            m_nameBgSprite.color = Color.white;
            // The name color here is a fixed RGBA value, unlike the white name that freshView uses
            // for an owned medal.
            m_name.color = NGUIMath.HexToColor(0xFFFF00FF);
            // A fully transparent color hides the dark overlay without deactivating it.
            m_iconSpriteDark.color = Color.clear;

            m_name.text = template.Name;
            m_iconSprite.color = Color.white;
            m_iconSprite.spriteName = template.iconName;
            m_iconCoverSprite.spriteName = template.FaceIcon;
            // Stars must exist before the loop below, because ForEach colors only the pooled
            // stars.
            addStar(template.Level);
            m_starPool.ForEach(i =>
            {
                i.color = Color.white;
            });
        }
    }

    public void initView(int id, Action _action = null)
    {
        isJustShow = false;

        m_templateId = id;
        action = _action;

        AchieveTemplate template = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[id];
        m_name.text = template.Name;
        m_iconSprite.spriteName = template.iconName;
        m_iconCoverSprite.spriteName = template.FaceIcon;
        addStar(template.Level);

        // freshView reads m_templateId, so it must be assigned above before this call.
        freshView();		
	}

    public void freshView()
    {
        isJustShow = false;

        // The cell is lit only when the id is present in AchieveMgr and has been tipped. Otherwise
        // every sprite is grayed, the dark overlay is shown and the equip tag is hidden.
        if (Singleton<AchieveMgr>.Instance().Check(m_templateId) && Singleton<AchieveMgr>.Instance().Get(m_templateId).isTipped)
        {
            m_iconCoverSprite.color = Color.white;
            m_iconBgSprite.color = Color.white;
            m_iconSprite.color = Color.white;
            m_nameBgSprite.color = Color.white;
            m_name.color = Color.white;
            m_iconSpriteDark.color = Color.clear;
            m_starPool.ForEach(i =>
            {
                i.color = Color.white;
            });
            m_equipTag.gameObject.SetActive(Singleton<AchieveMgr>.Instance().Get(m_templateId).isEquipped);
        }
        else
        {
            m_iconCoverSprite.color = Color.gray;
            m_iconBgSprite.color = Color.gray;
            m_iconSprite.color = FrameWork.Define.Gray;
            m_nameBgSprite.color = Color.gray;
            m_name.color = Color.gray;
            m_iconSpriteDark.color = Color.white;
            m_starPool.ForEach(i =>
                {
                    i.color = Color.gray;
                });
            m_equipTag.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Places one star per level on an arc of radius 73 around the cell's origin, 36 degrees apart
	/// and centered on straight up, since x uses sin and y uses cos.
	/// </summary>
	private void addStar(int level)
	{
        // Old stars are removed first, so calling initView again does not pile up stars.
        m_starPool.DestoryAll();

        float pointX = 0;
        float pointY = 0;
        float radius = 73;
        float origanX = 0;
        float origanY = 0;
        float degree = 36 * Mathf.PI / 180;
        float radian = 0;
        float deg = 0;
        
		for (int i=0; i<level; i++)
		{
            // Centers the index: level 3 is odd, with offset 3/2=1, giving steps -1,0,1, which is
            // -36°,0°,36°. Level 4 is even, with offset 2-0.5=1.5, giving -1.5,-0.5,0.5,1.5, which
            // is -54°,-18°,18°,54°.
            deg = i - (level % 2 == 0 ? (Mathf.FloorToInt((float)(level / 2)) - 0.5f) : Mathf.FloorToInt((float)(level / 2)));
            radian = deg * degree;
            pointX = (origanX + radius * Mathf.Sin(radian));
			pointY =(origanY + radius * Mathf.Cos(radian));
            
            m_starPool.Create(i.ToString(), transform, new Vector3(pointX, pointY, 0));
		}
	}

    private void OnDetail(GameObject button)
    {
        if (!this.isJustShow)
        {
            // The detail popup is looked up two levels above this cell under "Pops/achieveDetail".
            // It is activated before initView so its own Awake has run.
            Transform PopsView = transform.parent.parent.FindChild("Pops/achieveDetail");
            PopsView.gameObject.SetActive(true);
            PopsView.GetComponent<SingleAchieveDetailView>().initView(m_templateId);

            if (action != null)
            {
                action();
            }
        }
    }

    void singleAchieveDataChanged(object obj)
    {
        // Returns only when the cell is inactive and the id differs. Active cells refresh on any
        // id, and the payload must be a boxed int.
        if (!this.gameObject.activeSelf && (int)obj != m_templateId)
            return;
        if (this.isJustShow)
            return;
        freshView();
    }
}
