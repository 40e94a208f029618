/*
 * Shows the detail panel for one prize room. Init stores the room and rebuilds the content: it
 * looks the room up again through RoomMgr and writes an intro line containing the room's token. It
 * then creates one pooled row per award rank range. The rows are destroyed when the panel is
 * disabled, and the close button only hides the panel.
 */
using UnityEngine;
using SimpleJson;
using FrameWork;


public class UIAwardRoomItemDesc : MonoBehaviour
{
    public PrizeRoom m_prizeRoom;
    public Transform m_list2ItemPrefab;

    private UIScrollView m_list2;

    private Utils.SimplePool<UIAwardRoomItemDescItem> m_listPool;

	void Awake()
	{
        m_listPool = new Utils.SimplePool<UIAwardRoomItemDescItem>(m_list2ItemPrefab);
		Utils.OnClick(transform.FindChild("CloseBtn"), OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_list2 = transform.FindChild("DescBg/List2").GetComponent<UIScrollView>();
	}
	public void Init(PrizeRoom prizeRoom)
	{
		m_prizeRoom = prizeRoom;
		updateContent();
	}
    void OnDisable()
    {
        m_listPool.DestoryAll();
    }
	void updateContent()
	{
        Debuger.Log("RoomID====="+m_prizeRoom.RoomID);
        PrizeRoomDetail prizeRoomDetail = Singleton<RoomMgr>.Instance().PrizeRoomById(m_prizeRoom.RoomID).detail;
        transform.Find("DescBg/List1/content").GetComponent<UILabel>().text = Localization.Get("PreMatchDes") + prizeRoomDetail.token + Localization.Get("MatchDes");

        int num = 0;
        // Each award key is a "low-high" rank range, so two slots are reserved per key; keys "1-1"
        // and "2-5" give four numbers.
        int[] rankNum = new int[prizeRoomDetail.awardList.Keys.Count*2];
        foreach (string p in prizeRoomDetail.awardList.Keys)
        {
            string[] per = p.Split('-');
            for (int i = 0; i < 2; i++)
            {
                rankNum[num] = System.Convert.ToInt32(per[i]);
                num++;
            }
        }
        // Sorting the flat array turns "2-5","1-1" into 1,1,2,5, which is read back as the pairs
        // (1,1) and (2,5).
        System.Array.Sort(rankNum);
        for (int i = 0; i < num/2; i++)
        {
            // Rows are stacked downward 60 units apart from y=130, so row 2 sits at y=10.
            UIAwardRoomItemDescItem item = m_listPool.Create(i.ToString(), m_list2.transform,new Vector3(0,130-60*i),i.ToString());
            string str = string.Empty;
            string key = string.Empty;
            // A single-rank range such as 1-1 is displayed as just "1".
            if (rankNum[i * 2] == rankNum[i * 2 + 1])
            {
                str = System.Convert.ToString(rankNum[i * 2]);
            }
            else
            {
                str = rankNum[i * 2] + "-" + rankNum[i * 2 + 1];
            }
            
            // The lookup key is rebuilt in the raw low-high form, so "1-1" is used even when "1"
            // is displayed.
            key = rankNum[i * 2] + "-" + rankNum[i * 2 + 1];
            item.getItemName(str, Utils.GetJson(prizeRoomDetail.awardList, key));
        }
        m_list2.ResetPosition();
	}

    void OnClose(GameObject button)
    {
		transform.gameObject.SetActive(false);
    }
}
