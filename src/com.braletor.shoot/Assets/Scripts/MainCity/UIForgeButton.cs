/*
 * Forge button whose 'new' mark and tip show whether the player's current equipment can be
 * levelled up, can have its skill levelled up, or has awards to claim. The state is recomputed on
 * enable and on info, gun-type, skill-up and level-up messages. A click only broadcasts the
 * open-forge message.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using FrameWork;

public class UIForgeButton : MonoBehaviour
{
    Transform mNews;
    Transform mTips;
    UILabel mDes;

    void Awake()
    {
        mNews = transform.FindChild("new");
        mTips = transform.FindChild("Tip");
        mDes = mTips.FindChild("Label").GetComponent<UILabel>();
        Utils.Register(UIGameMsgType.UINotify_Change_Info, this, OnChangeInfo);
        Utils.Register(UIGameMsgType.UINotify_Change_GunType, this, OnChangeInfo);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Award_SkillUp,this, OnChangeInfo);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Award_LevelUp, this, OnChangeInfo);
        Utils.OnClick(base.transform, OnOpenForgeView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    void OnEnable()
    {
        OnChangeInfo(null);
    }

    void OnOpenForgeView(GameObject obj)
    {
        Singleton<GameMgr>.Instance().Notify(UIGameMsgType.UINotigy_Open_Forge_View,null);
    }

    void OnChangeInfo(object obj)
    {
        // Both markers start visible and are hidden only in the nothing-to-do case below, so every
        // other branch leaves them shown.
        Utils.SetActive(mNews,true);
        Utils.SetActive(mTips, true);

        EquipmentStates state = Singleton<Equipments>.Instance().EuipmentCanLevelUpOrForge(Singleton<GameMgr>.Instance().Self.Equipment);
        //没有钱锻造或者升级，也不能获得奖励
        if (state == EquipmentStates.NOT_LEVELUPANDFORGE && !Singleton<Equipments>.Instance().CanGetAwards(Singleton<GameMgr>.Instance().Self.Equipment))
        {
            // Reached only when no upgrade is possible and no award can be claimed.
            Utils.SetActive(mNews, false);
            Utils.SetActive(mTips, false);
        }
        else if( state == EquipmentStates.BOTH_CAN || state == EquipmentStates.CAN_EQUIPMENTLEVELUP)
        {
            // Equipment level-up text takes precedence over the skill text when both are possible.
            mDes.text = Localization.Get("SKILLDESC_12");
        }
        else if (state == EquipmentStates.CAN_SKILLLEVELUP)
        {
            mDes.text = Localization.Get("SKILLDESC_13");
        }
        else if (Singleton<Equipments>.Instance().CanGetAwards(Singleton<GameMgr>.Instance().Self.Equipment))
        {
            // Covers NOT_LEVELUPANDFORGE with a claimable award, as well as any other unmatched
            // state that has one.
            mDes.text = Localization.Get("SKILLDESC_19");
        }
    }
}
