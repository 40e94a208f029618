/*
 * Keeps the client's lucky packets in the inherited data store keyed by packet id, filled from the
 * list request or a server push. ParsePacketsInfo is the shared path: it stores the next open and
 * close times, adds or overwrites packets with their status, and sets HasPacket when a parsed
 * packet has status Gain, which notifies the view. OnOpenPacket asks the server to open one packet
 * and marks it Gained on success.
 */
using FrameWork;
using System;
using SimpleJson;
using UnityEngine;


public class LuckyPaketMgr:GameData<LuckyPaketMgr,uint,LuckyPacket>
{
    bool m_haspacket;
    long m_nextOpenTime;
    long m_nextCloseTime;

    public LuckyPaketMgr()
    {
    }

    public bool HasPacket
    {
        get { return m_haspacket; }
        set {
            m_haspacket = value;
            // Every assignment notifies, even when the value is unchanged.
            Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_RefLuckyPacketRound, m_haspacket);
        }
    }

    public long NextOpenTime
    {
        get { return m_nextOpenTime; }
        set { m_nextOpenTime = value; }
    }

    public long NetCloseTime
    {
        get { return m_nextCloseTime; }
        set { m_nextCloseTime = value; }
    }

    public bool ButtonToggle
    {
        // True whenever the lucky packet template table has any entry.
        get { return TemplateMgr<LuckyPacketTemplateMgr, LuckyPacketTemplate>.Dic.Count > 0; }
    }

    public void RequirPacketsList(UIRequestDeleg deleg = null)
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.RequirLuckyPackets, new JsonObject(), (JsonObject ret) =>
        {
            ParsePacketsInfo(ret);
            if (deleg != null)
            {
                deleg(data);    
            }
        }, true);
    }

    private void ParsePacketsInfo(JsonObject obj)
    {
        RequirLuckyPackets req_event = new RequirLuckyPackets(obj);

        // A missing packet list is accepted only with a nextOpenTime of -1; otherwise it is logged
        // and all state stays as it was.
        if (req_event.packets == null && req_event.nextOpenTime != -1)
        {
            Debuger.Log(string.Format("the packets data {0} is illegal!!!", obj));
            return;
        }

        m_nextOpenTime = req_event.nextOpenTime;
        m_nextCloseTime = req_event.nextCloseTime;
        if (req_event.packets != null)
        {
            bool ishas = false;
            // Each key is the packet id and each value its status number; entries that fail to
            // parse are skipped by the empty catch. Packets absent from the message stay in data,
            // since nothing is cleared.
            foreach(var i in req_event.packets)
            {
                try
                {
                    LuckyPacket pp = new LuckyPacket(uint.Parse(i.Key.ToString()), Int32.Parse(i.Key.ToString()));
                    pp.Status = (PacketStatus)Int32.Parse(i.Value.ToString());
                    data[pp.Id] = pp;
                    if (pp.Status == PacketStatus.Gain)
                    {
                        ishas = true;
                    }
                }catch{}
            }
            HasPacket = ishas;
        }
    }

    public void OnOpenPacket(uint id,Action<openLuckyAward> deleg = null)
    {
        JsonObject obj = new JsonObject();
        obj["luckyID"] = id;
        MonoSingleton<Net>.Instance().Request(RequestPro.openLuckyAward, obj, (res) =>
        {
            Debuger.Log(data);
            // With no packets held locally the response is logged and dropped, and deleg is not
            // called.
            if (data.Count <= 0)
            {
                Debuger.LogError(string.Format("open packet request response data : {0} is illegal !!", data));
                return;
            }

            openLuckyAward pkt = new openLuckyAward(res);
            if (pkt.result)
            {
                data[id].Status = PacketStatus.Gained;
            }
            if (deleg != null)
            {
                deleg(pkt);
            }
        });
    }

    public void OnRefLuckyPacket(JsonObject msg)
    {
        // Empty pushes are ignored; otherwise the list is reparsed and the view told to refresh.
        if (msg.Count <= 0)
        {
            return;
        }
        ParsePacketsInfo(msg);
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotify_RefLuckyPacket, null);
    }
}
