/*
 * Tracks the nuclear gun level and sends the server requests for the nuclear-war mode: taking a
 * seat in a random zone, converting between bullets and energy, upgrading the gun, and reading or
 * changing the limit-energy tier. Each request reports failure by showing the server message in a
 * popup. GunLevel drives the capacity lookups in the gun templates and raises a notice whenever it
 * rises. OpenLimitEnergy only decides whether a failed limit-energy read shows its popup, and it
 * is turned back on at logout.
 */
using System;
using UnityEngine;
using SimpleJson;
using FrameWork;

public class NuclearWarMgr : Singleton<NuclearWarMgr>
{
    public NuclearWarMgr()
    {
        OpenLimitEnergy = true;
        // The logout hook turns the popup back on for the next session, whatever a caller set it
        // to.
        Singleton<GameMgr>.Instance().AddIntoLogoutDelegate(
            () =>
            {
                OpenLimitEnergy = true;
            }
            );
    }
    private int m_gunLevel = 0;
    public int GunLevel
    {
        get { return m_gunLevel; }
        set
        {
            // Assigning the same level does nothing; a lower level is stored without notice, and
            // only a rise raises the level-up notice.
            if (m_gunLevel == value)
                return;
            bool isLevelUp = m_gunLevel < value;
            m_gunLevel = value;
            if (isLevelUp)
                Utils.Notify(UIGameMsgType.UINotify_On_NuclearGunLevelUp, null);
        }
    }

    /// <summary>
    /// Levels are compared with the template count, so with 10 templates a level of 10 or more
    /// counts as maximum.
    /// </summary>
    public bool IsMaxLevel { get { return GunLevel >= NuclearGunTemplateMgr.Dic.Count; } }

    public void RefreshGunInfo(JsonObject jo)
    {
        // A missing key gives -1, which counts as a drop and so raises no level-up notice.
        GunLevel = Utils.GetInt(jo, "6601", -1);
    }

    public enum ConvertType
    {
        BulletToEnergy = 1,  //子弹转能量 1
        EnergyToBullet = 2,  //能量转子弹 2
        
        UnDefined=3,    //未定义 3
    }

    /// <summary>
    /// 核弹可携带量的上限值
    /// </summary>
    /// <returns></returns>
    public int GetGunValueMax()
    {
        return NuclearGunTemplateMgr.Dic[GunLevel, 1].PowerMultiply;
    }
    /// <summary>
    /// 核弹的的下一级的，可携带量的上限值
    /// </summary>
    /// <returns></returns>
    public int GetGunValueNext()
    {

        // At maximum level the next value is the current one, so the lookup never goes past the
        // last template level.
        int nextLevel = IsMaxLevel ? GunLevel : GunLevel + 1;
        return NuclearGunTemplateMgr.Dic[nextLevel, 1].PowerMultiply;
    }
    /// <summary>
    /// 领取核弹并入座
    /// </summary>
    public void RequestSitdown()
    {
        MonoSingleton<Net>.Instance().Request(RequestPro.GetRandZone,
            new JsonObject(),
            (jo) =>
            {
                GetRandZone gzEntity = new GetRandZone(jo);
                // The seat request goes out only on result 0, with the zone id from the reply; any
                // other result shows the server message.
                if (gzEntity.result == 0)
                {
                    MonoSingleton<NetMgr>.Instance().RequestSitdown(1070, null, ushort.MaxValue, string.Empty, gzEntity.zoneId);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(gzEntity.message);
                }
            }
            );
    }

