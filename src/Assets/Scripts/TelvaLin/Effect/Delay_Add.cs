/*
 * Adds TimeDelay seconds to the start delay of every particle system on this object and its
 * children, then plays them.
 */
using UnityEngine;

public class Delay_Add : MonoBehaviour {

    public float TimeDelay;

    public ParticleSystem[] LiZi;
	// Use this for initialization

    public void  Awake() {
        
    
    }
	void Start () {

        LiZi = this.gameObject.GetComponentsInChildren<ParticleSystem>();

        foreach (ParticleSystem item in LiZi)
        {
            item.playOnAwake=true;
            // A 0.5 second start delay with TimeDelay 1 becomes 1.5 seconds.
            item.startDelay += TimeDelay;
            item.Play(); 
        }
        
        


	}
	
	// Update is called once per frame
	void Update () {



  
    }

    void bo()
    {
        foreach (ParticleSystem item in LiZi)
        {
            Invoke("bo",TimeDelay);
            item.Play();
        }
    }
}
