/*
 * Base for boss-part visual effects; BossPartEffect does nothing unless overridden.
 */
using UnityEngine;

public abstract class BossPartEffectObj : MonoBehaviour {

    public virtual void BossPartEffect() {

    }

}
