/*
 * Turns notification templates into schedules. It returns the fire times and, through the ref
 * argument, their messages, as parallel lists with matching indexes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using FrameWork;

public class NotificationMgr : Singleton<NotificationMgr>
{
    public List<DateTime> CaculateOnceTime(ref List<string> msg)
    {
        List<DateTime> timeList = new List<DateTime>();
        msg = new List<string>();
        foreach (NotificationTemplate template in TemplateMgr<NotificationTemplateMgr, NotificationTemplate>.Dic.GetTotalDic)
        {
            if (template.IsLoop == false)
            {
                // One-shot entries are offsets from now; e.g. Hour 2 and Minute 30 fire two and a
                // half hours later.
                timeList.Add(DateTime.Now.AddHours(template.Hour).AddMinutes(template.Minute));
                msg.Add(template.Msg);
            }
        }
        return timeList;
    }

    public List<DateTime> CaculateLoopTime(ref List<string> msg)
    {
        int year = DateTime.Now.Year, month = DateTime.Now.Month, day = DateTime.Now.Day;
        List<DateTime> timeList = new List<DateTime>();
        msg = new List<string>();
        foreach (NotificationTemplate template in TemplateMgr<NotificationTemplateMgr, NotificationTemplate>.Dic.GetTotalDic)
        {
            if (template.IsLoop == true)
            {
                // Loop entries are fixed clock times on today's date, built from the template's
                // Hour and Minute with zero seconds, so the time may already be past.
                timeList.Add(new DateTime(year, month, day, template.Hour, template.Minute, 0));
                msg.Add(template.Msg);
            }
        }
        return timeList;
    }
}