    /// <summary>
    /// 核弹能量装换功能
    /// </summary>
    /// <param name="cType">能量装换类型</param>
    /// <param name="action">回调函数</param>
    public void NuclearWarConvert(ConvertType cType, Action<bool> action)
    {
        JsonObject j = new JsonObject();
        j["type"] = (int)cType;
        // Each request converts a fixed amount of 1.
        j["amount"] = 1;
        MonoSingleton<Net>.Instance().Request(RequestPro.NuclearWarConvert,
            j,
            (js) =>
            {
                GetNuclearWarConvert gNWC = new GetNuclearWarConvert(js);
                if (gNWC.result == 0)
                {
                    // action is only called on success; on failure the caller gets the popup and
                    // no callback.
                    action(true);
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(gNWC.message);
                }
            }
            );
    }
    /// <summary>
    /// 核弹升级功能
    /// </summary>
    /// <param name="currLv"></param>
    /// <param name="nextLv"></param>
    /// <param name="costItem"></param>
    /// <param name="action"></param>
    public void NuclearWarUpdate(int currLv, int nextLv, JsonObject costItem, Action<bool> action)
    {
        JsonObject j = new JsonObject();
        j["currLv"] = currLv;
        j["nextLv"] = nextLv;
        j["costItem"] = costItem;
        MonoSingleton<Net>.Instance().Request(RequestPro.NuclearWarUpdate,
            j,
            (js) =>
            {
                GetNuclearWarUpdate gNWU = new GetNuclearWarUpdate(js);
                if (gNWU.result == 0)
                {
                   // Setting the level from the server reply raises the level-up notice when it is
                   // higher, before action runs.
                   Singleton<NuclearWarMgr>.Instance().GunLevel = gNWU.curNuclearGunLevel;
                    action(true);
                        
                }
                else
                {
                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(gNWU.message);
                }
            }
            );
    }

    public bool OpenLimitEnergy;
    /// <summary>
    /// 获取当前能量转化值
    /// </summary>
    /// <param name="action"></param>
    /// <param name="_type">0：为获取，1：为降档</param>
    public void GetLimitEnergyMes(Action<bool, LimitEnergyMessage> action, int _type = 0)
    {
        JsonObject j = new JsonObject();
        // The method field is sent only for the lower-tier request; a plain read sends an empty
        // object.
        if (_type == 1)
        {
            j["method"] = _type;
        }
        MonoSingleton<Net>.Instance().Request(RequestPro.LimitEnergy,
            j,
            (js) =>
            {
                // The same request returns two kinds of reply, so _type decides which parser is
                // used.
                if (_type == 1)
                {
                    GetLimitEnergyResult galEntity = new GetLimitEnergyResult(js);
                    if (galEntity.result == 0)
                    {
                        action(true, null);
                    }
                    else
                    {
                        Singleton<UIPopsMgr>.Instance().CreateNormalPop(galEntity.message);
                    }
                }
                else
                {


                    GetLimitEnergyMessage gleEntity = new GetLimitEnergyMessage(js);
                    if (gleEntity.result != 0)
                    {
                        // A failed read shows its popup only while OpenLimitEnergy is true, but
                        // action(false, null) is called either way.
                        if (OpenLimitEnergy)
                        {
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop(gleEntity.message);
                        }
                        action(false, null);
                    }
                    else
                    {
                        action(true, gleEntity.limitEnergyMessage);
                    }
                }
            }
            );
    }

    /// <summary>
    /// 能量上下档的转换功能
    /// </summary>
    /// <param name="type">1:降档，2：升档</param>
    /// <param name="action"></param>
    public void LimitEnergyConvert(Action<bool, Item, Item, Item> action, int _type)
    {
        JsonObject j = new JsonObject();
        j["method"] = _type;
        MonoSingleton<Net>.Instance().Request(RequestPro.LimitEnergy,
                   j,
                   (js) =>
                   {
                       GetLimitEnergyResult galEntity = new GetLimitEnergyResult(js);
                       if (galEntity.result == 0)
                       {
                           // On success the callback gets the award, raw and outline items from
                           // the reply; on failure only the popup is shown.
                           action(true, galEntity.award, galEntity.rawItem, galEntity.outLineItem);
                       }
                       else
                       {
                           Singleton<UIPopsMgr>.Instance().CreateNormalPop(galEntity.message);
                       }
                   }
                   );
    }
}
