/*
 * Drives a slide-out equipment bar that shows whether the player's current weapon can level up or
 * raise its skill, and runs the upgrade when the bar is clicked. Awake fills the tagged fields,
 * subscribes to diamond, item, gun and equipment notifications and wires the two click targets.
 * OpenSwitch decides which panel to show and records that choice in ClickType, and OnClickBar
 * later acts on ClickType. ForceOpen, OpenBar and CloseBar move the bar between its two tween
 * positions, and the ICloseBar coroutine pulls it back after 7 seconds. RefreshUI and the two
 * change handlers keep the diamond progress and the item tick marks up to date.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FrameWork;

public class UIEquipmentBar : MonoBehaviour
{
    /// <summary>
    /// The fields tagged with NguiBufField are never assigned in this class except through
    /// NguiBuf.DeSerilize in Awake, so each one is only usable after Awake has run.
    /// </summary>
    [NguiBufField(new int[] { 0 })]
    Transform mButton;
    [NguiBufField(new int[] { 1 })]
    TweenPosition mTp1;
    [NguiBufField(new int[] { 2 })]
    TweenPosition mTp;
    [NguiBufField(new int[] { 3 })]
    Transform mCanClick;
    [NguiBufField(new int[] { 4 })]
    Transform mDiamondShow;
    [NguiBufField(new int[] { 5 })]
    Transform mItemShow;
    [NguiBufField(new int[] { 6 })]
    UISlider mDiamondSlider;
    [NguiBufField(new int[] { 7 })]
    UILabel mDiamondlabel;
    [NguiBufField(new int[] { 8 })]
    UILabel mItemNewLevellabel;
    [NguiBufField(new int[] { 9 })]
    Transform mItemPar;
    [NguiBufField(new int[] { 10 })]
    Transform mCanLevelUpShow;
    [NguiBufField(new int[] { 11 })]
    UILabel mCanLevelUpNewLevelLabel;
    [NguiBufField(new int[] { 12 })]
    UILabel mCanLevelUpAwardLabel;
    [NguiBufField(new int[] { 13 })]
    Transform mCanSkillLevelUpTf;
    [NguiBufField(new int[] { 14 })]
    Transform mCanEquipmentLevelUpTf;
    Player self;
    /// <summary>
    /// Set only by OpenSwitch. It records which upgrade the bar is currently offering, so that
    /// OnClickBar knows what a click should start.
    /// </summary>
    EquipmentStates ClickType = EquipmentStates.NOT_LEVELUPANDFORGE;
    /// <summary>
    /// These item ids are used three ways: as child names under mItemPar (the path is
    /// "&lt;id&gt;/ok"), as keys in the next skill's upgrade table, and as bag item ids. A new item
    /// notification is ignored unless its id appears here.
    /// </summary>
    int[] itemList = new int[] { 4201, 4202, 4203, 4204, 4205 };

    void Awake()
    {
        // DeSerilize has to run before the click wiring below, because that wiring reads mButton
        // and mTp.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.Register(UIGameMsgType.UINotify_Change_Diamond, this, OnDiamondChange);
        Utils.Register(UIGameMsgType.UINotify_New_Item, this, OnItemChange);
        Utils.Register(UIGameMsgType.UINotify_Change_GunType, this, RefreshUI);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Level_Change, this, RefreshUI);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Skill_Change, this, RefreshUI);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Skill_LevelUp, this, RefreshUI);
        self = Singleton<GameMgr>.Instance().Self;
        Utils.OnClick(mButton, OnClickButton, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClickNoScale(mTp.transform, OnClickBar, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

    }

    /// <summary>
    /// The check is exact equality with the tween's end point, so the bar counts as open only after
    /// the forward tween has fully finished. While the bar is still sliding, it reads as closed.
    /// </summary>
    bool IsBarOpen { get { return mTp.transform.localPosition == mTp.to; } }
    /// <summary>
    /// The live state is checked again here, so a ClickType left over from an earlier OpenSwitch
    /// cannot start an upgrade that is no longer possible. If neither upgrade branch applies, the
    /// click falls through and opens the forge view.
    /// </summary>
    void OnClickBar(GameObject go)
    {
        EquipmentStates type = Singleton<Equipments>.Instance().EuipmentCanLevelUpOrForge(self.Equipment);
        if (ClickType == EquipmentStates.CAN_SKILLLEVELUP)
        {
            if (type == EquipmentStates.BOTH_CAN || type == EquipmentStates.CAN_SKILLLEVELUP)
            {
                // The award is claimed and the bar is re-opened on the skill panel (index 2) only
                // inside the completion callback, which means after the level-up call reports
                // back.
                Singleton<Equipments>.Instance().EquipmentsSkillLevelUp(self.Equipment.GunTemplate.ID, self.Equipment.SKill.ID, delegate()
                    {
                        Singleton<Equipments>.Instance().EquipmentSkillGetAward(self.Equipment.GunTemplate.ID, self.Equipment.SKill.ID);
                        ForceOpen(2);
                    });
                return;
            }
        }
        if (ClickType == EquipmentStates.CAN_EQUIPMENTLEVELUP)
        {
            if (type == EquipmentStates.BOTH_CAN || type == EquipmentStates.CAN_EQUIPMENTLEVELUP)
            {
                Singleton<Equipments>.Instance().EquipmentsLevelUp(self.Equipment.GunTemplate.ID, delegate()
                    {
                        Singleton<Equipments>.Instance().EquipmentGunGetAward(self.Equipment.GunTemplate.ID);
                        ForceOpen(1);
                    });
                return;
            }
        }
        Utils.Notify(UIGameMsgType.UINotigy_Open_Forge_View);

    }

    /// <summary>
    /// The index limits which panel OpenSwitch may show: 0 allows any panel, 1 allows the
    /// equipment-level or diamond panel, and 2 allows the skill or item panel. The bar is only slid
    /// out when a panel was shown and the bar is not already fully open. In every other case the
    /// 7-second auto-close timer is restarted.
    /// </summary>
    void ForceOpen(int index = 0)
    {
        if (OpenSwitch(index) && !IsBarOpen)
        {
            OpenBar(false);
        }
        else
        {
            StopCoroutine("ICloseBar");
            StartCoroutine("ICloseBar");
        }
    }
    /// <summary>
    /// The pending auto-close is stopped because the bar is already reversing.
    /// </summary>
    void CloseBar()
    {
        mTp.PlayReverse();
        mTp1.PlayReverse();
        StopCoroutine("ICloseBar");
    }
    /// <summary>
    /// The bar opens only while something can still grow: there is a next equipment level, the
    /// skill is below its max level, or a next skill exists. Otherwise the forge view is opened,
    /// unless the caller passed false, as ForceOpen does.
    /// </summary>
    void OpenBar(bool openForge = true)
    {
        if (self.Equipment.NextLevelAttitude != null || self.Equipment.SKill.maxlevel > self.Equipment.SKill.level || self.Equipment.SKill.nextSkillId > 0)
        {
            StopCoroutine("ICloseBar");
            StartCoroutine("ICloseBar");
            mTp.PlayForward();
            mTp1.PlayForward();
        }
        else if (openForge)
        {
            Utils.Notify(UIGameMsgType.UINotigy_Open_Forge_View);
        }
    }
    /// <summary>
    /// Clicks do nothing in the Cptest version type. While a skill is being used the bar will not
    /// open, but it can still be closed.
    /// </summary>
    private void OnClickButton(GameObject go)
    {
        if (Define.VERSION_TYPE == VersionType.Cptest)
        {
            return;
        }

        if (!IsBarOpen)
        {
            if (Singleton<Equipments>.Instance().IsSkilling)
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_CANNOT_CLICK_WEAPON_SKILL");
                return;
            }
            OpenBar();
        }
        else
        {
            CloseBar();
        }
        // The panel choice is recomputed after every toggle, whether the bar was opened or closed.
        OpenSwitch();
    }

    /// <summary>
    /// Started by name so that StopCoroutine("ICloseBar") can cancel it. Restarting it pushes the
    /// close back to a full 7 seconds.
    /// </summary>
    IEnumerator ICloseBar()
    {
        yield return new WaitForSeconds(7);
        mTp.PlayReverse();
        mTp1.PlayReverse();
    }

    /// <summary>
    /// Checks the panels in a fixed priority: skill level-up, then equipment level-up, then the
    /// diamond progress panel, then the item panel. The first one allowed by the index is shown.
    /// For example, with BOTH_CAN and index 1, the skill branch is skipped and the equipment
    /// level-up panel is shown. With index 0, the skill panel wins.
    /// </summary>
    bool OpenSwitch(int index = 0)
    {
        EquipmentStates type = Singleton<Equipments>.Instance().EuipmentCanLevelUpOrForge(self.Equipment);
        if (type == EquipmentStates.BOTH_CAN || type == EquipmentStates.CAN_SKILLLEVELUP)
        {
            if (index == 0 || index == 2)
            {
                Utils.SetActive(mCanLevelUpShow, false);
                Utils.SetActive(mItemShow, true);
                Utils.SetActive(mDiamondShow, false);
                Utils.SetActive(mCanSkillLevelUpTf, true);
                Utils.SetActive(mCanEquipmentLevelUpTf, false);
                Utils.SetActive(mCanClick, true);
                ClickType = EquipmentStates.CAN_SKILLLEVELUP;
                LanguageSet();
                return true;
            }
        }

        if (type == EquipmentStates.BOTH_CAN || type == EquipmentStates.CAN_EQUIPMENTLEVELUP)
        {
            if (index == 0 || index == 1)
            {
                Utils.SetActive(mCanLevelUpShow, true);
                Utils.SetActive(mItemShow, false);
                Utils.SetActive(mDiamondShow, false);
                Utils.SetActive(mCanClick, true);
                ClickType = EquipmentStates.CAN_EQUIPMENTLEVELUP;
                Utils.SetActive(mCanSkillLevelUpTf, false);
                Utils.SetActive(mCanEquipmentLevelUpTf, true);
                LanguageSet();
                return true;
            }
        }

        // From here on, neither upgrade is available now, so the clickable hint is turned off and
        // a later bar click opens the forge view.
        ClickType = EquipmentStates.NOT_LEVELUPANDFORGE;
        Utils.SetActive(mCanClick, false);
        if (self.Equipment.NextLevelAttitude != null)
        {
            if (index == 0 || index == 1)
            {
                Utils.SetActive(mCanLevelUpShow, false);
                Utils.SetActive(mItemShow, false);
                Utils.SetActive(mDiamondShow, true);
                Utils.SetActive(mCanSkillLevelUpTf, false);
                Utils.SetActive(mCanEquipmentLevelUpTf, false);
                return true;
            }
        }
        // The item panel is shown without a level-up hint once the equipment level is at least 5
        // and a next skill exists.
        if (self.Equipment.EquipmentLevel >= 5 && self.Equipment.SKill.nextSkillId > 0)
        {
            if (index == 0 || index == 2)
            {
                Utils.SetActive(mCanLevelUpShow, false);
                Utils.SetActive(mItemShow, true);
                Utils.SetActive(mDiamondShow, false);
                Utils.SetActive(mCanSkillLevelUpTf, false);
                Utils.SetActive(mCanEquipmentLevelUpTf, false);
                return true;
            }
        }

        // When no panel applies, both tweens are disabled and snapped back to their start
        // positions, so the bar is hidden without any animation.
        mTp.enabled = false;
        mTp1.enabled = false;
        mTp.transform.localPosition = mTp.from;
        mTp1.transform.localPosition = mTp1.from;
        Utils.SetActive(mCanLevelUpShow, false);
        Utils.SetActive(mItemShow, false);
        Utils.SetActive(mDiamondShow, false);
        return false;
    }

    /// <summary>
    /// The two level-up hint transforms stay visible only when the language file is "Language_zh".
    /// For any other language file, both are hidden.
    /// </summary>
    void LanguageSet()
    {
        if (Define.LAUGUAGEFILE != "Language_zh")
        {
            Utils.SetActive(mCanSkillLevelUpTf, false);
            Utils.SetActive(mCanEquipmentLevelUpTf, false);
        }
    }
    private void OnEnable()
    {
        RefreshUI();
    }

    /// <summary>
    /// Called with no argument by OnEnable, and as a notification handler otherwise. Updates sent
    /// while the bar is inactive are skipped; the next OnEnable catches up on them.
    /// </summary>
    private void RefreshUI(object obj = null)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        OnDiamondChange();
        OnItemChange();
        OpenSwitch();
    }
    /// <summary>
    /// A diamond change re-opens the bar on the equipment or diamond panel, and then refreshes the
    /// progress display.
    /// </summary>
    void OnDiamondChange(object o)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        ForceOpen(1);
        OnDiamondChange();
    }
    /// <summary>
    /// Only the first entry of the next level's upgrade table is used as the diamond cost. For
    /// example, 150 diamonds against a cost of 300 gives a slider value of 0.5 and the label
    /// "150/300".
    /// </summary>
    void OnDiamondChange()
    {
        if (self.Equipment.NextLevelAttitude == null)
        {
            mDiamondlabel.text = "TEXT_EQUIP_LEVEL_FULL";
            mDiamondSlider.value = 0;
            mDiamondSlider.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
        }
        else
        {
            // The upgrade table's keys and values are parsed to ints to build Item entries. Their
            // order follows the enumeration order of the upgrade table.
            List<Item> m_SpendItem = new List<Item>();
            Utils.ForEach(self.Equipment.NextLevelAttitude.upgrade, (k, v) =>
            {
                m_SpendItem.Add(new Item(Utils.TryParseInt(k), Utils.TryParseInt(v)));
            });
            float per = (float)self.Diamond / m_SpendItem[0].Num;
            mDiamondSlider.value = per;
            mDiamondSlider.transform.FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}/{1}",self.Diamond,m_SpendItem[0].Num);
            mCanLevelUpNewLevelLabel.text = string.Format(Localization.Get("TEXT_EUQIP_LEVEL_CAN_TO"), self.Equipment.NextLevelAttitude.level);
            mDiamondlabel.text = string.Format(Localization.Get("TEXT_EQUIP_LEVEL_TO"), self.Equipment.NextLevelAttitude.level);
            mCanLevelUpAwardLabel.oldText = Utils.CheckLimitFont(self.Equipment.NextLevelAttitude.Awards);
        }
    }

    /// <summary>
    /// The notification payload is expected to be an item id boxed as an int. A null payload, or an
    /// id that is not in itemList, leaves the bar untouched.
    /// </summary>
    void OnItemChange(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (null == obj)
            return;
        int id = (int)obj;
        if (System.Array.IndexOf(itemList, id) >= 0)
        {
            ForceOpen(2);
            OnItemChange();
        }
    }

    /// <summary>
    /// Each item's "ok" mark is shown when the bag holds at least the amount that the next skill's
    /// upgrade table requires for that item. An item missing from that table is read as -1, so any
    /// non-negative bag count marks it ok. At max level, or with a negative next skill id, all the
    /// marks are hidden and the level label shows "--".
    /// </summary>
    void OnItemChange()
    {
        if (self.Equipment.SKill.maxlevel <= self.Equipment.SKill.level || self.Equipment.SKill.nextSkillId < 0)
        {
            mItemNewLevellabel.text = string.Format(Localization.Get("TEXT_SKILL_LEVEL_TO"), "--");
            Utils.ForEach(itemList.Length, i =>
            {
                Utils.SetActive(mItemPar.FindChild(itemList[i] + "/ok"), false);
            });
        }
        else
        {
            Utils.ForEach(itemList.Length, i =>
            {
                if (Utils.GetInt(TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[self.Equipment.SKill.nextSkillId].upgrade, itemList[i].ToString(), -1) > Singleton<Bag>.Instance().GetItemNum(itemList[i]))
                {
                    Utils.SetActive(mItemPar.FindChild(itemList[i] + "/ok"), false);
                }
                else
                {
                    Utils.SetActive(mItemPar.FindChild(itemList[i] + "/ok"), true);
                }
            });
            mItemNewLevellabel.text = string.Format(Localization.Get("TEXT_SKILL_LEVEL_TO"), TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[self.Equipment.SKill.nextSkillId].level);
        }
    }

}
