/*
 * Fills two rows of award slots for one equipment: a level row and a skill-forge row, with two
 * GrowItem slots in each. Awake caches the grids, collects each grid's GrowItem children and
 * registers RefreshData for four equipment notifications; each of these redraws with the equipment
 * last passed to InitForgeAwardView. For each slot index, the level row looks up a
 * GunAttitudeTemplate by a key built from the gun ID and an award level. The skill row looks up a
 * SkillTemplate at a numeric offset from the equipment's skill award ID. Each template found
 * passes its first award and a button state to GrowItem.InitItem, and a missing next template
 * hides the second slot and shows the row's Max marker.
 */
using FrameWork;
using UnityEngine;
using System.Collections.Generic;


public class ForgeAward : MonoBehaviour {

	private Transform mLevelGrid;
	private Transform mForgeGrid;
	private Transform mPref;
	/// <summary>
	/// Equipment last shown; RefreshData reuses it, so InitForgeAwardView must have run before any
	/// registered notification arrives.
	/// </summary>
	private Equipment mCureQuipment;

	/// <summary>
	/// Level-row slots in grid child order; InitForgeAwardView reads indexes 0 and 1, so each grid
	/// needs at least two children.
	/// </summary>
	private List<GrowItem> mLevelAwardList=new List<GrowItem>();
	private List<GrowItem> mForgeAwardList=new List<GrowItem>();

	/// <summary>
	/// Max markers: index 0 belongs to the level row and index 1 to the skill row.
	/// </summary>
	private List<Transform>  mMaxT =new List<Transform>();

	void Awake()
	{
		mLevelGrid=transform.FindChild("AwardContent/LevelAward/levelAwardGrid");
		mForgeGrid=transform.FindChild ("AwardContent/SkillForgeAward/ForgeAwardGrid");
		mPref=transform.FindChild ("AwardContent/GO/GrowItem");
		// InitData clears mMaxT, so it must run before the two Max markers below are added.
		InitData ();

		Utils.Register (UIGameMsgType.UINotify_Equipment_Award_LevelUp,this,RefreshData);
		Utils.Register (UIGameMsgType.UINotify_Equipment_Award_SkillUp,this,RefreshData);
		Utils.Register (UIGameMsgType.UINotify_Equipment_Level_Change,this,RefreshData);
		Utils.Register (UIGameMsgType.UINotify_Equipment_Skill_LevelUp,this,RefreshData);
		mMaxT.Add(transform.FindChild("AwardContent/LevelAward/levelAwardGrid/Max"));
		mMaxT.Add(transform.FindChild("AwardContent/SkillForgeAward/ForgeAwardGrid/Max"));
	}

	void RefreshData(object obj)
	{
		InitForgeAwardView (mCureQuipment);
	}

	void InitData()
	{
		mMaxT.Clear ();
		mLevelAwardList.Clear ();
		mForgeAwardList.Clear ();
		mLevelGrid.childCount.ForEach (p=> {
			mLevelAwardList.Add(mLevelGrid.GetChild(p).GetComponent<GrowItem>());
		});

		mForgeGrid.childCount.ForEach (p=> {
			mForgeAwardList.Add(mForgeGrid.GetChild (p).GetComponent<GrowItem>());
		});
	}

