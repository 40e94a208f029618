using UnityEngine;

public class MeiRenYuPartEffect : BossPartEffectObj
{
	// Use this for initialization
	void Awake () {
	
	}

    /// <summary>
    /// The empty body means these parts play no part effect of their own.
    /// </summary>
    public override void BossPartEffect()
    {
       
    }
}
