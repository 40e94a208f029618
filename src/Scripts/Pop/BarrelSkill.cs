/*
 * Holds a player's barrel skill. EnergySkill runs a timed energy mode. SetEnergyState shows the
 * energy model and starts a FlyTween: its start callback enters the mode with its visuals and half
 * the base shoot rate, and its completion leaves the mode. Reset forces the mode off. SetShootRate
 * sends the rate to the nuclear gun in room 1070 and to the barrel gun elsewhere, so the
 * SetEnergySkill overload used must match the room.
 */
using System;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
using Random = System.Random;

public class BarrelSkill
{
    #region field variable

    /// <summary>
    /// Set by SetPlayer. EnergySkill reads ChairId to match requests and to orient the name.
    /// </summary>
    protected Player m_player;

    #endregion

    #region interface function

    /// <summary>
    /// setplayer
    /// </summary>
    /// <param name="_player"></param>
    public virtual void SetPlayer(Player _player)
    {
        m_player = _player;
    }

    /// <summary>
    /// 重置数据
    /// </summary>
    public virtual void Reset()
    {
        
    }

    #endregion
}

public class EnergySkill : BarrelSkill
{
    #region field variable

    /// <summary>
    /// 变身炮模型
    /// </summary>
    private Transform m_barrelEnergy;
    private UIBarrel m_gunscript;
    private UINuclearGun m_nuclearGun;
    private bool m_isEnergyState;

    #endregion

    #region interface function

    /// <summary>
    /// init Energy skill
    /// </summary>
    /// <param name="_player"></param>
    /// <param name="_barrelEnergy"></param>
    /// <param name="_gunscript"></param>
    public void SetEnergySkill(Player _player, Transform _barrelEnergy, UIBarrel _gunscript)
    {
        SetPlayer(_player);
        m_barrelEnergy = _barrelEnergy;
        m_gunscript = _gunscript;
    }

    public void SetEnergySkill(Player _player, Transform _barrelEnergy, UINuclearGun _nuclearGun)
    {
        SetPlayer(_player);
        m_barrelEnergy = _barrelEnergy;
        m_nuclearGun = _nuclearGun;
    }

    /// <summary>
    /// True from the mode's start until its end or Reset. It stops SetEnergyState from starting a
    /// second run.
    /// </summary>
    public bool IsEnergyState
    {
        get { return m_isEnergyState; }
        set { m_isEnergyState = value; }
    }

    private void EnergyCountDownStart()
    {
        m_isEnergyState = true;
        m_barrelEnergy.gameObject.SetActive(true);
        Transform name = m_barrelEnergy.FindChild("Name");
        name.GetComponent<TweenPosition>().Replay();
        name.GetComponent<TweenAlpha>().Replay();
        // Lifts the particle to y = 10. Reset moves it back to zero.
        m_barrelEnergy.FindChild("Particle").localPosition = new Vector3(0, 10, 0);
        // In the normal view chairs 0 and 1 show the name upright and chairs 2 and 3 turn it 180°.
        // The rotated view swaps the two groups.
        if (!GameMgr.Instance().IsRotated)
            name.localEulerAngles = m_player.ChairId < 2 ? Vector3.zero : Vector3.forward * 180;
        else
            name.localEulerAngles = m_player.ChairId >= 2 ? Vector3.zero : Vector3.forward * 180;
        m_barrelEnergy.FindChild("Animation").GetComponent<UI2DSpriteAnimation>().framerate = 20;
        List<UITweener> uiTweeners =
            Utils.GetAllComponents<UITweener>(m_barrelEnergy, null);
        Utils.ForEach(uiTweeners.Count, i => { uiTweeners[i].Replay(); });
        // Passes half of Define.SHOOTRATE to the active gun. The end callback and Reset restore
        // the full value.
        SetShootRate(Define.SHOOTRATE * 0.5f);
    }

    private void EnergyCountDownEnd()
    {
        m_barrelEnergy.gameObject.SetActive(false);
        SetShootRate(Define.SHOOTRATE);
        m_isEnergyState = false;
    }

    /// <summary>
    /// The sound plays before the player and chair checks, so a call for any chair plays it.
    /// </summary>
    public void SetEnergyState(int chairId, float time)
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_023_CHANGEENGER, false);
        if (m_player == null) return;
        if (m_player.ChairId != chairId) return;
        if (!IsEnergyState)
        {
            Utils.SetActive(m_barrelEnergy, true);
            // Enters the mode after 0.2 s with a total time of time - 0.22. For example, time 10
            // gives 9.78.
            FlyTween.Build(m_barrelEnergy.gameObject).FlyTweenSetType(FlyTweenType.VALUE).SetDelay(0.2f).SetOnStart(
                    (g) => { EnergyCountDownStart(); })
                .SetTotalTime(time - 0.22f)
                .SetOnComplete((o) => { EnergyCountDownEnd(); })
                .Run();
        }
    }

    public override void Reset()
    {
        m_isEnergyState = false;
        m_barrelEnergy.FindChild("Particle").localPosition = Vector3.zero;
        m_barrelEnergy.gameObject.SetActive(false);
        SetShootRate(Define.SHOOTRATE);
    }

    #endregion

    private void SetShootRate(float rate)
    {
        if (GameMgr.Instance().RoomId == 1070)
        {
            m_nuclearGun.ChangeShootRate(rate);
        }
        else
        {
            m_gunscript.ChangeShootRate(rate);
        }
    }
}
