/*
 * Displays one award slot: an icon, a count, a title and, for the first slot in a row only, a
 * status button. InitItem stores the equipment, the award type and the button state, then redraws.
 * The button's sprite and text follow the state. A click in CAN_GET claims the equipment-level
 * award, or the skill award, through Equipments using the gun ID (and the skill ID for skill
 * awards); clicks in any other state only log.
 */
using FrameWork;
using UnityEngine;

public class GrowItem : MonoBehaviour {

    private UILabel mTitle;
    private UISprite mIcon;
    private UILabel mNum;
    private Transform mBtn;
    private UISprite mBtnBg;
    private UILabel mBtnDes;
    /// <summary>
    /// Button state chosen by the caller; it stays None until InitItem runs, and in that state
    /// clicks and ShowBtnSatues do nothing.
    /// </summary>
    private GrowBtnSatues mCurStatues;
    private AWARDTYPE mCurAwardType;
    private Equipment mEquipment;
    /// <summary>
    /// True only for a row's first slot; other slots hide the button and show a fixed title key.
    /// </summary>
    private bool HasBtn;

	void Awake()
	{
        mTitle = transform.FindChild("Title").GetComponent<UILabel>();
        mIcon = transform.FindChild("Icon").GetComponent<UISprite>();
        mNum = transform.FindChild("Num").GetComponent<UILabel>();
        mBtn = transform.FindChild("Btn");
        mBtnBg = mBtn.GetComponent<UISprite>();
        mBtnDes = mBtn.FindChild("des").GetComponent<UILabel>();
		InitData ();
		InitEvenLister ();
	}

    void InitData()
    {
        mCurStatues = GrowBtnSatues.None;
        mCurAwardType = AWARDTYPE.NONE;
    }
	void InitEvenLister()
	{
		Utils.OnClick (mBtn, BtnOnClick);
	}

	void BtnOnClick(object obj)
	{
        Debuger.Log("BtnOnClick");
		if (mCurStatues == GrowBtnSatues.None)
		{
            Debuger.Log("None");
			return;

		}
        if (mCurStatues == GrowBtnSatues.HAS_GET)
		{
            Debuger.Log("HAS_GET");
        }
        else if(mCurStatues == GrowBtnSatues.CAN_GET)
        {
            Debuger.Log("CAN_GET");
            // Any type other than EQUIPMENTLEVEL, NONE included, is claimed as a skill award.
            if (mCurAwardType== AWARDTYPE.EQUIPMENTLEVEL)
            {
                Singleton<Equipments>.Instance().EquipmentGunGetAward(mEquipment.GunTemplate.ID, null);
            }
            else {
                Singleton<Equipments>.Instance().EquipmentSkillGetAward(mEquipment.GunTemplate.ID,mEquipment.SKill.ID, null);
            }
        }
        else if(mCurStatues == GrowBtnSatues.NOT_ATTAIN)
		{
            Debuger.Log("NOT_ATTAIN");
        }
		else if(mCurStatues == GrowBtnSatues.HAS_MAX)
		{
            Debuger.Log("HAS_MAX");
        }
    }

	/// <summary>
	/// 初始化此奖励项
	/// </summary>
	/// <param name="isFirst">If set to <c>true</c> is first.</param>
	/// <param name="item">奖励物品.</param>
	/// <param name="eq">当前装备.</param>
	/// <param name="type">此物品类型.</param>
	/// <param name="st">按钮状态.</param>
    public void InitItem(bool isFirst,Item item, Equipment eq,AWARDTYPE type=AWARDTYPE.NONE,GrowBtnSatues st =GrowBtnSatues.None)
    {
        HasBtn = isFirst;
        mEquipment = eq;
        mCurStatues = st;
        mCurAwardType = type;
		Utils.SetIcon (mIcon,item.ItemTemplateId,item.Num,60);
		mNum.text = item.Num.ToString ();	
        RefreshData();
    }

    void RefreshData()
    {

        ShowBtnSatues();

        if (mCurAwardType == AWARDTYPE.EQUIPMENTLEVEL)
        {
            
            if (HasBtn)

            {
                // Level-row title: the claimed level, plus one if the equipment is already past
                // it, but at least 2. Claimed 3 at level 5 gives 4; claimed 1 at level 1 gives 2.
                int num = mEquipment.EquipmentGetAwardLevel;
                if (mEquipment.EquipmentLevel > mEquipment.EquipmentGetAwardLevel)
                {
                    num += 1;
                }
                num = Mathf.Max(2, num);
                mTitle.text = string.Format(Localization.Get("TEXT_EUQIPGOW_01"), num);
            }
            else
            {
                mTitle.text = "TEXT_EUQIPGOW_02";
            }
        }
        else { 
            if (HasBtn)
            {
                
                // Skill-row title: the level of the template at SkillGetAwardID, plus one if the
                // skill has passed it, but at least minlevel+1. Template level 2, skill level 4
                // and minlevel 1 give 3.
                int num = TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[mEquipment.SkillGetAwardID].level;
                if (mEquipment.SKill.level > TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[mEquipment.SkillGetAwardID].level)
                {
                    num += 1;
                }
                num = Mathf.Max(mEquipment.SKill.minlevel +1, num);
                mTitle.text = string.Format(Localization.Get("TEXT_EUQIPGOW_03"), num);
            }
            else
            {
                mTitle.text = "TEXT_EUQIPGOW_02";
            }
        }
    }

    void ShowBtnSatues()
	{
        // The early return means a slot without a button never changes sprite or text.
        if (!HasBtn)
        {
            Utils.SetActive(mBtn, false);
            return;
        }
        else
        {
            Utils.SetActive(mBtn, true);
        }
		if (mCurStatues == GrowBtnSatues.None)
		{
			return;

		}
        // HAS_GET is green, CAN_GET and HAS_MAX are yellow, and NOT_ATTAIN is blue; the text is
        // set to a key string per state.
        if (mCurStatues == GrowBtnSatues.HAS_GET)
        {
            mBtnBg.spriteName = "btn_green";
            mBtnDes.text = "TEXT_EUQIPGOW_04";
        }
        else if (mCurStatues == GrowBtnSatues.CAN_GET )
        {
            mBtnBg.spriteName = "btn_yellow";
            mBtnDes.text = "TEXT_EUQIPGOW_05";
        }
        else if (mCurStatues == GrowBtnSatues.NOT_ATTAIN)
        {
            mBtnBg.spriteName = "btn_blue";
            mBtnDes.text = "TEXT_EUQIPGOW_06";
            Debuger.Log("NOT_ATTAIN_GET");
        }
		else if (mCurStatues == GrowBtnSatues.HAS_MAX)
        {
            mBtnBg.spriteName = "btn_yellow";
            mBtnDes.text = "TEXT_EUQIPGOW_07";
            Debuger.Log("NHAS_MAX_GET");
        }
	}

}
