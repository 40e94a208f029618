/*
 * Shows a floating score number at a world position. It scales the number by score, clamps it to a
 * fixed area, and tweens it half a unit along y. After one second it hands the object back to
 * EffectMngr's CoinPool list.
 */
using UnityEngine;
using System.Collections;
using FrameWork;

public class ScoreObj : MonoBehaviour {

    public void ScoreAnimation(bool isCritical, Vector3 pos, int mScore)
    {
        pos += new Vector3(0, 0.5f, 0);
        // Scale tiers are: below 500 gives 0.2, 500 to 1499 gives 0.3, 1500 to 1999 gives 1, and
        // 2000 or more gives 1.5. For example, 1200 gets 0.3.
        if (mScore < 500) transform.localScale = new Vector3(0.2f, 0.2f, 1);
        else if (mScore >= 500 && mScore < 1500) transform.localScale = new Vector3(0.3f, 0.3f, 1);
        else if (mScore >= 1500 && mScore < 2000) transform.localScale = Vector3.one;
        else transform.localScale = new Vector3(1.5f, 1.5f, 1);
        // Clamps after the 0.5 lift. For example, (7, 3) becomes (5.6, 2.9).
        pos.x = Mathf.Clamp(pos.x, -5.6f, 5.6f);
        pos.y = Mathf.Clamp(pos.y, -3f, 2.9f);
        transform.position = pos;
        if (GameMgr.Instance().IsRotated)
        {
            transform.Rotate(0,0,180);
        }
        GetComponent<TweenScale>().Replay();
        GetComponent<TweenPosition>().from = pos;
        GetComponent<TweenPosition>().to = pos + new Vector3(0, GameMgr.Instance().IsRotated ? -0.5f : 0.5f, 0);
        GetComponent<TweenPosition>().Replay();
        GetComponent<tk2dTextMesh>().text = mScore.ToString();
        transform.FindChild("critical").gameObject.SetActive(isCritical);
        StartCoroutine(DestroyScoreDelay());
    }

    void DestroyScore()
    {
        EffectMngr.Instance().RemoveFromList("CoinPool", transform, 0);
    }

    IEnumerator DestroyScoreDelay()
    {
        yield return new WaitForSeconds(1.0f);
        DestroyScore();
    }
}
