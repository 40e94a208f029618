/*
 * Drives one player's lock-on cannon skill. SelectFish raycasts the tap or click onto a fish, asks
 * the server to use the prop and records that fish as the target. SetLockState applies the
 * server's status notifications to isLockState and, for other players, to the target. CheckState
 * turns that state into visuals: with a live target and funds it shows the marker and the line,
 * then runs the callback; otherwise it shows the lock label and may raise out-of-funds prompts.
 * When lock state turns off after being on, Reset hides everything once.
 */
using System;
using FrameWork;
using SimpleJson;
using UnityEngine;


public class LockFishSkill : BarrelSkill
{
    /// <summary>
    /// The current target; IsLockFishActive clears it lazily once the fish dies, deactivates or
    /// leaves the screen.
    /// </summary>
    public NormalFish lockFish;
    /// <summary>
    /// Set only by SetLockState (status 0 sets it true, status 2 sets it false); CheckState draws
    /// nothing unless this is true.
    /// </summary>
    public bool isLockState = false;
    /// <summary>
    /// True while a live target is being tracked; CheckState uses it so that the out-of-funds
    /// prompts fire only when locking stops.
    /// </summary>
    public bool isLocking = false;
    private Transform m_lockFishLine;
    private Transform m_lockFishOnFish;
	private Transform m_lockFishLabel;
	/// <summary>
	/// Remembers that lock state was on, so CheckState calls Reset once when it turns off rather
	/// than on every call.
	/// </summary>
	private bool m_isEverLock = false;

	
	/// <summary>
	/// A getter with a side effect: a dead, inactive or off-screen target is dropped to null before
	/// the answer, so later reads of lockFish also see null.
	/// </summary>
	public bool IsLockFishActive
    {
        get
        {
            if (lockFish == null)
            {
                return false;
            }


            if (!lockFish.gameObject.activeInHierarchy || lockFish.IsFishDead || !lockFish.IsInScreen)
            {
                lockFish = null;
            }

            return lockFish!=null;
        }

    }

    /// <summary>
    /// Hides the three cached effect transforms instead of destroying them, so later calls can show
    /// them again, then clears the large-fish effect.
    /// </summary>
    private void DestoryLockTransform()
    {
       if (m_lockFishOnFish != null)
        {
            m_lockFishOnFish.gameObject.SetActive(false);
        }

       if (m_lockFishLine != null)
        {
            m_lockFishLine.gameObject.SetActive(false);
        }

		if (m_lockFishLabel != null)
		{
			m_lockFishLabel.gameObject.SetActive(false);
		}

		DestoryLockEffect ();
    }

	private void DestoryLockEffect()
	{
		FishPoolMngr.Instance().ClearLargeFish();
	}