	public void InitForgeAwardView (Equipment eq)
	{
		mCureQuipment = eq;
		GunAttitudeTemplate template=null;
		// Slot 0 is the first slot, the only one that gets a button, and slot 1 is the award after
		// it; each pass resets visibility so a Max state from an earlier call does not linger.
		for(int i=0;i<2;i++){
			Utils.SetActive(mLevelAwardList[i],true);
			Utils.SetActive(mForgeAwardList[i],true);
			mMaxT[i].gameObject.SetActive(false);
			// Equipment not yet owned shows award levels EquipmentGetAwardLevel+2 and +3 as not
			// attained.
			if (eq.EquipmentState==EquipmentState.NOT_ATTAIN) {
				// The key is the gun ID's digits followed by the level's digits, parsed as an int:
				// ID 101 with level 3 gives 1013, and level 12 gives 10112.
				template=TemplateMgr<GunAttitudeTemplateMgr,GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel + 2 + i).ToString ())]; 
				if (template != null) {
					mLevelAwardList [i].InitItem (i == 0, template.Awards [0],eq,AWARDTYPE.EQUIPMENTLEVEL,GrowBtnSatues.NOT_ATTAIN);
				}
			} else {
				// Every award up to the current level has been claimed.
				if(eq.EquipmentLevel==eq.EquipmentGetAwardLevel){
					// No template one level above the claimed level means the top is reached: slot
					// 0 shows the last claimed award and slot 1 is hidden behind Max.
					if(TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel+1).ToString ())]==null){
						if(i==0){
							template=TemplateMgr<GunAttitudeTemplateMgr,GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel).ToString ())]; 
							if (template != null) {
								mLevelAwardList [i].InitItem (i == 0, template.Awards [0],eq,AWARDTYPE.EQUIPMENTLEVEL,GrowBtnSatues.HAS_GET);
							}
						}else{
							 mMaxT[0].gameObject.SetActive(true);
							Utils.SetActive(mLevelAwardList[i],false);
						}
					}else if(eq.EquipmentLevel==1){
						template=TemplateMgr<GunAttitudeTemplateMgr, GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel + 1 + i).ToString ())]; 
						if (template != null) {
							mLevelAwardList [i].InitItem (i == 0, template.Awards [0],eq,AWARDTYPE.EQUIPMENTLEVEL,GrowBtnSatues.NOT_ATTAIN);
						}
					}else{
						// Otherwise slot 0 shows the claimed level and slot 1 the level after it,
						// both marked as already got.
						template=TemplateMgr<GunAttitudeTemplateMgr,GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel+i).ToString ())]; 
						if (template != null) {
							mLevelAwardList [i].InitItem (i == 0, template.Awards [0],eq,AWARDTYPE.EQUIPMENTLEVEL,GrowBtnSatues.HAS_GET);
						}
					}
				}else if(eq.EquipmentLevel>eq.EquipmentGetAwardLevel){
					// The equipment is past its claimed level, so slot 0's next award can be
					// claimed and slot 1's is not yet attained; a missing slot-1 template marks
					// the row as maxed.
					template=TemplateMgr<GunAttitudeTemplateMgr,GunAttitudeTemplate>.Dic [Utils.TryParseInt (eq.GunTemplate.ID.ToString () + (eq.EquipmentGetAwardLevel + 1 + i).ToString ())]; 
					if (template != null) {
						mLevelAwardList [i].InitItem (i == 0, template.Awards [0],eq,AWARDTYPE.EQUIPMENTLEVEL,i==0?GrowBtnSatues.CAN_GET:GrowBtnSatues.NOT_ATTAIN);
					}
					if(template==null&&i==1){
						 mMaxT[0].gameObject.SetActive(true);
						Utils.SetActive(mLevelAwardList[i],false);
					}
				}else{
					Debuger.Log("@error");
				}

			}
			SkillTemplate skillTemplate=null;
			// Skill keys are plain sums, not concatenations: skill ID 500 at template level 1
			// looks up 502 and 503 for the two slots.
			if (TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic [eq.SkillGetAwardID-1]==null&&eq.EquipmentState==EquipmentState.NOT_ATTAIN) {
				skillTemplate=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SKill.ID+(TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SKill.ID].level+1+i)];
				if (skillTemplate != null) {
					mForgeAwardList [i].InitItem (i == 0,skillTemplate.Awards[0],eq,AWARDTYPE.FORGELEVEL,GrowBtnSatues.NOT_ATTAIN);
				}
			}else{
				// This mirrors the level row, but compares the skill's level with the level of the
				// template at SkillGetAwardID and steps through consecutive skill IDs.
				if(TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic [eq.SkillGetAwardID].level==eq.SKill.level){
					if(TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic [eq.SkillGetAwardID+1]==null){
						if(i==0){
							skillTemplate=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SkillGetAwardID];
							if (skillTemplate != null) {
								mForgeAwardList [i].InitItem (i == 0,skillTemplate.Awards[0],eq,AWARDTYPE.FORGELEVEL,GrowBtnSatues.HAS_GET);
							}
						}else{
							mMaxT[1].gameObject.SetActive(true);
							Utils.SetActive(mForgeAwardList [i],false);

						}
					}else if(eq.SKill.minlevel==eq.SKill.level){
						skillTemplate=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SkillGetAwardID+1+i];
						if (skillTemplate != null) {
							mForgeAwardList [i].InitItem (i == 0,skillTemplate.Awards[0],eq,AWARDTYPE.FORGELEVEL,GrowBtnSatues.NOT_ATTAIN);
						}
					}else{
						skillTemplate=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SkillGetAwardID+i];
						if (skillTemplate != null) {
							mForgeAwardList [i].InitItem (i == 0,skillTemplate.Awards[0],eq,AWARDTYPE.FORGELEVEL,GrowBtnSatues.HAS_GET);
						}
					}
				}else if(eq.SKill.level>TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic [eq.SkillGetAwardID].level){
					// The skill has passed its claimed template, so slot 0 can be claimed and slot
					// 1 is not attained; a missing slot-1 template shows the skill row's Max
					// marker.
					skillTemplate=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SkillGetAwardID+1+i];
					if (skillTemplate != null) {
						mForgeAwardList [i].InitItem (i == 0,skillTemplate.Awards[0],eq,AWARDTYPE.FORGELEVEL,i==0?GrowBtnSatues.CAN_GET:GrowBtnSatues.NOT_ATTAIN);
					}
					if(skillTemplate==null&&i==1){
						mMaxT[1].gameObject.SetActive(true);
						Utils.SetActive(mForgeAwardList [i],false);
					}
				}else{
					Debuger.Log ("@error");
				}

			}
		}
	}
}
