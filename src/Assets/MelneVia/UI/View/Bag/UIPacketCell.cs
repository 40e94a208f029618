/*
 * Drives one red-packet cell. InitPacket shows the "top_" child that matches the packet's status,
 * and lets the Units child bob only while the packet can be claimed. A click on a claimable packet
 * flies Units into the shared target with a TweenTransform, then MoveEnd asks LuckyPaketMgr to
 * open it and reacts to the result. A UINotify_RefLuckyPacket message reloads the packet from the
 * manager and redraws the cell.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

/// <summary>
/// 单个礼包.
/// </summary>
public class UIPacketCell : MonoBehaviour
{

    //目标容器
    Transform m_target;
    /// <summary>
    /// Write-only; it also points the Units TweenTransform at the target, so Awake must have found
    /// m_unit first.
    /// </summary>
    public Transform Target
    {
        set
        {
            m_target = value;
            m_unit.GetComponent<TweenTransform>().to = m_target;
        }
    }

    Transform m_transform;
    Transform m_unit;

    LuckyPacket m_packet;


    void Awake()
    {
        m_transform = transform;
        m_unit = m_transform.FindChild("Units");
        m_nothing = m_unit.FindChild("nothing").GetComponent<UnityEngine.ParticleSystem>();

        UIEventListener.Get(m_unit.gameObject).onClick = OnOpen;

        Singleton<GameMgr>.Instance().Register(UIGameMsgType.UINotify_RefLuckyPacket, this, OnRef);
    }

    private void OnRef(object obj)
    {
        // Refresh messages are ignored while the cell is hidden.
        if (!this.gameObject.activeInHierarchy)
        {
            return;
        }

        // Looks up by the Id from the last InitPacket. If the manager no longer has that packet,
        // the cell keeps its previous look.
        m_packet = Singleton<LuckyPaketMgr>.Instance().Get(m_packet.Id);
        if (m_packet == null)
        {
            return;
        }

        InitPacket(m_packet);
    }

    //初始化礼包.
    public void InitPacket(LuckyPacket packet)
    {
        m_packet = packet;

        // Hides every child whose name contains "top" so that only the one chosen below is
        // visible.
        for (int i = m_unit.childCount, j = 0; j < i; j++)
        {            
            if (m_unit.GetChild(j).name.Contains("top"))
            {
                m_unit.GetChild(j).gameObject.SetActive(false);
            }
        }

        // The child name uses the status enum's name, for example "top_Gained".
        Transform t = m_unit.FindChild("top_" + packet.Status);

        if (packet.Status == PacketStatus.Gained)
        {
            t.FindChild("Big").gameObject.SetActive(packet.Temp.Type == 1 ? true : false);
        }

        if (packet.Status == PacketStatus.NotOpen)
        {
            t.FindChild("Big").gameObject.SetActive(packet.Temp.Type == 1 ? true : false);
            // For an unopened packet, Temp.Type 1 shows "Big"; any other type shows "take".
            t.FindChild("take").gameObject.SetActive(packet.Temp.Type == 1 ? false : true);
        }

        t.gameObject.SetActive(true);
        UILabel time = t.FindChild("time").GetComponent<UILabel>();

        time.text = packet.Temp.StartTime;

        // Bobbing runs only while the packet is in Gain status.
        m_unit.GetComponent<TweenPosition>().enabled = packet.Status == PacketStatus.Gain ? true : false;
    }

    void OnOpen(GameObject go)
    {
        // Clicks do nothing unless the packet can be claimed.
        if (m_packet.Status != PacketStatus.Gain)
        {
    		return;
        }

        MonoSingleton<TalkingDataCommonApi>.Instance().PlayerLuckyPacketEvents("定点红包之【每轮红包】", 0);
		
        // The first click moves Units under the target and plays the flight. After MoveEnd sets
        // m_isCenter, later clicks skip the flight and resend the open request.
        if (!m_isCenter)
        {
            m_unit.GetComponent<TweenPosition>().enabled = false;
            m_unit.parent = m_target;
            m_unit.localScale = Vector3.one;
            m_target.gameObject.SetActive(false);
            m_target.gameObject.SetActive(true);

            TweenTransform tt = m_unit.GetComponent<TweenTransform>();
            tt.enabled = true;
            tt.SetOnFinished(MoveEnd);
            m_unit.GetComponent<TweenTransform>().PlayForward();
        }
        else
        {
            MoveEnd();
        }
    }

    bool m_isCenter = false;//是否已经移到中心
    int m_clickTimes = 0;//点击次数

    UnityEngine.ParticleSystem m_nothing;

    /// <summary>
    /// 移动结束.
    /// </summary>
    private void MoveEnd()
    {
        m_isCenter = true;

        Singleton<LuckyPaketMgr>.Instance().OnOpenPacket(m_packet.Id, (args) =>
        {
            if (args.result)
            {
                // Marking it Gained makes InitPacket stop the bobbing and show "top_Gained". It
                // also blocks further clicks, because OnOpen accepts only Gain.
                m_packet.Status = PacketStatus.Gained;
                InitPacket(m_packet);
                OnShowEnd(args.awards);

                Singleton<LuckyPaketMgr>.Instance().HasPacket = false;
            } else if (args.code == -1) {
            
				Singleton<UIPopsMgr>.Instance().ShowVipLimitPop();
				
			}else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("Tip_Get_Some_Strange");

                m_nothing.gameObject.SetActive(true);
                m_nothing.Emit(1);
            }
        });
    }


    /// <summary>
    /// 显示结束
    /// </summary>
    private void OnShowEnd(List<Item> awards = null)
    {
        if (awards != null)
        {
            // Logs the count of the first award only; it reads awards[0], so a non-null list must
            // hold at least one item.
            MonoSingleton<TalkingDataCommonApi>.Instance().PlayerLuckyPacketEvents(m_packet.Id.ToString(),awards[0].Num);
      	}
        
		Singleton<UIPopsMgr>.Instance().CreateAwardPop(awards);//弹出获得奖励

        // Tells listeners to toggle the packet view off once the award pop is shown.
        Utils.Notify(UIGameMsgType.UINotify_LuckyPacketView_Toggle, false);
    }
}
