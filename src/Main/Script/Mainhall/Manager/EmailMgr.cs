/*
 * Holds the player's mails keyed by mail id, rebuilds them from each server reply, and clears them
 * on logout. RequestEmailData asks for the mails and passes the reply to Refresh, which turns each
 * entry into an EmailMessage and tells the mail view to redraw. RequestGiftOnSure sends claim or
 * delete requests for one mail or for all of them. ResponseGiftOnSure applies a successful answer
 * by removing the affected entries and refreshing the view. The bulk helpers select mails by
 * haveGoods: 1 for claim-all and 0 for delete-all.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 邮箱管理器
/// </summary>

public class EmailMgr : GameData<EmailMgr, int, EmailMessage>
{

    #region 属性变量 Property Variables
    /// <summary>
    /// Set true after a single mail's goods are claimed; read and written through HasVoucher.
    /// </summary>
    bool mHasVoucher;
    #endregion 属性变量

    #region 构造和析构
    public EmailMgr()
    {
        // Clears the mail list on logout so it does not carry over to the next login.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(() =>
            {
                DeleteAll();
            });
    }
    #endregion 构造和析构

    #region GameData Api
    /// <summary>
    /// Also true when data is null.
    /// </summary>
    public bool IsEmpty { get { return data == null || data.Count == 0; } }
    public bool HasVoucher { get { return mHasVoucher; } set { mHasVoucher = value; } }
    public void RequestEmailData()
    {
        // Because the list is cleared before the request, it stays empty until the reply arrives.
        DeleteAll();
        NGUIDebug.Log("Get Email From Server");
        MonoSingleton<Net>.Instance().Request(RequestPro.addPush, null, Refresh, true, true, string.Empty, null, 60f);

    }
    /// <summary>
    /// 邮件列表（mails 以邮件id为键，sendTime 为发送时间毫秒）
    /// </summary>
    public override void Refresh(JsonObject js)
    {
        // Refresh starts from an empty list, so mails missing from the reply disappear.
        DeleteAll();
        JsonObject mails = Utils.GetJson(js, "mails");
        foreach (var key in mails.Keys)
        {
            JsonObject mail = Utils.GetJson(mails, key);
            EmailMessage em = new EmailMessage();
            em.mailId = Utils.TryParseInt(key);
            em.haveGoods = Utils.GetInt(mail, "haveGoods", 0);
            em.typeId = Utils.GetInt(mail, "typeId");
            em.args = SwitchReamainTime(Utils.GetString(mail, "sendTime", "0"));
            em.rank = Utils.GetInt(mail, "rank", 0);
            em.roomName = Utils.GetString(mail, "roomName");
            em.nickName = Utils.GetString(mail, "nickName");
            em.propName = Utils.GetString(mail, "propName");
            em.propNums = Utils.GetString(mail, "propNums");
            em.desc = Utils.GetString(mail, "desc");
            em.effectiveDays = Utils.GetInt(mail, "effectiveDays", 0);
            em.achievementName = Utils.GetString(mail, "achievementName");
            em.score = Utils.GetULong(mail, "score");
            em.code = Utils.GetString(mail, "code");
            em.totalFishScore = Utils.GetULong(mail, "totalFishScore");
            em.rate = Utils.GetString(mail, "rate");
            em.goodsObj = Utils.GetJson(mail, "goods");
            Add(em.mailId, em);
        }
        Utils.Notify(UIGameMsgType.UINotify_Refresh_EmailView, null);
    }
    /// <summary>
    /// Treats the string as milliseconds since 1970-01-01 and shifts it by 8 hours. It returns the
    /// date, the shifted value in whole seconds, and the date with a 12-hour clock time. For "0"
    /// the shifted value is 28,800,000 ms, giving "1970/01/01", "28800" and "1970/01/01 08:00".
    /// </summary>
    string[] SwitchReamainTime(string tsStr)
    {
        string[] tsArray = new string[3];//返回有效时间，剩余天数，发送日。

        double dd = Convert.ToDouble(tsStr) + (double)(8 * 3600 * 1000);
        DateTime dt = new DateTime(1970, 1, 1);
        // Multiplying milliseconds by 10,000 gives DateTime ticks, which are 100-nanosecond units.
        dt = new DateTime(dt.Ticks + Convert.ToInt64(dd) * 10000);//Utc时间 加上东八时区
        string time = dt.ToString("yyyy/MM/dd");//日期
        // hh is a 12-hour field with no AM/PM marker, so 20:00 prints as 08:00.
        string sendT = dt.ToString("yyyy/MM/dd hh:mm");
        int ss = Convert.ToInt32(dd / 1000);
        tsArray[0] = time;//有效时间
        tsArray[1] = ss.ToString();//剩余天数
        tsArray[2] = sendT;//发送日

        return tsArray;
    }
    /// <summary>
    /// 领取邮件奖励
    /// </summary>
    /// <param name="status">0领取 1删除 2领取全部 3 删除全部</param>
    public void RequestGiftOnSure(int status, int mailId = 0)
    {
        // For bulk statuses 2 and 3, the matching helper runs first. It already deletes the
        // matching mails locally and returns their count; a count of 0 stops here with a popup.
        switch (status)
        {
            case 0:
            case 1:
                break;
            case 2:
                if (OneKeyGetEmailMethod() == 0)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
                    return;
                }
                break;

            case 3:
                if (OneKeyDeleteEmailMethod() == 0)
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
                    return;
                }
                break;
        }

        JsonObject req = new JsonObject();
        req["type"] = status;
        // Single-mail actions send the mail id; bulk actions send -1.
        if (status == 0 || status == 1)
            req["id"] = mailId;
        else
            req["id"] = -1;
        Debuger.Log(req);
        MonoSingleton<Net>.Instance().Request(RequestPro.quitPush, req, (emailMsg) => ResponseGiftOnSure(emailMsg, status, mailId), true, true, string.Empty, null, 60f);

    }
    void ResponseGiftOnSure(JsonObject emailMsg, int status, int mailId)
    {

        // A missing result reads as -1 and counts as failure, so nothing changes locally.
        int retCode = Utils.GetInt(emailMsg, "result", -1);
        if (retCode == 0)
        {
            if (status == 0)
            {
                Debuger.Log("Get Mail Award Success！");

                // The award popup reads the mail's goods before Delete removes the entry.
                Singleton<UIPopsMgr>.Instance().CreateAwardPop(Singleton<EmailMgr>.Instance().Data[mailId].goodsObj);

                mHasVoucher = true;
                Delete(mailId);
            }
            else if (status == 1)
            {
                Debuger.Log("Delet Mail Success！");
                Delete(mailId);
            }
            else if (status == 2)
            {
                Debuger.Log("Get Mail Award Success！");
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_GET_MAIL_VIC");
                // On success the bulk helper runs again and removes any matching mails still in
                // the list; if the list is already empty it shows its own popup.
                OneKeyGetEmailMethod();
                //显示 领取附件成功
            }
            else if (status == 3)
            {
                Debuger.Log("Delect Mail Success！");
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_DEL_MAIL_VIC");
                OneKeyDeleteEmailMethod();
            }
            Utils.Notify(UIGameMsgType.UINotify_Refresh_EmailView, null);
        }
        else
        {
            Debuger.Log("Get Mail Award Fail！！！");
        }
    }


    /// <summary>
    /// 　一键删除已经领取邮箱【修改为返回邮箱个数】
    /// </summary>
    int OneKeyDeleteEmailMethod()
    {
        int icount = 0;
        if (Singleton<EmailMgr>.Instance().IsEmpty)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
            return icount;
        }
        List<int> mailIdList = new List<int>();
        foreach (var kv in Singleton<EmailMgr>.Instance().Data)
        {
            var dat = kv.Value;
            // Only mails whose haveGoods is 0 are taken.
            if (dat.haveGoods == 0)
            {
                icount++;
                mailIdList.Add(dat.mailId);
            }
        }
        // Ids are collected first and deleted after the loop, so the collection does not change
        // while it is being enumerated.
        mailIdList.ForEach(i => { Delete(i); });
        return icount;//遍历数组，领取已领取完所有附件的邮箱，通过邮箱id主键Del删除
    }


    int OneKeyGetEmailMethod()
    {
        int icount = 0;
        if (Singleton<EmailMgr>.Instance().IsEmpty)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_NO_MAIL_TO_DEL");
            return icount;
        }
        List<int> mailIdList = new List<int>();
        foreach (var kv in Singleton<EmailMgr>.Instance().Data)
        {
            var dat = kv.Value;

            // Only mails whose haveGoods is exactly 1 are taken; any other value is left in place.
            if (dat.haveGoods == 1)
            {
                icount++;
                mailIdList.Add(dat.mailId);
            }
        }
        mailIdList.ForEach(i => { Delete(i); });
        return icount;//遍历数组，删除有附件【1】的邮箱，返回个数
    }

    /// <summary>
    /// Returns the mail id of the first entry the enumeration yields, or -1 when the list is empty.
    /// </summary>
    public int GetNewId
    {
        get
        {
            if (IsEmpty)
                return -1;
            foreach (var kv in Singleton<EmailMgr>.Instance().Data)
            {
                var dat = kv.Value;
                return dat.mailId;
            }
            return -1;
        }


    }

    #endregion
}
