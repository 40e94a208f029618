/*
 * Fills one award row. getItemName sets the rank text and clears the icons from the previous fill.
 * It then creates a pooled icon for each existing item in the award data and repositions the grid.
 */
using UnityEngine;

using SimpleJson;
public class UIAwardRoomItemDescItem : MonoBehaviour
{
	public Transform uiItemIcon;
    UIGrid realPar;
    UILabel rankLabel;

    private Utils.SimplePool<UIItemIcon> m_listPool;


	void Awake()
	{
		m_listPool = new Utils.SimplePool<UIItemIcon>(uiItemIcon);
        realPar = transform.FindChild("Grid").GetComponent<UIGrid>();
        rankLabel = transform.FindChild("rank").GetComponent<UILabel>();
	}

	public void getItemName(string str, JsonObject data)
	{
        rankLabel.text = string.Format(Localization.Get("TEXT_LABEL_RANK"), str);
        m_listPool.DestoryAll();
        foreach (string key in data.Keys)
        {
            // The robotAmount entry is not an item id, so it gets no icon.
            if (key == "robotAmount")
            {
                continue;
            }
            // Keys are parsed as item template ids and values as amounts; a missing amount becomes
            // -1.
            Item item = new Item(Utils.TryParseInt(key), Utils.GetInt(data, key, -1));
            if (item.IsExist)
            {
                m_listPool.Create(item.ItemTemplateId.ToString(), realPar.transform, Vector3.zero, null).Set(item, true);
            }
        }
        realPar.Reposition();
	}
}
