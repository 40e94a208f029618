/*
 * Keeps the player's achievements keyed by id, each with isTipped and isEquipped flags, plus a
 * queue of ids not yet shown to the player. Refresh rebuilds everything from a server JSON object
 * whose keys are achievement ids. addAchieve, modAchieve, changeAchieve, newAchieveTipped and
 * delAchieve apply single changes. Updates replace entries instead of editing them: a new
 * Achievement is built, the old key is deleted and the new one is added. checkNewAchieve takes one
 * queued id per call and asks the UI to play its animation.
 */
using FrameWork;
using SimpleJson;
using System.Collections;
using System.Collections.Generic;

public class AchieveMgr : GameData<AchieveMgr, int, Achievement>
{
    private Queue m_newAchieveIds = new Queue();

    public override void Refresh(JsonObject msg)
    {
        Debuger.Log("getAchievementList:<color=darkblue>" + msg.ToString() + "</color>");
        // Both collections are cleared, so after a refresh the queue holds exactly the untipped
        // ids from this message.
        data.Clear();
        m_newAchieveIds.Clear();
        foreach (var key in msg.Keys)
        {
            JsonObject Achievementjson = Utils.GetJson(msg, key);
            Achievement AchievementDt = new Achievement();
            AchievementDt.id = Utils.TryParseInt(key);
            AchievementDt.isTipped = Utils.GetBool(Achievementjson, "isTipped", false);
            AchievementDt.isEquipped = Utils.GetBool(Achievementjson, "isEquipped", false);
            Add(AchievementDt.id, AchievementDt);
            if (AchievementDt.isTipped==false)
            {
                m_newAchieveIds.Enqueue(AchievementDt.id);
            }                    
        }
    }

    public Queue NewAchieveIds 
    {
        get { return m_newAchieveIds; }
    }

    public int newAchieveNum()
    {
        return m_newAchieveIds.Count;
    }

    public void checkNewAchieve()
    {
        // Handles at most one id per call, and does nothing when the queue is empty.
        if (m_newAchieveIds.Count > 0) 
        {
            playAnimation((int)m_newAchieveIds.Dequeue());
        }
    }
    /// <summary>
    /// 检查下组成就是否符合],符合的话返回true
    /// </summary>
    public bool CheckTempleteGroup(AchieveTemplate at)
    {
        if (at.group == null || at.group.Count <= 0)
        {
            return true;
        }
        // A template id of zero or below found in the group is treated as "none owned". Example:
        // group [101,102,103] with 101 and 102 owned gives lastId 102, so only template 102
        // passes. With none owned, only 101 passes.
        int lastId=-1;
        Utils.ForEach(at.group.Count,i =>{
             if (Check(at.group[i]))
             {
                lastId = at.group[i];
             }
        });
        if (lastId > 0)
        {
            return at.TemplateId == lastId;
        }
        else
        {
            return at.group[0] == at.TemplateId;
        }
    }

    public void playAnimation(int achieveId)
    {
        Utils.Notify(UIGameMsgType.UINotify_PlayNewAchieve, achieveId);
    }

    public void changeAchieve(int newTemplateId)
    {
        // Only the first equipped entry is replaced, and the loop is left right after Delete and
        // Add have changed data.
        foreach (int id in data.Keys)
        {
            if (data[id].isEquipped)
            {
                Achievement oldAchieve = data[id];
                Achievement newAchieve = new Achievement();
                newAchieve.id = oldAchieve.id;
                newAchieve.isTipped = oldAchieve.isTipped;
                oldAchieve.isEquipped = false;
                this.Delete(oldAchieve.id);
                this.Add(newAchieve.id, newAchieve);
                break;
            }
        }

        Achievement achieve = new Achievement();
        // Assumes newTemplateId is already present in data; unlike modAchieve, there is no Check
        // guard here.
        Achievement temp = data[newTemplateId];
        achieve.id = newTemplateId;
        achieve.isTipped = temp.isTipped;
        achieve.isEquipped = true;
        // The replacement keeps the old isTipped and marks the new achievement as equipped.
        this.Delete(newTemplateId);
        this.Add(achieve.id, achieve);
    }

    public void newAchieveTipped(int achieveId)
    {
        if (this.Check(achieveId))
        {
            Achievement oldAchive =data[achieveId];
            Achievement newAchive = new Achievement();
            newAchive.id = oldAchive.id;
            newAchive.isTipped = true;
            newAchive.isEquipped = oldAchive.isEquipped;
            this.Delete(oldAchive.id);
            this.Add(newAchive.id,newAchive);
        }
    }

    public void addAchieve(int achieveId)
    {
        Achievement achieve = new Achievement();
        achieve.id = achieveId;
        achieve.isTipped = false;
        achieve.isEquipped = false;
        this.Add(achieve.id,achieve);
        // A newly added achievement is both queued for its animation and announced through a tip
        // notification.
        m_newAchieveIds.Enqueue(achieveId);
        Utils.Notify(UIGameMsgType.UINotify_TipNewAchieve, achieveId);
    }

    public void modAchieve(int achieveId)
    {
        if (this.Check(achieveId))
        {
            Achievement oldAchieve=data[achieveId];
            Achievement newAchieve = new Achievement();
            newAchieve.id = oldAchieve.id;
            newAchieve.isTipped = oldAchieve.isTipped;
            newAchieve.isEquipped = true;
            this.Delete(oldAchieve.id);
            this.Add(newAchieve.id,newAchieve);
            Utils.Notify(UIGameMsgType.UINotify_SingleAchieveDataChanged,achieveId);
        }
    }

    public void delAchieve(int achieveId)
    {
        this.Delete(achieveId);
        Utils.Notify(UIGameMsgType.UINotify_SingleAchieveDataChanged,achieveId);
    }

}
