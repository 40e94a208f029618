/*
 * Shows one forging material as an owned/required count, in red when the bag holds fewer than
 * required and in green otherwise. Pressing the item opens an item popup for a known template ID,
 * and releasing it destroys the popup.
 */
using FrameWork;
using UnityEngine;

public class ForgeMaterialItem : MonoBehaviour {



    private UISprite mMaterIcon;

    private UILabel mMaterNum;

    private int m_itemId = 0;


    void Awake()
    {
        mMaterIcon = transform.FindChild("icon").GetComponent<UISprite>();
        mMaterNum = transform.FindChild("count").GetComponent<UILabel>();
        // onPress fires with true on press and false on release, so the popup stays open only
        // while the item is held.
        UIEventListener.Get(transform.gameObject).onPress = ShowTips;
    }

    void ShowTips(GameObject go, bool b)
    {
        if (b)
        {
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


    void OnEnable()
    {
        // Each re-enable resets the count to "0" until InitItem or RestData sets it again.
        initSelfData();
    }
    /// <summary>
    /// 初始化自己的数据
    /// </summary>
    void initSelfData()
    {
        mMaterNum.text = "0";
    }

    public void InitItem(Item item)
    {
        m_itemId = item.ItemTemplateId;
        // Example: 3 owned of 5 needed shows 3/5 in red; 5 or more owned shows in green.
        if (Singleton<Bag>.Instance().GetItemNum(item.ItemTemplateId) < item.Num)
        {
            mMaterNum.text = Singleton<Bag>.Instance().GetItemNum(item.ItemTemplateId).ToString() + "/" + item.Num.ToString();
            mMaterNum.color = Color.red;
        }
        else
        {
            mMaterNum.text = Singleton<Bag>.Instance().GetItemNum(item.ItemTemplateId).ToString() + "/" + item.Num.ToString();
            mMaterNum.color = Color.green;
        }
    }

    public void RestData(Item item)
    {
        m_itemId = item.ItemTemplateId;
        // Shows the owned count against a requirement of zero, in neutral white.
        mMaterNum.text = Singleton<Bag>.Instance().GetItemNum(item.ItemTemplateId).ToString() + "/0";
        mMaterNum.color = Color.white;
    }
}
