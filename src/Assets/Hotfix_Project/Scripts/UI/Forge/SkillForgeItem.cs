/*
 * Drives one skill-upgrade panel for a piece of equipment. Awake caches child widgets by path,
 * indexes the material slots under the grid by their numeric names, and wires up the upgrade
 * button, the icon press and a new-item notification. InitSkillForgeData is the entry point. It
 * fills the labels, button state and material slots from the skill's next template, or from the
 * current skill's template when there is no next one. Some item notifications re-run it for the
 * stored equipment, and each run first hides any level-up tip that is still showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using FrameWork;

public class SkillForgeItem : MonoBehaviour
{
    /// <summary>
    /// 技能图标
    /// </summary>
    UISprite mSkillIconR;
    /// <summary>
    /// 技能名
    /// </summary>
    UILabel mSkillName;
    /// <summary>
    /// 技能等级
    /// </summary>
    UILabel mSkillLevel;
    /// <summary>
    /// 当前技能成功率
    /// </summary>
    UILabel mCurLvelRate;
    /// <summary>
    /// 下一级强化等级
    /// </summary>
    UILabel mNextLevel;
    /// <summary>
    /// 下一级成功率
    /// </summary>
    UILabel mNextLevelRate;
    /// <summary>
    /// 强化按钮
    /// </summary>
    UISprite mForgeBtn;
    /// <summary>
    /// 强化缩放动画
    /// </summary>
    TweenScale mForgeButnTs;
    /// <summary>
    /// 强化标语
    /// </summary>
    UILabel mForgeLabel;
    /// <summary>
    /// 装备
    /// </summary>
    Equipment mCurEquipment;
    /// <summary>
    /// 技能升级材料
    /// </summary>
    private Dictionary<int, Transform> mMaterDic = new Dictionary<int, Transform>();
    /// <summary>
    /// 技能未解锁
    /// </summary>
    private Transform mSkilllLock;
    /// <summary>
    /// 技能材料网格
    /// </summary>
    private Transform mGrid;
    /// <summary>
    /// 技能可以升级
    /// </summary>
    private ParticleLayer mCanUpLevel;
    /// <summary>
    /// 技能升级提示描述
    /// </summary>
    private UILabel mSkillLevelUpDes; 
    /// <summary>
    /// 技能升级提示框
    /// </summary>
    private GameObject mSkillLevelUpTip;

    /// <summary>
    /// 技能升级线路特效所在的父节点
    /// </summary>
    private Transform ParticLayer;
    /// <summary>
    /// Filled once in Awake with the ParticleLayer components found under SkillContent/Other; by
    /// default GetComponentsInChildren skips objects that are inactive at that moment.
    /// </summary>
    private ParticleLayer[] mLineParticLayer;
    /// <summary>
    /// Every path is fixed relative to this object. The lookups must come before GetMaterGridChild
    /// and EvenListerIntit, because those read mGrid, mForgeBtn and mSkillIconR.
    /// </summary>
    void Awake()
    { 
        mSkillIconR = transform.FindChild("SkillContent/skillIcon").GetComponent<UISprite>();
        mSkillName = transform.FindChild("SkillContent/skillName").GetComponent<UILabel>();
        mSkillLevel = transform.FindChild("SkillContent/skillName/skillLevel").GetComponent<UILabel>();
        mCurLvelRate = transform.FindChild("SkillContent/Other/SkillUp").GetComponent<UILabel>();
        mNextLevel = transform.FindChild("SkillContent/Other/NextForeLevel/PriForeNextLevel").GetComponent<UILabel>();
        mNextLevelRate = transform.FindChild("SkillContent/Other/PriSkillUp").GetComponent<UILabel>();
        mForgeBtn = transform.FindChild("SkillContent/Other/forginUp").GetComponent<UISprite>();
        mForgeButnTs = mForgeBtn.GetComponent<TweenScale>();
        mForgeLabel = transform.FindChild("SkillContent/Other/forginUp/Name").GetComponent<UILabel>();
        mGrid = transform.FindChild("SkillContent/LevelUpMaterialsGid").transform;
        mSkilllLock = transform.FindChild("SkillContent/skillIcon/skillLock").transform;
        mCanUpLevel = transform.FindChild("SkillContent/skillIcon/VFX_hecheng1").GetComponent<ParticleLayer>();
        mLineParticLayer = transform.FindChild("SkillContent/Other").GetComponentsInChildren<ParticleLayer>();
        ParticLayer = transform.FindChild("SkillContent/Other/BG");
        mSkillLevelUpDes = transform.FindChild("SkillContent/Tip/Label").GetComponent<UILabel>();
        mSkillLevelUpTip = transform.FindChild("SkillContent/Tip").gameObject;
        GetMaterGridChild();
        EvenListerIntit();
    }
    /// <summary>
    /// The coroutine is stopped by its string name, which only works because SkillLevelUp starts it
    /// by the same name. Hiding the tip afterwards means a refresh never leaves an old message on
    /// screen.
    /// </summary>
    void ResetData()
    {
        if (mSkillLevelUpTip.activeSelf)
            StopCoroutine("CloseTips");
        mSkillLevelUpTip.SetActive(false);
    }
    /// <summary>
    /// Keys are the child object names parsed as ints, so a child named 12 becomes key 12. Two
    /// children with the same name would make Dictionary.Add throw.
    /// </summary>
    void GetMaterGridChild()
    {
        for (int i = 0; i < mGrid.childCount; i++)
        {
            mMaterDic.Add(Utils.TryParseInt(mGrid.GetChild(i).gameObject.name), mGrid.GetChild(i));
        } 
    }
    void EvenListerIntit()
    {
        Utils.OnClick(mForgeBtn.transform, ForgeLevelUP, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        UIEventListener.Get(mSkillIconR.gameObject).onPress = ShowTips;
        // Registered with this component as owner, so RefreshItem runs for each new-item message,
        // even while the panel is hidden; the method checks for that itself.
        Utils.Register(UIGameMsgType.UINotify_New_Item, this, RefreshItem);
    }

    /// <summary>
    /// The message is ignored while the panel is hidden, before the first InitSkillForgeData call,
    /// or when it has no payload. The payload must be a boxed int, or the cast throws.
    /// </summary>
    void RefreshItem(object obj)
    {
        if (!gameObject.activeInHierarchy)
            return;

        if (null == obj)
            return;
        if (null == mCurEquipment)
            return;
        int id = (int)obj;
        // Only these five ids trigger a rebuild, which refreshes material counts and button state
        // without showing the tip.
        if (id == 4201 ||
           id == 4202 ||
           id == 4203 ||
           id == 4204 ||
           id == 4205)
            InitSkillForgeData(mCurEquipment);
    }
    /// <summary>
    /// NGUI calls onPress with true on press and false on release, so the popup exists only while
    /// the icon is held.
    /// </summary>
    void ShowTips(GameObject go, bool b)
    {

        if (b)
            MonoSingleton<UIMgr>.Instance().CreateUI(EN_UI_TYPE.UISKILLPOP)
                                            .GetComponent<UISkillPop>().Set(mCurEquipment);
        else
            MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.UISKILLPOP);
    }
    /// <summary>
    /// Only a true payload shows the tip. The coroutine and the text update run in the same frame,
    /// so the tip appears with the new skill name and skillBet.
    /// </summary>
    void SkillLevelUp(object obj)
    {
        if ((bool)obj)
        {
            StartCoroutine("CloseTips");
            mSkillLevelUpDes.text = string.Format(Localization.Get("SKILLDESC_18"), mCurEquipment.SKill.name, mCurEquipment.SKill.skillBet.ToString());
        }
    }
    IEnumerator CloseTips()
    {
        mSkillLevelUpTip.SetActive(true);
        // WaitForSeconds uses scaled time, so the four seconds stretch or pause with
        // Time.timeScale.
        yield return new WaitForSeconds(4);
        mSkillLevelUpTip.SetActive(false);
    }
    /// <summary>
    /// 技能强化
    /// </summary>
    void ForgeLevelUP(GameObject obj)
    {
        // Sends the gun template ID and skill ID with no callback; the panel updates only if a
        // later InitSkillForgeData call is made.
        Singleton<Equipments>.Instance().EquipmentsSkillLevelUp(mCurEquipment.GunTemplate.ID, mCurEquipment.SKill.ID, null);
    }
    public void InitSkillForgeData(Equipment eq, bool isFormNotif = false)
    {
        ResetData();
        mCurEquipment = eq;
        mSkillName.text = eq.SKill.name;
        mSkillIconR.spriteName = eq.SKill.skillIcon;
        mSkillLevel.text = eq.SKill.level.ToString();
        // The lock shows when unlockLevel exceeds the equipment level. For example, unlock 10 with
        // equipment level 8 takes the locked branch below: gray button, key _09 and no pulse.
        mSkilllLock.gameObject.SetActive(eq.SKill.unlockLevel > eq.EquipmentLevel);
        if (eq.SKill.unlockLevel <= eq.EquipmentLevel)
        {
            // At max level the button is grayed and its scale tween is reset and stopped.
            if (eq.SKill.maxlevel == eq.SKill.level)
            {
                mForgeBtn.color = Define.Gray;
                mForgeLabel.text = "TEXT_EUQIPGOW_07";
                mForgeLabel.color = Color.black;
                mForgeButnTs.ResetToBeginning();
                mForgeButnTs.enabled = false;
            }
            else
            {
                mForgeBtn.color = Color.white;
                mForgeLabel.color = Define.Green;
                // The scale tween pulses only when the bag holds every required material;
                // otherwise it is reset to its start and disabled.
                if (SkillCanLevelUp(eq))
                {
                    mForgeLabel.text = "TEXT_EUQIPGOW_10";
                    mForgeButnTs.Replay();
                }
                else
                {
                    mForgeLabel.text = "TEXT_EUQIPGOW_11";
                    mForgeButnTs.ResetToBeginning();
                    mForgeButnTs.enabled = false;
                }
            }
        }
        else
        {
            mForgeBtn.color = Define.Gray;
            mForgeLabel.color = Color.black;
            mForgeLabel.text = "TEXT_EUQIPGOW_09";
            mForgeButnTs.ResetToBeginning();
            mForgeButnTs.enabled = false;
        }
        // A nextSkillId of -1 or lower means there is no next level. The next-level label then
        // repeats the current level, and the rate label shows key _08.
        int nextSkilllID = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SKill.ID].nextSkillId;
        mNextLevel.text = (nextSkilllID <= -1 ? eq.SKill.level : TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[nextSkilllID].level).ToString();
        Utils.SetActive(mNextLevelRate.transform, TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[nextSkilllID <= -1?eq.SKill.ID:nextSkilllID ] != null);
        // The rate gain is the next template's skillBet minus the current one. For example, 15 and
        // 10 give "+5".
        mNextLevelRate.text = nextSkilllID <= -1 ? "TEXT_EUQIPGOW_08" : "+" + (TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[nextSkilllID].skillBet - eq.SKill.skillBet).ToString();
        mCurLvelRate.text = eq.SKill.skillBet.ToString();
        // Every slot is first reset to a count of zero, so a material missing from the new upgrade
        // table does not keep a value from an earlier equipment.
        Utils.ForEach(mMaterDic, (int k, Transform v) =>
        {
            mMaterDic[Utils.TryParseInt(k)].GetComponent<ForgeMaterialItem>().RestData(new Item(Utils.TryParseInt(k), 0));
        });
        // Only materials in the upgrade table that also have a slot in the grid are filled; other
        // entries are skipped here.
        Utils.ForEach(TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[nextSkilllID <= -1 ? eq.SKill.ID : nextSkilllID].upgrade, (string k, object v) =>
               {
                   if (mMaterDic.ContainsKey(Utils.TryParseInt(k)))
                   {
                       mMaterDic[Utils.TryParseInt(k)].GetComponent<ForgeMaterialItem>().InitItem(new Item(Utils.TryParseInt(k), Utils.TryParseInt(v)));
                   }
               });
        // Passing isFormNotif as true shows the level-up tip after the rebuild.
        SkillLevelUp(isFormNotif);
    }
    /// <summary>
    /// Returns false if the bag holds fewer than the required count of any material in the upgrade
    /// table, including materials with no grid slot. An empty table returns true.
    /// </summary>
    bool SkillCanLevelUp(Equipment eq)
    {
        int nextSkilllID = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[eq.SKill.ID].nextSkillId;
        bool CanlLevelUp = true;
        Utils.ForEach(TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[nextSkilllID <= -1 ? eq.SKill.ID : nextSkilllID].upgrade, (string k, object v) =>
                       {
                           if (Singleton<Bag>.Instance().GetItemNum(Utils.TryParseInt(k)) < Utils.TryParseInt(v))
                               CanlLevelUp = false;
                       });
        return CanlLevelUp;
    }
}
