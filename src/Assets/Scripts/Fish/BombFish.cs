/*
 * Bomb fish whose sprite and collider sit on a child named "Fish". On death it plays a sound for
 * the bomb type, raises the draw order, stops movement and disables the collider. It then
 * optionally spawns an explosion or fix-screen effect and starts CountSecond. Hits tint the child
 * red for one second.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class BombFish : NormalFish
{
    private Transform m_transform;
    private Transform m_childFish;

    void Awake()
    {
        m_transform = transform;
        // The child "Fish" must exist, because every other method reads components from it.
        m_childFish = m_transform.FindChild("Fish");
        Listener();
    }
    protected override void  _doSwinAnim()
    {
        m_childFish.GetComponent<tk2dSpriteAnimator>().Play("swim");
        m_childFish.GetComponent<BoxCollider>().enabled = true;
        IsFishDead = false;
    }

    protected override void _doDieAnim(int _money)
    {
        if (FishType == FishType.local_Bomb)
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_020_LOCAL_BOMB);
        }

        if (FishType == FishType.fullScreen_Bomb)
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_021_FULLSCREEN_BOMB);
        }

        if (FishType == FishType.fixScreen_Bomb)
        {
            MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_018_FIXSCREEN_BOMB);
        }
        // isBomb is false here, so this path plays only the sound. The explosion effect and
        // fix-screen handling run only when OnDie is called with isBomb true.
        OnDie(FishType, _money, false);
    }

    public void OnDie(FishType type,int money,bool isBomb,float time = 0)
    {
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            // 1200 draws the dying fish above the 640-based swim orders set in _setFishLayer.
            m_childFish.GetComponent<tk2dSprite>().SortingOrder = 1200;
        }
        switch (type)
        {
            case FishType.local_Bomb:
                OnLocalBombExplode(money, isBomb);
                break;
            case FishType.fullScreen_Bomb:
                OnFullScreenBombExplode(money, isBomb);
                break;
            case FishType.fixScreen_Bomb:
                OnFixScreenBombExplode(money, isBomb,time);
                break;
        }
    }

    private void OnLocalBombExplode(int money,bool isBomb)
    {
        transform.GetComponent<hoMove>().Stop(); 
        // Disabled so the dying fish can't be hit again.
        m_childFish.GetComponent<BoxCollider>().enabled = false;
        if (isBomb)
        {
            EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.JuBu_ZhaDan, 2f, transform.position);
        }
        StartCoroutine(CountSecond(0f, money, 2f));
    }
    private void OnFullScreenBombExplode(int money,bool isBomb)
    {
        transform.GetComponent<hoMove>().Stop();
        m_childFish.GetComponent<BoxCollider>().enabled = false;
        if (isBomb)
        {
            EffectMngr.Instance().CreateLiLianChangEffect(LiLianChangEffect.QuanPing_ZhaDan, 2f, transform.position);
        }
        StartCoroutine(CountSecond(0f, money, 2f));
    }
    private void OnFixScreenBombExplode(int money,bool isBomb,float time = 0)
    {
        transform.GetComponent<hoMove>().Stop();
        m_childFish.GetComponent<BoxCollider>().enabled = false;
        if (isBomb)
        {
            FishPoolMngr.Instance().ProsFixScreenBombDie(time,transform.position);
        }
        StartCoroutine(CountSecond(0f, money, 2f));
    }
    protected override void _setFishLayer(int orderInLayer = 0)
    {
        // Example: FishDepth 3 and orderInLayer 1 give 640-30-2 = 608, so deeper or higher-order
        // fish draw lower.
        int sortL = 640 - FishConfig.FishDepth * 10 - orderInLayer * 2;
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().SortingOrder = sortL;
        }
    }

    protected override void _onHit()
    {
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            // Stopping by name first restarts the tint on each hit, so the red lasts one second
            // from the latest hit; StopCoroutine by string stops only coroutines started by name.
            StopCoroutine("OnHitDelay");
            StartCoroutine("OnHitDelay", 1f);
        }
    }

    IEnumerator OnHitDelay(float time)
    {
        if (m_childFish.GetComponent<tk2dSprite>())
        {
            m_childFish.GetComponent<tk2dSprite>().color = m_red;
            yield return new WaitForSeconds(time);
            m_childFish.GetComponent<tk2dSprite>().color = m_white;
        }
    }

    void OnEnable()
    {
        // Deactivation stops running coroutines, so a fish disabled mid-tint would stay red; this
        // resets it.
        m_childFish.GetComponent<tk2dSprite>().color = m_white;
    }
}
