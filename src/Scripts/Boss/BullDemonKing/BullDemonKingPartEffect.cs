/*
 * Plays a boss part's dissolve-and-burst death. Awake sets the part sprite to sorting order 641,
 * full opacity and a _percent shader value of 0, then restarts the part particles and stops the
 * death particles. BossPartEffect tweens _percent from 0 to 1 over 0.2 s. 0.2 s after the tween
 * ends, the sprite is hidden and the death particles play, and 0.3 s later gold coins are shown
 * for the fish's hunter.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class BullDemonKingPartEffect : BossPartEffectObj
{

    Material mat;

    void Awake()
    {
        Transform partSprite = gameObject.transform.FindChild("Part");
        SpriteRenderer spriteObj = partSprite.GetComponent<SpriteRenderer>();
        spriteObj.GetComponent<Renderer>().sortingOrder = 641;
        // Reading material gives this renderer its own material instance, so _percent changes
        // affect only this part.
        mat = spriteObj.material;
        mat.SetFloat("_percent", 0.0f);

        Transform bullPartParticle = gameObject.transform.FindChild("bullPart");
        Transform bullDeadParticle = gameObject.transform.FindChild("deathParticle");
        bullPartParticle.GetComponent<ParticleSystem>().Stop();
        bullPartParticle.GetComponent<ParticleSystem>().Play();
        bullDeadParticle.GetComponent<ParticleSystem>().Stop();

        Color col = spriteObj.color;
        col.a = 1.0f;
        spriteObj.color = col;
    }
    public override void BossPartEffect()
    {
        Transform partSprite = gameObject.transform.FindChild("Part");
        mat = partSprite.GetComponent<SpriteRenderer>().material;

        Transform bullPartParticle = gameObject.transform.FindChild("bullPart");
        Transform bullDeadParticle = gameObject.transform.FindChild("deathParticle");
        bullPartParticle.GetComponent<ParticleSystem>().Stop();
        // iTween calls CallOnUpdate and CallOnComplete by name on this gameObject; the death
        // particle transform reaches CallOnComplete through oncompleteparams.
        iTween.ValueTo(gameObject, iTween.Hash("from", 0.0f, "to", 1.0f, "time", 0.2f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "CallOnUpdate","onupdatetarget",gameObject,"oncomplete","CallOnComplete","oncompleteparams",bullDeadParticle));

    }

    void CallOnUpdate(float value)
    {
        mat.SetFloat("_percent", value);
    }

    void CallOnComplete(Transform obj)
    {
        StartCoroutine(DeathParticleDelay(obj));
    }

    IEnumerator DeathParticleDelay(Transform obj)
    {
        
        yield return new WaitForSeconds(0.2f);
        // The sprite is hidden by zeroing its colour alpha rather than by deactivating it.
        Transform bullPartSprite = gameObject.transform.FindChild("Part");
        SpriteRenderer r = bullPartSprite.GetComponent<SpriteRenderer>();
        Color matColor = r.color;
        matColor.a = 0.0f;

        r.color = matColor;

        ParticleSystem objParticle = obj.GetComponent<ParticleSystem>();

        objParticle.Play();
        yield return new WaitForSeconds(0.3f);

        // A NormalFish on this same object supplies the hunterID the coins are credited to.
        NormalFish norfish = gameObject.GetComponent<NormalFish>();

        EffectMngr.Instance().ShowGoldCoin(4, gameObject.transform.position, norfish.hunterID, -1);

    }
}
