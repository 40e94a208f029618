/*
 * Animates a reward coin. WaitFlyTo first plays a short tween that bounces coins in a row for
 * eight or fewer, or scatters them into a ring for nine or more. After a computed wait,
 * CountSeconds moves the coin to its destination with iTween, and FlyToEnd plays the fish death
 * sound and hands the coin back to EffectMngr. FlyTo is a separate path that ends in
 * BossEffectFlyToEnd instead.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class FlyObj : MonoBehaviour {
	public AnimationCurve jumpType;
	public AnimationCurve roundType;

    bool _needMusic = false;
    int fishTp = -1;
    static float width = 0.45f;
    static float height = 0.45f;
    static float shake = 0.1f;
	/// <summary>
	/// Room 1070 gets no rotation and the "nuclear" animation; other rooms rotate 90 degrees and
	/// play "gold".
	/// </summary>
	public void WaitFlyTo( int coinnum , Vector3 pos , int index , Vector3 dest , int tp , bool needMusic = true)
	{
        _needMusic = needMusic;
		transform.localScale = new Vector3(0.36f,0.41f,1f);
		transform.eulerAngles = new Vector3(0f,0f,(Singleton<GameMgr>.Instance().RoomId == 1070 ? 0 : 90));

		GetComponent<Renderer>().sortingOrder = 1900;
		float waitTime = 0f;
        Vector3 sPos = Vector3.zero;
		TweenPosition tp1 = GetComponent<TweenPosition> ();
		if(coinnum <= 8)
		{
			// Row layout: coins sit 0.5 apart by index and hop up 1.2 units with a 0.05s stagger.
			// The final move starts 0.8s after each coin's own delay.
			sPos = pos + new Vector3(0.5f * index ,0f,0f);
			sPos.z = 0f;
			tp1.from = sPos;
			tp1.animationCurve = jumpType;
			tp1.to = sPos + new Vector3(0f,1.2f,0f);
			tp1.delay = index * 0.05f;
			tp1.duration = 0.95f;
			waitTime = 0.8f  + tp1.delay;
		}
		else if(coinnum >= 9)
		{
			// Ring layout: coinnum/15 is integer division, so 20 coins give h = 2. Each coin sits
			// at angle 360*index/coinnum with a random radius from 0.1 up to 0.1+h, and every coin
			// waits a fixed 1.8s.
			float h = Mathf.Floor(coinnum/15 + 1) * 1f;
			sPos = pos + Getpos(h , 360f * index / coinnum);
			sPos.z = 0f;
			tp1.from = pos;
			tp1.animationCurve = roundType;
			tp1.delay = 0f;
            tp1.to = sPos;
            tp1.duration = 0.5f;
			waitTime = 1.8f;
		}
		tp1.ResetToBeginning ();
		tp1.PlayForward ();

        tk2dSpriteAnimator bonesAnim = GetComponent<tk2dSpriteAnimator>();
        bonesAnim.Stop();
        string aniName = (Singleton<GameMgr>.Instance().RoomId == 1070 ? "nuclear" : "gold");
        if (coinnum >= 9)
        {
            // Ring coins start their animation at a random offset so they do not flash in step.
            bonesAnim.Play(aniName, Random.Range(0f, 0.35f));
        }
        else
        {
            bonesAnim.Play(aniName);
        }
        fishTp = tp;
        StartCoroutine(CountSeconds(waitTime, dest, Random.Range(0.8f, 1.2f), tp)); 
	}

    IEnumerator CountSeconds(float waitTime, Vector3 destination, float _time, int fisht)
    {
        yield return new WaitForSeconds(waitTime);
        // iTween calls FlyToEnd by name on this object when the move completes; the move lasts 0.8
        // to 1.2 seconds, chosen in WaitFlyTo.
        iTween.MoveTo(gameObject, iTween.Hash("position", destination, "time", _time, "easetype", iTween.EaseType.easeInSine, "oncomplete", "FlyToEnd"));
    }

    public void FlyTo(Vector3 destination, float time = 2f)
    {
        iTween.MoveTo(gameObject, iTween.Hash("position", destination, "time", time, "easetype", iTween.EaseType.easeInSine, "oncomplete", "BossEffectFlyToEnd"));
    }

    private void FlyToEnd() {

        // The death sound plays only for a positive fish type and when WaitFlyTo asked for music;
        // resetting to -1 stops a reused coin from replaying it.
        if(fishTp > 0 && _needMusic)
            MusicMngr.Instance().PlayAllKindsOfDieFish((FishType)fishTp);
        fishTp = -1;
        EffectMngr.Instance().RemoveCoin(this);
    }

    private void BossEffectFlyToEnd() {
        EffectMngr.Instance().RemoveFromList("BossEffectPools",gameObject.transform,1f);
    }

	/// <summary>
	/// A negative curRad (the default) picks a random angle in degrees.
	/// </summary>
	private Vector3 Getpos(float x , float curRad = -1f)
	{
		double r = .1 + Random.value * x;
		double rad = 0.00f;
		if (curRad < 0f)
		{
			rad = Random.value * 360f;
		}
		else
		{
			rad = curRad;
		}

		// Converts degrees to radians. For index 0, 180/0 in double is infinity, so r1 is 0 and
		// the coin sits on the +X axis.
		double r1 = Mathf.PI/(  180/rad);

		double newX = r*Mathf.Cos((float)r1);
		double newY = r*Mathf.Sin((float)r1);
		
		return new Vector3((float)newX,(float)newY,0f);
		
	}
}