    /// <summary>
    /// Any room id other than 1070 is funded by Money; room 1070 uses NuclearEnergy instead. The
    /// locked branch runs only when a live target exists and the relevant balance is above zero.
    /// For example, room 1070 with NuclearEnergy 0 takes the no-target path even if the fish is
    /// alive.
    /// </summary>
    public void CheckState(Action action, Transform shooter, bool isEnergy)
    {
        if (isLockState)
        {
			m_isEverLock = true;
            bool isMoney = Singleton<GameMgr>.Instance().RoomId != 1070;
            if (!IsLockFishActive || (isMoney && this.m_player.Money <= 0uL) || (!isMoney && m_player.NuclearEnergy <= 0uL))
            {


                if (m_player.IsPlayer)
                {
					// The label is created only when it is not already in the hierarchy, so
					// repeated calls reuse one instance.
					if (!Utils.CheckInHierarchy(m_lockFishLabel)) {
						m_lockFishLabel = EffectMngr.Instance().PropsEffect (FrameWork.PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGLABEL );
						m_lockFishLabel.localPosition = new Vector3 (0, -200, 0);
					} 

	                FishPoolMngr.Instance().CheckLargeFish();

                    // isLocking is cleared just below, so these prompts appear once when locking
                    // stops and not on every later call.
                    if (isLocking)
                    {
                        if (!isMoney && m_player.NuclearEnergy <= 0uL)
                        {
                            Utils.Notify(UIGameMsgType.UINotify_Switch_NuclearWarConvert,true);
                        }
                        if (isMoney && m_player.Money <= 0uL)
                        {
                            // Only regular rooms get a popup: the benefit popup while alms times
                            // remain, the bankrupt popup otherwise. Every money room still opens
                            // the gold recharge view.
                            if (Singleton<GameMgr>.Instance().IsInRegularRooms)
                            {
                                if (m_player.AlmsTimes > 0)
                                {
                                    Singleton<UIPopsMgr>.Instance().CreateBenefitPop();
                                }
                                else
                                {
                                    Singleton<UIPopsMgr>.Instance().CreateBankruptPop();
                                }

                            }
                            MonoSingleton<RechargeCommonApi>.Instance().SetChargeSelectView(CHARGE_TYPE.Gold);
                        }
                    }
                }

                this.isLocking = false;
                

                //隐藏锁定选择框
                if (Utils.CheckInHierarchy(m_lockFishOnFish))
                {
                    m_lockFishOnFish.gameObject.SetActive(false);

                }

                //隐藏锁定射线

                if (Utils.CheckInHierarchy(m_lockFishLine))
                {
                    m_lockFishLine.gameObject.SetActive(false);

                }
            }
            else
            {

                this.isLocking = true;
                // Each call with a live target clears the pool manager's large-fish effect and
                // hides the lock label shown in the no-target path.
                DestoryLockEffect();

				if (Utils.CheckInHierarchy(m_lockFishLabel))
				{
					m_lockFishLabel.gameObject.SetActive(false);
				}
                //锁定单独一条鱼


                if (!Utils.CheckInHierarchy(m_lockFishOnFish))
                {
                    m_lockFishOnFish = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LILIANCHANG_SUODINGONFISH);


                }

                // The marker is moved on every call, so it follows the fish as it swims.
                m_lockFishOnFish.position = lockFish.transform.position;



                if (!Utils.CheckInHierarchy(m_lockFishLine))
                {
                    m_lockFishLine = EffectMngr.Instance().PropsEffect(PropType.Lock_Fish, EN_PREFAB_TYPE.LOCKLINE);

                }
                // The shooter is a UI transform, so its position is converted to scene space; both
                // ends are set to z = 0 so the line lies in one plane.
                Vector3 startPos = EffectMngr.Instance().UiToScenePos(shooter.position);
                startPos.z = 0;

                Vector3 endPos = lockFish.transform.position;

                endPos.z = 0;

                m_lockFishLine.GetComponent<LockLine>().SetLockLine(startPos, endPos, isEnergy);

                // The callback runs only while a live target is held and funds remain.
                if (action != null)
                {
                    action();
                }

            }
        }
		else  if(m_isEverLock)//原本有，新状态没有
        {

			// Reached only on the first call after lock state turns off; m_isEverLock is cleared
			// below so that later calls skip this.
			Reset();


			m_isEverLock = false;
        }
    }

    /// <summary>
    /// Mobile platforms read the first touch, other platforms read the mouse. Only a Default-layer
    /// hit within 100000 units whose transform is tagged fish counts, and the NormalFish is read
    /// from that transform's parent.
    /// </summary>
    public void SelectFish()
    {
        Vector3 pos;
        if (Define.IsMovePlateform)
        {
            pos = Input.GetTouch(0).position;
        }
        else
        {
            pos = Input.mousePosition;
        }

        Ray ray = Camera.main.ScreenPointToRay(pos);//从摄像机发出到点击坐标的射线  
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, 100000, 1 << LayerMask.NameToLayer("Default")))
        {
            if (hitInfo.transform.tag == "fish")
            {

                NormalFish fishItem = hitInfo.transform.parent.GetComponent<NormalFish>();

                

                // A server request is sent only when the target changes; tapping the current
                // target again just reassigns the same fish.
                if (fishItem != lockFish)
                {
					// The lock sound is skipped when the language file is Language_xj.
					if (Define.LAUGUAGEFILE != "Language_xj") {
	                    MusicMngr.Instance().PlayUISound (EN_MUSIC_TYPE.MUSIC_031_PROPSUODING, false);
					}

                    Debuger.Log("@LockingUse:Send Locking Register");
                    JsonObject data = new JsonObject();

                    data["fishID"] = fishItem.FishId;

                    MonoSingleton<NetMgr>.Instance().RequestUseProps( 4011, 1, data);



                }
                lockFish = fishItem;


            }
        }
    }

    /// <summary>
    /// Status 0 turns lock state on, status 2 turns it off, and status 1 updates the target. Any
    /// other value, including the -1 default when status is missing, changes nothing.
    /// </summary>
    public void SetLockState(JsonObject obj)
    {
        Debuger.Log("@LockingUse:Get Locking Notify From Server:" + obj.ToString());
        int isActiveState = Utils.GetInt(obj, "status", -1);
        JsonObject lockFishObj = Utils.GetJson(obj, "data");

        if (isActiveState == 0)//state off
        {
            isLockState = true;
            Debuger.Log("@LockingUse:Stop of Locking" + m_player.ChairId);
        }
        else if (isActiveState == 1)
        {
            Debuger.Log("@LockingUse:Start of Locking" + m_player.ChairId);

            // The local player's target comes from SelectFish, so status 1 retargets only other
            // players, and only while their lock state is on.
            if (this.m_player.IsPlayer)
            {
                return;
            }

            if (!this.isLockState)
            {
                return;
            }

            // A fish id missing from the pool dictionary (or the -1 default) sets the target to
            // null rather than keeping the old one.
            int fishIid = Utils.GetInt(lockFishObj, "fishID", -1);

            if (FishPoolMngr.Instance().Fish_ID_Dictionary.ContainsKey(fishIid))
            {
                lockFish = FishPoolMngr.Instance().Fish_ID_Dictionary[fishIid].GetComponent<NormalFish>();
            }
            else
            {
                lockFish = null;
            }

        }
        else if (isActiveState == 2)
        {
            Debuger.Log("@LockingUse:End of Locking" + m_player.ChairId);
            isLockState = false;
        }
    }

    /// <summary>
    /// Hides the effects and stops tracking, but leaves lockFish and isLockState as they were.
    /// </summary>
    public override void Reset()
    {
        this.DestoryLockTransform();
        this.isLocking = false;
    }


}
