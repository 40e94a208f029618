/*
 * Plays the bull demon king's death. A three-second tween drives the _Increase shader value on the
 * Lie sprite from 0 to 4. Meanwhile a coroutine spawns the boss explosion halfway through and
 * shakes the main camera as the tween ends. When the tween completes, the shader value is reset.
 * Two seconds later the parent sprite is made transparent and the explosion is handed back to the
 * effect manager. Start must have run before BullDeathPlayEffect, because it caches the sprites
 * and the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

public class BullDemonDeath : MonoBehaviour {

    SpriteRenderer spriteLie;
    SpriteRenderer spriteBullDemonKing;
    ParticleSystem particleOnObj;
    Transform bossParticle;

    private float startNum = 0.0f;
    private float endNum = 4.0f;

    GameObject shakeCamera;

	// Use this for initialization
	void Start () {
        spriteLie = gameObject.transform.FindChild("Lie").GetComponent<SpriteRenderer>();
        // GetComponentInParent checks this object first and then walks up, so this is the nearest
        // SpriteRenderer at or above it.
        spriteBullDemonKing = gameObject.transform.GetComponentInParent<SpriteRenderer>();

        shakeCamera = Camera.main.gameObject;
	}

    public void BullDeathPlayEffect()
    {       
        //执行动画
        iTween.ValueTo(gameObject, iTween.Hash("from", startNum, "to", endNum, "time", 3.0f, "easetype", iTween.EaseType.easeInCubic, "onupdate", "CallOnEveryUpdate", "oncomplete", "CallOnComplete"));
        StartCoroutine(StartParticle());
    }

    void CallOnEveryUpdate(float value)
    {
        spriteLie.material.SetFloat("_Increase", value);
    }

    IEnumerator StartParticle()
    {
        yield return new WaitForSeconds(1.5f);
        //创建粒子        
        //停在动画开始位置
        bossParticle = EffectMngr.Instance().CreateBossEffect(EN_PREFAB_TYPE.BOSSDEADEXPLOSION, spriteLie.transform.position, spriteLie.transform);

        if (bossParticle == null)
        {
            Debuger.Log("bullDeath can not find particle");
            yield break;
        } 

        //临时特效
        particleOnObj = bossParticle.GetComponent<ParticleSystem>();
        particleOnObj.Stop();
        particleOnObj.Play();

        // Only direct children are started here; the root system was already restarted above with
        // Stop and then Play.
        for (int i = 0; i < bossParticle.childCount; i++)
        {
            particleOnObj = bossParticle.GetChild(i).GetComponent<ParticleSystem>();
            particleOnObj.Play();           
        }

        yield return new WaitForSeconds(1.5f);

        //震动摄像机
        iTween.ShakePosition(shakeCamera, new Vector3(0.1f, 0.1f, 0.0f), 2.0f);

    }

    void CallOnComplete()
    {
        spriteLie.material.SetFloat("_Increase", 0.0f);
        //浏览动画执行完后 bull消失
        StartCoroutine(FadeSprite());       
    }  

    //bull消失
    IEnumerator FadeSprite()
    {
        yield return new WaitForSeconds(2);
        Color changeColor = spriteBullDemonKing.color;
        changeColor.a = 0.0f;
        spriteBullDemonKing.color = changeColor;

        //4秒后 删除粒子
        EffectMngr.Instance().RemoveFromList("ParticlePool", bossParticle, 4);
    }

}
