/*
 * Shows the record panel as a scroll list of rows built from MajorGameMgr.RecordMessageList. The
 * caller activates the panel, which on enable registers with BackEventMgr and scrolls to the top,
 * and then calls InitRankInfo to replace the rows. The close button and the back action both just
 * deactivate it.
 */
using FrameWork;
using UnityEngine;

public class UIMajorRecord : MonoBehaviour
{
    private Transform mCloseBtn;
    private Transform mRankItem;
    private UIScrollView mPar;

    void Awake()
    {
        mCloseBtn = transform.FindChild("closeBtn");
        mRankItem = transform.FindChild("Go/Go_Rank");
        mPar = transform.FindChild("RuleConfig/Scroll View").GetComponent<UIScrollView>();

        UIEventListener.Get(mCloseBtn.gameObject).onClick = OnClose;
    }

    void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }

    void OnEnable()
    {
        MonoSingleton<BackEventMgr>.Instance().PushStack(transform, o =>
        {
            gameObject.SetActive(false);
        });

        mPar.ResetPosition();
    }

    /// <summary>
    /// Existing children are destroyed from last to first. Then one row is cloned per record, with
    /// labels "0" to "3" taking time, nickName, awardType and awardNum. Rows are stacked 50 units
    /// apart, so row 3 sits at y = -150.
    /// </summary>
    public void InitRankInfo()
    {
        for (int i = mPar.transform.childCount - 1; i >= 0; i--)
        {
            var trans = mPar.transform.GetChild(i);
            Destroy(trans.gameObject);
        }

        for (int i = 0; i < MonoSingletonDes<MajorGameMgr>.Instance().RecordMessageList.Count; i++)
        {
            var trans = Instantiate(mRankItem) as Transform;
            trans.FindChild("0").GetComponent<UILabel>().text = MonoSingletonDes<MajorGameMgr>.Instance().RecordMessageList[i].time;
            trans.FindChild("1").GetComponent<UILabel>().text = MonoSingletonDes<MajorGameMgr>.Instance().RecordMessageList[i].nickName;
            trans.FindChild("2").GetComponent<UILabel>().text = MonoSingletonDes<MajorGameMgr>.Instance().RecordMessageList[i].awardType;
            trans.FindChild("3").GetComponent<UILabel>().text = MonoSingletonDes<MajorGameMgr>.Instance().RecordMessageList[i].awardNum;
            trans.parent = mPar.transform;
            trans.localScale = Vector3.one;
            trans.localPosition = Vector3.down * i * 50;
        }

        mPar.ResetPosition();
    }
}
