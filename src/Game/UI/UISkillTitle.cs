/*
 * Shows a skill's title sprite in one of two modes and hides its own game object when done.
 * InitUseSkill plays an animator clip, particles and a sound, then hides the object after 2.5
 * seconds through a coroutine. InitFlyToIcon plays a voice clip, replays the scale tween and
 * particles, and moves the sprite down after a delay before hiding. Both modes first reset the
 * sprite's alpha, position and scale, which the previous run leaves changed.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class UISkillTitle : MonoBehaviour {


    private UISprite m_sp;
    private Animator m_am;
    private ParticleLayer m_pl;
    private TweenScale m_ts;

    public UISkillTitle()
    {
    }

    /// <summary>
    /// Local end position for the fly tween, 200 units below the start.
    /// </summary>
    private Vector3 m_vec3 = new Vector3(0,-200,0);

	// Use this for initialization
	void Awake () 
    {
        m_sp = transform.FindChild("Title").GetComponent<UISprite>();
        m_ts = transform.FindChild("Title").GetComponent<TweenScale>();
        m_am = transform.FindChild("Title").GetComponent<Animator>();
        m_pl = transform.FindChild("Pic").GetChild(0).GetComponent<ParticleLayer>();
        // Hides the title whenever the player quits the room.
        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, o => { gameObject.SetActive(false); });
	}


    /// <summary>
    /// 用技能的动画展示技能的名称
    /// </summary>
    public void InitUseSkill(BulletTemplate bt)
    {
        // The scale tween is turned off, so only the animator drives this mode.
        m_ts.enabled = false;
        m_sp.enabled = true;
        m_sp.alpha = 1;
        m_sp.spriteName = bt.activePic;
        m_sp.MakePixelPerfect();
        m_sp.transform.localPosition = Vector3.zero;
        m_sp.transform.localScale = Vector3.one;
        m_am.enabled = true;
        m_am.Play("VFX_ziti2");
        m_pl.Replay();
        MusicMngr.Instance().Play("Sounds/SkillSound/skillStar", false);
        StartCoroutine(Destory());
    }

    /// <summary>
    /// 在视频展示，展示后自动销毁
    /// </summary>
    private IEnumerator Destory()
    {
        yield return new WaitForSeconds(2.5f);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Stops a pending Destory when the object is disabled early, for example by the quit-room
    /// message.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    /// <summary>
    /// 飞向技能图标
    /// </summary>
    public void InitFlyToIcon(BulletTemplate bt)
    {
        // The voice clip follows the player's Sex field and is skipped for one language file
        // setting.
        if (FrameWork.Define.LAUGUAGEFILE != "Language_xj")
        {
            MusicMngr.Instance().Play(Singleton<GameMgr>.Instance().Self.Sex == 0 ? bt.soundBoy : bt.soundGirl);
        }
        m_sp.enabled = true;
        m_sp.alpha = 1;
        m_sp.spriteName = bt.activePic;
        m_sp.MakePixelPerfect();
        m_sp.transform.localPosition = Vector3.zero;
        m_sp.transform.localScale = Vector3.one;

        // The animator is turned off, so the tween and the fly move alone drive the sprite.
        m_am.enabled = false;
        m_ts.Replay();
        m_pl.Replay();
        // When the tween starts, the sprite drops to 0.01 alpha. It runs for 1 second after a
        // 3-second delay toward m_vec3 and hides the object when it completes.
        FlyTween.Build(m_sp.gameObject).FlyTweenSetType(FlyTweenType.LOCALPOSITON)
            .SetOnStart((g) => { 
                m_sp.alpha = 0.01f; 
            })
            .SetDelay(3f).SetTotalTime(1f).SetEndPos(m_vec3).
            SetOnComplete((g)=>{ 
                gameObject.SetActive(false); 
            }).Run();

    }
}
