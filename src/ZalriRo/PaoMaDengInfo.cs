/*
 * Holds the shared broadcast state read by the PaoMaDeng banner: the VIP-sorted message list, a
 * single pending world-chat line, the looping hall messages and a maintenance countdown.
 * MaintainTimer runs a clock and, at set remaining times, posts UINotify_PaoMaDengMsg
 * notifications. Their maintainTime field carries the seconds to announce. On logout, the
 * constructor's delegate empties these sources.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SimpleJson;
using FrameWork;

public class PaoMaDengInfo : Singleton<PaoMaDengInfo>
{
    public class MaintainTimer
    {
        public Queue<long> maintainList = new Queue<long>();
        private void OnMaintainLastTime(Clock c)
        {
            if (c.Key == EN_CLOCK_TYPE.MaintainTime)
            {
                // At 1799, 899 and 599 seconds left, it sends the rounded values 1800, 900 and
                // 600, each three times.
                if (c.leftSecond == 1799 || c.leftSecond == 899 || c.leftSecond == 599)
                {
                    JsonObject jo2 = new JsonObject();
                    jo2.Add("maintainTime", c.leftSecond + 1);
                    for (int i = 0; i < 3; i++)
                    {
                        Utils.Notify(UIGameMsgType.UINotify_PaoMaDengMsg, jo2);
                    }
                }
                else if (c.leftSecond <= 300 && c.leftSecond % 9 == 0)
                {
                    // In the last 300 seconds, a notice goes out whenever the remaining seconds
                    // divide by 9, announcing the time rounded up to a full minute; e.g. 243 s
                    // left gives 243/60 = 4, so 300 is sent.
                    JsonObject jo2 = new JsonObject();
                    switch (c.leftSecond / 60)
                    {
                        case 4:
                            jo2.Add("maintainTime", 300);
                            break;
                        case 3:
                            jo2.Add("maintainTime", 240);
                            break;
                        case 2:
                            jo2.Add("maintainTime", 180);
                            break;
                        case 1:
                            jo2.Add("maintainTime", 120);
                            break;
                        case 0:
                            jo2.Add("maintainTime", 60);
                            break;
                    }

                    Utils.Notify(UIGameMsgType.UINotify_PaoMaDengMsg, jo2);
                }
                else if (c.leftSecond == 0)
                {
                    Stop(c);
                }
            }
        }

        private void Stop(Clock c)
        {
            Clock.StopClock(EN_CLOCK_TYPE.MaintainTime);
        }

        public void Init(long m_time)
        {
            // Input is in milliseconds; e.g. 1,800,000 becomes 1800 seconds, with any fraction
            // dropped by the int cast.
            int time = (int)(m_time * 0.001);
            Clock.CreateClock(EN_CLOCK_TYPE.MaintainTime, time, OnMaintainLastTime, Stop);
        }

        public void Clear()
        {
            maintainList.Clear();
        }
    }
    public List<PaoMaoDengMessage> messageGame = new List<PaoMaoDengMessage>();
    public MaintainTimer mainTainTimer = new MaintainTimer();
    public LoopMessage loopMessage = new LoopMessage();
    public string worldChat = string.Empty;
    public PaoMaDengInfo()
    {
        // Registered once for the singleton instance; each logout empties the message list, the
        // maintenance queue, the loop list and the pending world-chat line.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
        {
            loopMessage.Clear();
            worldChat = string.Empty;
            messageGame.Clear();
            mainTainTimer.Clear();
        });
    }
    public class LoopMessage
    {
        int mCurIndex = 0;
        public List<string> m_message;
        public void SetLoopMessage(JsonObject js)
        {
            mCurIndex = 0;
            m_message = new List<string>();
            if (js == null)
                return;

            // Each value is read as an object and its content string is added, in the JSON
            // object's iteration order.
            js.ForEach((k, v) =>
            {
                m_message.Add(Utils.GetString(v as JsonObject, "content"));
            });
        }

        public int curIndex
        {
            // Post-increment followed by modulo rotates through the list; e.g. with 3 messages,
            // successive reads give 0, 1, 2, 0. The list must not be empty, which StartPaoMaDeng
            // checks through isShow first.
            get { return mCurIndex++ % m_message.Count; }
        }

        public bool isShow
        {
            get { return m_message.Count > 0; }
        }

        public void Clear()
        {
            m_message.Clear();
        }
    }
}
