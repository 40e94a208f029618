/*
 * Shows the results popup after an equipment, skill or rage skill upgrade. ForgePopView builds a
 * list of stat keys whose value changed between the previous and current level. It clones one row
 * per key from mTFModel into a grid, and each ForgePopModel row fills in the old value, the
 * increase and the new value. Rows slide in one after another with a 0.15 second stagger, and
 * every row's sweep particle starts together after all rows have arrived. Closing destroys the
 * rows and the UI and runs the sure action. If a rage unlock was passed in, closing then requests
 * the rage guide with that id.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using FrameWork;

public class ForgePopModel : MonoBehaviour
{
    private UILabel mName;
    private UILabel mCurAuttitude;
    private UILabel mAddNum;
    private UILabel mTotalAdd;
    private TweenPosition tp;
    private ParticleLayer pl;
    /// <summary>
    /// All child paths are fixed, so the row template needs a model child with its three value
    /// labels, a TweenPosition and the particle child.
    /// </summary>
    void Awake()
    {
        mName = transform.FindChild("model").GetComponent<UILabel>();
        mCurAuttitude = transform.FindChild("model/PriSpeed").GetComponent<UILabel>();
        mAddNum = transform.FindChild("model/PriSpeedNext").GetComponent<UILabel>();
        mTotalAdd = transform.FindChild("model/TotalSpped").GetComponent<UILabel>();
        tp = transform.FindChild("model").GetComponent<TweenPosition>();
        pl =transform.FindChild("model/VFX_zitisaoguang").GetComponent<ParticleLayer>();
    }

    /// <summary>
    /// index sets this row's slide delay and total sets when the sweep starts. For example, index 2
    /// of 3 slides in after 0.3 s, and every row's particle starts after 3*0.15 + duration + 0.15
    /// s.
    /// </summary>
    public void InitPopModel(Equipment eq,string Name,int index, int total,bool otherColor=false)
    {
        tp.delay = index * 0.15f;
        tp.Replay();
        mName.text = Localization.Get(Name);
        setAuttitude(Name,eq);
        StartCoroutine(Play(total*0.15f + tp.duration+0.15f));
    }

    public void InitRagePopModel(RageSkillTemplate rageSkill, string Name, int index, int total, bool otherColor = false)
    {
        Debuger.Log("----InitRagePopModel-------");
        tp.delay = index * 0.15f;
        tp.Replay();
        mName.text = Localization.Get(Name);
        SetRageAuttitude(Name, rageSkill);
        StartCoroutine(Play(total * 0.15f + tp.duration + 0.15f));
    }

    /// <summary>
    /// Hides and stops the particle at once and waits until all rows have slid in. It then shows
    /// and replays the particle for 1.5 seconds before hiding it again.
    /// </summary>
    IEnumerator Play(float time)
    {
        Utils.SetActive<ParticleLayer>(pl, false);
        pl.Stop();
        yield return new WaitForSeconds(time);
        Utils.SetActive<ParticleLayer>(pl, true);
        pl.Replay();
        yield return new WaitForSeconds(1.5f);
        Utils.SetActive<ParticleLayer>(pl, false);
        pl.Stop();
    }

    /// <summary>
    /// Each case fills three texts: the previous level's value, the change and the current value;
    /// unknown keys leave all three empty. The name and value colors are reset to white first
    /// because keys 5 and 6 tint them.
    /// </summary>
    private void setAuttitude(string msg,Equipment eq)
    {
        string cur = string.Empty;
        string add = string.Empty;
        string total = string.Empty;
        mName.color = Color.white;
        mCurAuttitude.color = Color.white;
        switch (msg)
        {
            //射击间隔
            case "UID_GUNDESC_1":
                // Speed is shown as 550 minus the stored value, so a lower stored speed reads as a
                // higher number. For example, an old speed of 400 and a new speed of 350 give 150,
                // 50 and 200.
                cur = (550 - eq.TheLastLevelAttitude.speed).ToString();
                add = (550 - eq.Attitude.speed - (550 - eq.TheLastLevelAttitude.speed)).ToString();
                total = (550 - eq.Attitude.speed).ToString();
                break;
            case "UID_GUNDESC_2":
                // Percent stats pass the old value, the raw difference and the new value through
                // Utils.TryParsePerCent for display.
                cur = Utils.TryParsePerCent(eq.TheLastLevelAttitude.expAdd);
                add = Utils.TryParsePerCent(eq.Attitude.expAdd - eq.TheLastLevelAttitude.expAdd);
                total = Utils.TryParsePerCent(eq.Attitude.expAdd);
                break;
            case "UID_GUNDESC_3":
                cur = Utils.TryParsePerCent(eq.TheLastLevelAttitude.critical);
                add = Utils.TryParsePerCent(eq.Attitude.critical - eq.TheLastLevelAttitude.critical);
                total = Utils.TryParsePerCent(eq.Attitude.critical);
                break;
            case "UID_GUNDESC_4":
                cur = Utils.TryParsePerCent(eq.TheLastLevelAttitude.socreAdd);
                add = Utils.TryParsePerCent(eq.Attitude.socreAdd - eq.TheLastLevelAttitude.socreAdd);
                total = Utils.TryParsePerCent(eq.Attitude.socreAdd);
                break;
            case "UID_GUNDESC_5":
                // Keys 5 and 6 tint the name and current value with the RGB color (228, 100, 255).
                mName.color = new Color(228.0f/255.0f, 100.0f/255.0f,1.0f, 1);
                mCurAuttitude.color = new Color(228.0f/255.0f, 100.0f/255.0f, 1.0f, 1);
                cur = eq.TheLastLevelAttitude.maxLimitAdd.ToString();
                add = (eq.Attitude.maxLimitAdd - eq.TheLastLevelAttitude.maxLimitAdd).ToString();
                total = eq.Attitude.maxLimitAdd.ToString();
                break;
            case "UID_GUNDESC_6":
                mName.color = new Color(228.0f / 255.0f, 100.0f / 255.0f, 1.0f, 1);
                mCurAuttitude.color = new Color(228.0f / 255.0f, 100.0f / 255.0f, 1.0f, 1);
                cur = Utils.TryParsePerCent(eq.TheLastLevelAttitude.dropAdd);
                add = Utils.TryParsePerCent(eq.Attitude.dropAdd - eq.TheLastLevelAttitude.dropAdd);
                total = Utils.TryParsePerCent(eq.Attitude.dropAdd);
                break;
            //技能
            case "UID_GUNDESC_7":
                // The skill row compares against the template that the current skill's
                // theLastSkillId names. For example, a current bet of 30 over a previous 20 shows
                // 20, 10 and 30.
                int id=TemplateMgr<SkillTemplateMgr,SkillTemplate>.Dic[eq.SKill.ID].theLastSkillId;
                cur = TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[id].skillBet.ToString();
                add =(eq.SKill.skillBet- TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[id].skillBet).ToString();
                total =eq.SKill.skillBet.ToString();
                break;
            default:
                break;
        }
        mCurAuttitude.text = cur;
        mAddNum.text = add;
        mTotalAdd.text = total;
    }
    /// <summary>
    /// 怒气数值变更显示
    /// </summary>
    private void SetRageAuttitude(string msg, RageSkillTemplate rageSkill)
    {
        string cur = string.Empty;
        string add = string.Empty;
        string total = string.Empty;
        mName.color = Color.white;
        mCurAuttitude.color = Color.white;
        // The previous level's template is looked up with the id (int)Type + level - 1, e.g. a
        // Type whose value is 100 at level 3 reads id 102.
        RageSkillTemplate rageSkill_old = TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[(int)rageSkill.Type+rageSkill.level-1];
        if (rageSkill != null && rageSkill_old!=null)
        {
            switch (msg)
            {
                case "UID_RAGEDESC_1":
                    cur = rageSkill_old.SkillLastTime.ToString();
                    add = (rageSkill.SkillLastTime - rageSkill_old.SkillLastTime).ToString();
                    total = rageSkill.SkillLastTime.ToString();
                    break;
                case "UID_RAGEDESC_2":
                    cur = rageSkill_old.Energy.ToString();
                    add = (rageSkill.Energy - rageSkill_old.Energy).ToString();
                    total = rageSkill.Energy.ToString();
                    break;
                case "UID_RAGEDESC_3":
                    cur = rageSkill_old.BulletRange.ToString();
                    // Subtracting as decimal keeps floating-point leftovers out of the printed
                    // change when BulletRange holds fractions.
                    add = ((decimal)rageSkill.BulletRange - (decimal)rageSkill_old.BulletRange).ToString();
                    total = rageSkill.BulletRange.ToString();
                    break;
                case "UID_RAGEDESC_4":
                    cur = Utils.TryParsePerCent(rageSkill_old.SkillParam);
                    add = Utils.TryParsePerCent(rageSkill.SkillParam- rageSkill_old.SkillParam);
                    total = Utils.TryParsePerCent(rageSkill.SkillParam);
                    break;
                default:
                    break;
            }
        }
       
        mCurAuttitude.text = cur;
        mAddNum.text = add;
        mTotalAdd.text = total;
    }
   
}

public class ForgePopView:UIPopBase
{
    private UILabel mTitleName;
    private UILabel mDes;
    private Transform mItemTf;
    private Transform mSureBtn;
    /// <summary>
    /// Maps each stat key to its row. It is cleared at every init because adding the same key twice
    /// would throw.
    /// </summary>
    private Dictionary<string, Transform> mAuttitudeDic = new Dictionary<string, Transform>();
    private List<string> mAuttitudeList = new List<string>();
    /// <summary>
    /// Row template set from outside; each clone must carry a ForgePopModel component, since the
    /// init methods call it directly.
    /// </summary>
    public Transform mTFModel;
    private UIGrid mGrid;
    private System.Action m_SureAction;
    private Equipment mCurEquipment;
    private RageSkillTemplate m_RageSkill;
    /// <summary>
    /// Set when InitForgePopView receives unlock JSON; OnCloseView uses it once to open the rage
    /// guide and then clears it.
    /// </summary>
    private bool m_isRageUnlock;
    private int m_RageUnlockId;
    void Awake()
    {
        mTitleName = transform.FindChild("Title").GetComponent<UILabel>();
        mItemTf = transform.FindChild("Go/item");
        mSureBtn = transform.FindChild("SureBtn");
        mGrid = transform.FindChild("Auttitudes/Grid").GetComponent<UIGrid>();
        mDes = transform.FindChild("DES").GetComponent<UILabel>();
        Utils.OnClick(mSureBtn, OnCloseView, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        InitView();
    }

    /// <summary>
    /// The rage guide request goes out last, after the sure action and OnClose, and the flag is
    /// cleared so a later close does not send it again.
    /// </summary>
    private void OnCloseView(object obj)
    {
        Utils.DestoryAllChild(mGrid.transform);
        MonoSingleton<UIMgr>.Instance().DestoryUI(EN_UI_TYPE.FORGEPOP);
        if (m_SureAction != null)
        {
            m_SureAction();
        }
        OnClose(0f);

        if (m_isRageUnlock)
        {
            //显示怒气界面
            SimpleJson.JsonObject popJs = new SimpleJson.JsonObject();
            // The guide payload carries a times value of 1 and the unlock id read from the JSON
            // keys.
            popJs["times"] = 1;
            popJs["ID"] = m_RageUnlockId;
            Utils.Notify(FrameWork.UIGameMsgType.UINotify_Open_RageGuide, popJs);
            m_isRageUnlock = false;
        }
    }


    void InitView()
    {
       mAuttitudeList.Clear();
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public void InitForgePopView(Equipment eq,EN_FORGEPOP_TYPE type,System.Action action=null, SimpleJson.JsonObject RageUnlockJs = null)
    {
        // Every init starts from an empty list, an empty grid and an empty map, so rows from an
        // earlier upgrade do not remain.
        mAuttitudeList.Clear();
        m_SureAction = null;
        Utils.DestoryAllChild(mGrid.transform);
        mAuttitudeDic.Clear();
        mCurEquipment = eq;
        isPlaying = true;
        m_SureAction = action;
        if (type == EN_FORGEPOP_TYPE.EQUIPMENTLEVELUP)
        {
            mTitleName.text = string.Format(Localization.Get("TEXT_FORGEPOP_02"), mCurEquipment.EquipmentLevel);
            // A stat gets a row only when its value differs between levels; if none changed, the
            // list stays empty and no rows are created.
            if (eq.Attitude.speed - eq.TheLastLevelAttitude.speed != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_1");
            }
             if ( (eq.Attitude.expAdd - eq.TheLastLevelAttitude.expAdd) != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_2");
            }
             if ( (eq.Attitude.critical - eq.TheLastLevelAttitude.critical) != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_3");
            }
             if ( (eq.Attitude.socreAdd - eq.TheLastLevelAttitude.socreAdd) != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_4");
            }
             if ( (eq.Attitude.maxLimitAdd - eq.TheLastLevelAttitude.maxLimitAdd) != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_5");
            }
             if ( (eq.Attitude.dropAdd - eq.TheLastLevelAttitude.dropAdd) != 0)
            {
                mAuttitudeList.Add("UID_GUNDESC_6");
            }
            mDes.text = Localization.Get("TEXT_FORGE_POP_DES1");
        }
        else if (type == EN_FORGEPOP_TYPE.SKILLLEVELUP)
        {
            mTitleName.text = string.Format(Localization.Get("TEXT_FORGEPOP_01"), mCurEquipment.SKill.level);
            mAuttitudeList.Add("UID_GUNDESC_7");
            mDes.text = Localization.Get("TEXT_FORGE_POP_DES2");
        }
        // index is incremented inside the Clone argument, so the first row is offset down by 1 but
        // initialized with index 2 (a 0.3 s delay), the second with 3, and so on; Reposition at
        // the end sets the final grid layout.
        int index = 1;
        mAuttitudeList.ForEach((v) =>
        {
            Debuger.Log("描述名称："+v);
            Transform tf=Utils.Clone<Transform>(mTFModel,mGrid.transform,Vector3.down*(index++));
            tf.name = v;
            tf.GetComponent<ForgePopModel>().InitPopModel(eq, v, index, mAuttitudeList.Count);
            mAuttitudeDic.Add(v,tf);
        });
        m_isRageUnlock = RageUnlockJs != null;
        if (RageUnlockJs != null)
        {
            // The unlock id is parsed from the JSON keys, not the values; with several keys, the
            // last one visited wins.
            Utils.ForEach(RageUnlockJs,
                   (k, v) =>
                   {
                       m_RageUnlockId = Utils.TryParseInt(k);
                   });
        }
        mGrid.Reposition();
    }

    /// <summary>
    /// 怒气变更界面
    /// </summary>
    public void InitRageView(RageSkillTemplate rageSkill, System.Action action = null)
    {
        Debuger.Log("----InitRageView-------");
        mAuttitudeList.Clear();
        m_SureAction = null;
        Utils.DestoryAllChild(mGrid.transform);
        mAuttitudeDic.Clear();
        m_RageSkill = rageSkill;
        isPlaying = true;
        m_SureAction = action;
        // Uses the same previous-level id rule as SetRageAuttitude; the title and description are
        // set only when both templates are present.
        RageSkillTemplate rageSkill_old = TemplateMgr<RageSkillTemplateMgr, RageSkillTemplate>.Dic[(int)rageSkill.Type + rageSkill.level - 1];
        if (rageSkill != null && rageSkill_old != null)
        {
            // Rows are added only for rage stats that changed, in the order SkillLastTime, Energy,
            // BulletRange, SkillParam.
            if (rageSkill.SkillLastTime - rageSkill_old.SkillLastTime != 0)
            {
                mAuttitudeList.Add("UID_RAGEDESC_1");
            }
            if (rageSkill.Energy - rageSkill_old.Energy != 0)
            {
                mAuttitudeList.Add("UID_RAGEDESC_2");
            }
            if (rageSkill.BulletRange -rageSkill_old.BulletRange != 0)
            {
                mAuttitudeList.Add("UID_RAGEDESC_3");
            }
            if (rageSkill.SkillParam - rageSkill_old.SkillParam != 0)
            {
                mAuttitudeList.Add("UID_RAGEDESC_4");
            }
            
            mDes.text = Localization.Get("TEXT_FORGE_POP_DES3");
            mTitleName.text = string.Format(Localization.Get("TEXT_FORGEPOP_03"), rageSkill.Name, rageSkill.level);
        }
        int index = 1;
        // Builds rows the same way as the equipment path, including the index offset, but each row
        // reads its values from the rage skill.
        mAuttitudeList.ForEach((v) =>
        {
            Debuger.Log("描述名称：" + v);
            Transform tf = Utils.Clone<Transform>(mTFModel, mGrid.transform, Vector3.down * (index++));
            tf.name = v;
            tf.GetComponent<ForgePopModel>().InitRagePopModel(rageSkill, v, index, mAuttitudeList.Count);
            mAuttitudeDic.Add(v, tf);
        });
       
        mGrid.Reposition();
    }
}
