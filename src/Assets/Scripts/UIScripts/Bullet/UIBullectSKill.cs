/*
 * Drives one bullet-skill button: it shows the skill's icon, price and lock, a one-second click
 * cooldown fill and a countdown, and shows other seats' skill bullets as a six-second icon. Awake
 * caches child widgets and registers handlers for the skill-refresh, equipment-level,
 * equipment-skill, skill-bullet and clock messages. OnSkillChange must run before the others,
 * because the level handler, the click handler and OnSkill all read m_Skill. Shared state lives in
 * the local player's CurSkill (curType, skillId, skillRate, isGetFromBuy). Clicks change it or
 * send a purchase request and then broadcast the refresh message, which OnSkill turns into panel
 * visibility, the BULLETSKILL clock and price visibility.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using FrameWork;
using SimpleJson;

/// <summary>
/// 子弹技能。
/// </summary>
public class UIBullectSKill : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the BULLETSKILL clock that OnSkill starts; it is also the starting text
    /// of both time labels.
    /// </summary>
    const int SKILLTIME = 30;

    /// <summary>
    /// Holds the Time, Rate and Des labels looked up in Awake, and is shown only while the skill
    /// status is CLICK.
    /// </summary>
    public Transform m_skillCanUse;                                 //面板技能可使用种类。
    /// <summary>
    /// Shown only in ACTIVE status; clicking it runs the same handler as clicking the root button.
    /// </summary>
    public Transform m_skillCanClick;                               //面板技能可购买种类。

    UISprite m_skillCanClickIcon;                                   //面板技能技能可购买图标。
    UISprite m_skillIcon;                                           //面板技能技能图标。
    UISprite m_CD;                                                  //技能CD。
    UILabel m_price;
    UILabel m_time;
    UILabel m_rate;
    UILabel m_time1;
    UILabel m_des;

    UISprite m_priceIcon;

    /// <summary>
    /// Indexed by seat slot, after rotation is applied in OnSKillFire; filled from the children
    /// named 0 to 3 under mSkillShow.
    /// </summary>
    UISprite[] m_tfShow = new UISprite[4];                          //显示技能子弹图标

    public Transform mSkillShow;

    Player m_player;

    SkillTemplate m_Skill;

    Transform m_lock;

    /// <summary>
    /// OnSkill sets it to whether the CurSkill status is NONE or END, and the level handler forces
    /// it false while locked; it decides whether a click sends a purchase request and whether the
    /// price widgets show.
    /// </summary>
    bool m_canBuy = false;  // 币是否足够
    /// <summary>
    /// True means the stored equipment level is below m_Skill.unlockLevel.
    /// </summary>
    bool m_Locked = false;

    /// <summary>
    /// 技能是否解锁
    /// </summary>
    public bool IsLocked
    {
        get
        {
            return m_Locked;
        }
    }

    /// <summary>
    /// mSkillShow, m_skillCanUse and m_skillCanClick must already be assigned when this runs,
    /// because their children are looked up here. Clicks on the root and on m_skillCanClick both go
    /// to OnCLickSKill.
    /// </summary>
    void Awake()
    {
        m_skillIcon = this.transform.FindChild("icon").GetComponent<UISprite>();
        m_CD = this.transform.FindChild("CD").GetComponent<UISprite>();
        m_time1 = this.transform.FindChild("Time").GetComponent<UILabel>();

        m_lock = transform.FindChild("lock");
        m_price = transform.FindChild("price").GetComponent<UILabel>();

        m_priceIcon = this.transform.FindChild("priceIcon").GetComponent<UISprite>();

        // The local player is cached once, and every chair comparison below uses this reference.
        m_player = GameMgr.Instance().Self;
        Utils.Register(UIGameMsgType.UINotify_Refresh_SKill, this, OnSkill);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Level_Change, this, OnEquipmengLevelChange);
        Utils.Register(UIGameMsgType.UINotify_Equipment_Skill_Change, this, OnSkillChange);
        Utils.Register(UIGameMsgType.UINotify_Skill_Bullet, this, OnSKillFire);

        Utils.Register(UIGameMsgType.UINotify_Fresh_Time, this, OnSkillTime);

        Utils.OnClickNoScale(transform, OnCLickSKill,EN_MUSIC_TYPE.MUSIC_001_BUTTON);


        m_time = m_skillCanUse.FindChild("Time").GetComponent<UILabel>();
        m_rate = m_skillCanUse.FindChild("Rate").GetComponent<UILabel>();
        m_des = m_skillCanUse.FindChild("Des").GetComponent<UILabel>();

        Utils.OnClick(m_skillCanClick.transform, OnCLickSKill, EN_MUSIC_TYPE.MUSIC_001_BUTTON);


        m_skillCanClickIcon = m_skillCanClick.FindChild("icon").GetComponent<UISprite>();

        Utils.ForEach(4, (i) =>
        {
            m_tfShow[i] = mSkillShow.FindChild(i.ToString()).GetComponent<UISprite>();
        });
       

    }

    /// <summary>
    /// Copies each tick of the BULLETSKILL clock into both time labels and ignores every other
    /// clock type. When the seconds left reach zero or below, it broadcasts the auto-skill message.
    /// </summary>
    private void OnSkillTime(object obj)
    {
        if(!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        Clock c = (Clock)obj;

        if (c.Key != EN_CLOCK_TYPE.BULLETSKILL)
        {
            return;
        }

        string s = c.leftSecond.ToString();
        m_time.text = s;
        m_time1.text = s;

        if (c.leftSecond <= 0)
        {
            Utils.Notify(UIGameMsgType.UINotify_AutoSkill, null);
        }
    }

    /// <summary>
    /// Plays the shooter's voice line and shows the bullet's icon at that seat for six seconds. It
    /// returns early when CheckUserPlayerChairId is true for the bullet's chair, or when that chair
    /// has no player.
    /// </summary>
    private void OnSKillFire(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        Bullet bullet = (Bullet)obj;

        if (GameMgr.Instance().CheckUserPlayerChairId(bullet.ChairId))
        {
            return;
        }

        if (!GameMgr.Instance().HasPlayer(bullet.ChairId))
        {
            return;
        }

        Player p = GameMgr.Instance().GetPlayer(bullet.ChairId);
        // Sex 0 picks soundBoy; any other value picks soundGirl.
        MusicMngr.Instance().Play(p.Sex == 0 ? bullet.Data.soundBoy:bullet.Data.soundGirl, false);

        //检查是否需要旋转
        if (GameMgr.Instance().IsRotated)
        {
            // On a rotated table, chairs are shifted by 2 to reach the slot on screen: chair 3
            // shows in slot 1, and chair 0 shows in slot 2.
            if (bullet.ChairId > 1)
            {
                StartCoroutine(Show(bullet.ChairId - 2, bullet.Data));
            }
            else
            {
                StartCoroutine(Show(bullet.ChairId + 2, bullet.Data));
            }
        }
        else
        {
            StartCoroutine(Show(bullet.ChairId, bullet.Data));
        }
    }

    /// <summary>
    /// Each enable empties the cooldown fill and hides all four seat icons.
    /// </summary>
    void OnEnable()
    {
        m_CD.fillAmount = 0;

        //显示技能初始化
        Utils.ForEach(4, (i) => {

            Utils.SetActive(m_tfShow[i], false);
        });
    }

    /// <summary>
    /// Stops the BULLETSKILL clock while the button is hidden; OnSkill creates it again on the next
    /// CLICK refresh.
    /// </summary>
    void OnDisable()
    {
        Clock.StopClock(EN_CLOCK_TYPE.BULLETSKILL);
    }

    /// <summary>
    /// Does nothing for a null template. Otherwise it sets the slot sprite to activePic, sizes it
    /// pixel-perfect, shows it, waits six seconds and hides it again.
    /// </summary>
    IEnumerator Show(int chairId, BulletTemplate bt)  //显示子弹属性
    {
        if (bt == null)
        {
            yield break;
        }

        m_tfShow[chairId].spriteName = bt.activePic;

        m_tfShow[chairId].MakePixelPerfect();
        
        Utils.SetActive(m_tfShow[chairId], true);
        yield return new WaitForSeconds(6);
        Utils.SetActive(m_tfShow[chairId], false);
    }


    /// <summary>
    /// 武器等级发生变化时的响应。
    /// </summary>
    /// <param name="o">玩家装备。</param>
    private void OnEquipmengLevelChange(object o)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (o == null)
        {
            return;
        }

        // Only the player's current weapon template counts; changes to any other equipment are
        // ignored.
        Equipment e = (Equipment)o;

        if (e.IemTemplate.TemplateId != m_player.Equipment.IemTemplate.TemplateId)
        {
            return;
        }

        // Reads the stored level for this template and compares it with m_Skill.unlockLevel, so
        // m_Skill must already be set. For example, level 4 with unlockLevel 5 locks the button.
        int level = Equipments.Instance().Data[e.IemTemplate.TemplateId].EquipmentLevel;
        m_Locked = level < m_Skill.unlockLevel;

        // 是否解锁
        Utils.SetActive(m_lock, m_Locked);

        if (m_Locked)
        {
            m_canBuy = false;
        }
        else
        {
            // When the button is unlocked but the status is ACTIVE or CLICK, m_canBuy keeps its
            // earlier value.
            BulletSkillMessage bsm = GameMgr.Instance().Self.CurSkill;
            if (bsm.curType == EN_SKILL_STATUS.NONE || bsm.curType == EN_SKILL_STATUS.END)
            {
                m_canBuy = true;
            }
        }

        Utils.SetActive(m_price, m_canBuy);
        Utils.SetActive(m_priceIcon, m_canBuy);
    }

    /// <summary>
    /// Called by name from the iTween ValueTo in OnCLickSKill; t goes linearly from 1 to 0 over one
    /// second.
    /// </summary>
    private void CallOnUpdate(float t)
    {
        m_CD.fillAmount = t;
    }

    /// <summary>
    /// Sets the fill to exactly 0 at the end, so the 0.05 check in OnCLickSKill passes on the next
    /// click.
    /// </summary>
    private void CallOnComplete()
    {
        m_CD.fillAmount = 0;
    }

    /// <summary>
    /// Picks a branch by state. Locked shows an error pop. ACTIVE moves to CLICK and broadcasts a
    /// refresh. CLICK shows an in-use pop. Any other status tries a purchase, but only when the
    /// cooldown fill is at or below 0.05. The fill restarts at 1 and drains over one second before
    /// m_canBuy is checked, so any click in roughly the next 0.95 seconds gets the too-fast pop,
    /// even when no request was sent.
    /// </summary>
    private void OnCLickSKill(GameObject go)
    {
        if (m_Locked)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SkillLevelUpError_3");
            return;
        }

        BulletSkillMessage bsm = GameMgr.Instance().Self.CurSkill;
        if (bsm.curType == EN_SKILL_STATUS.ACTIVE)  //当技能可用
        {
            bsm.curType = EN_SKILL_STATUS.CLICK;
            Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, m_player.ChairId);
        }
        else if (bsm.curType == EN_SKILL_STATUS.CLICK)  //当技能正在使用
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SKILL_01");
        }
        else if (m_CD.fillAmount <= 0.05f)//当购买技能倒计时变为0
        {
            //开始倒计时CD
            iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "CallOnUpdate", "oncomplete", "CallOnComplete"));

            // 是否可以购买技能
            if(m_canBuy)
            {
                //请求购买技能
                SimpleJson.JsonObject jo = new SimpleJson.JsonObject();
                // The request carries the table, chair, room and skill IDs. The callback runs when
                // the reply arrives and then writes to the bsm captured here.
                jo["tableID"] = GameMgr.Instance().TableId;
                jo["chairID"] = m_player.ChairId;
                jo["roomID"] = GameMgr.Instance().RoomId;
                jo["skillID"] = m_Skill.ID;

                Debuger.Log("@SkillSystem = buySkill Request" + jo);
                MonoSingleton<Net>.Instance().Request(RequestPro.buySkill, jo, (js) =>
                    {
                        Debuger.Log("@SkillSystem = buySkill CallBack" + js);
                        buyGunSkill recv = new buyGunSkill(js);
                        if (recv.AnalysisDone)
                        {
                            // Result 0 puts the bought skill straight into CLICK, with rate 0 and
                            // isGetFromBuy set, so OnSkill hides the rate label and shows the buy
                            // text.
                            if (recv.result == 0) //购买状态正确,并马上使用                                 
                            {
                                bsm.skillId = m_Skill.ID;
                                bsm.skillRate = 0;
                                bsm.curType = EN_SKILL_STATUS.CLICK;
                                bsm.isGetFromBuy = true;
                                Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, m_player.ChairId);
                            }
                            else if (recv.result == -9)//已经被其他玩家激活
                            {
                                // For result -9, a skill ID above 0 that is not released is
                                // adopted in CLICK status and a reuse pop shows. Otherwise the pop
                                // key is built from the result, giving TEXT_BUY_SKILL_-9.
                                if (recv.skillID > 0 && recv.isRelease == false)   //被其他用户激活,并激活状态为使用中
                                {
                                    bsm.skillId = recv.skillID;
                                    bsm.curType = EN_SKILL_STATUS.CLICK;

                                    Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, m_player.ChairId);
                                    Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_BUY_SKILL_REUSE");
                                }
                                else  //激活状态为购买中
                                {
                                    Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_BUY_SKILL_{0}", recv.result));
                                }
                            }
                            else    //购买过程出现异常
                            {
                                // Result -8 also opens the diamond recharge view before the pop.
                                // Every other failing code maps to the TEXT_BUY_SKILL_ key with
                                // the same number.
                                if (recv.result == -8)
                                {
                                    Utils.Notify(UIGameMsgType.UINotify_Open_RechargeView, CHARGE_TYPE.Diamod);
                                }
                                Singleton<UIPopsMgr>.Instance().CreateNormalPop(string.Format("TEXT_BUY_SKILL_{0}", recv.result));
                            }
                        }
                        else
                        {
                            // Shown when the reply could not be parsed.
                            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SKILL_02");
                        }
                }, true, true, string.Empty, null, 60);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_TOO_FAST");
            }

        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_TOO_FAST");
        }        
    }

    /// <summary>
    /// Rebuilds the panel from CurSkill whenever a refresh message names the local player's chair.
    /// CLICK shows the in-use panel and creates a SKILLTIME clock; ACTIVE shows the clickable ring
    /// and stops the clock; any other status hides both panels and stops the clock.
    /// </summary>
    private void OnSkill(object obj)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        if (obj == null)
        {
            return;
        }

        // The payload must be a boxed int chair ID; any other type makes this cast throw.
        int chairId = (int)obj;

        if (chairId != m_player.ChairId)
        {
            return;
        }

        BulletSkillMessage bsm = GameMgr.Instance().Self.CurSkill;

        if (bsm.curType == EN_SKILL_STATUS.CLICK)   //技能正在进行 技能购买倒计时
        {
            // 这里是使用状态下  激活圈不能点击
            Utils.SetActive(m_skillCanClick, false);

            // 这里是使用状态下
            Utils.SetActive(m_skillCanUse, true);    
            m_time1.gameObject.SetActive(true);
            string s = SKILLTIME.ToString();
            m_time.text = s;
            m_time1.text = s;

            // A skill that was not bought shows its rate: skillRate when above 0, otherwise the
            // template's skillBet. For example, skillRate 0 with skillBet 3 shows 3.
            if (bsm.isGetFromBuy == false)
            {
                Utils.SetActive(m_rate, true);
                if (bsm.skillRate > 0)
                {
                    m_rate.text = bsm.skillRate.ToString();
                }
                else
                {
                    m_rate.text = m_Skill.skillBet.ToString();
                }

                m_des.text = Localization.Get("TEXT_SKILL_TRIGGER");
            }
            else
            {
                Utils.SetActive(m_rate, false);
                m_des.text = Localization.Get("TEXT_SKILL_BUY");
            }

            // This clock's ticks reach OnSkillTime, which updates both labels and posts the
            // auto-skill message at zero.
            Clock.CreateClock(EN_CLOCK_TYPE.BULLETSKILL, UIBullectSKill.SKILLTIME, null, null, null);
        }
        else if (bsm.curType == EN_SKILL_STATUS.ACTIVE) //技能激活
        {
            Utils.SetActive(m_skillCanClick, true);

            Utils.SetActive(m_skillCanUse, false);      
            m_time1.gameObject.SetActive(false);
            Clock.StopClock(EN_CLOCK_TYPE.BULLETSKILL);
        }
        else
        {
            // 这里是未使用状态下
            Utils.SetActive(m_skillCanClick, false);
            Utils.SetActive(m_skillCanUse, false);          
            m_time1.gameObject.SetActive(false);
            Clock.StopClock(EN_CLOCK_TYPE.BULLETSKILL);
        }

        // Worked out from the status alone, whatever the lock state.
        m_canBuy = bsm.curType == EN_SKILL_STATUS.END || bsm.curType == EN_SKILL_STATUS.NONE;
        Utils.SetActive(m_price, m_canBuy);
        Utils.SetActive(m_priceIcon, m_canBuy);
    }

    /// <summary>
    /// Reloads the skill from the equipped weapon and does nothing when the weapon has no skill or
    /// its ID is not a known skill template. Otherwise it sets m_Skill, reapplies the lock through
    /// the level handler, copies the icon, fills the price, resets CurSkill to NONE and broadcasts
    /// a refresh.
    /// </summary>
    private void OnSkillChange(object o)
    {
        if (Singleton<GameMgr>.Instance().Self.Equipment.SKill != null)
        {
            int skillId = Singleton<GameMgr>.Instance().Self.Equipment.SKill.ID;

            if (FrameWork.TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic.CheckID(skillId))
            {
                // Cleared before the level handler runs, because that handler sets it true only
                // when the button is unlocked and the status is NONE or END.
                m_canBuy = false;

                m_Skill = FrameWork.TemplateMgr<SkillTemplateMgr, SkillTemplate>.Dic[skillId];

                OnEquipmengLevelChange(m_player.Equipment);

                m_skillCanClickIcon.spriteName = m_skillIcon.spriteName = m_Skill.skillIcon;
                Utils.SetActive(m_skillCanUse, false);
                Utils.SetActive(m_skillCanClick, false);

                // Each price entry maps an item ID key to an amount; with several entries, the
                // last one iterated is what stays shown.
                Utils.ForEach(m_Skill.price, (string k, object v) => {

                    Item item = new Item(Utils.TryParseInt(k), Utils.TryParseInt(v));

                    m_price.text = v.ToString();
                    Utils.SetIcon(m_priceIcon, item);

                });

                BulletSkillMessage bsm = GameMgr.Instance().Self.CurSkill;
                // With the status reset to NONE, the refresh that follows hides both panels and
                // shows the price.
                bsm.curType = EN_SKILL_STATUS.NONE;

                Utils.Notify(UIGameMsgType.UINotify_Refresh_SKill, m_player.ChairId);
                Equipments.Instance().IsSkilling = false;
            }
        }
    }
}
