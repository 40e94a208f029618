/*
 * Counts a UILabel down by one each second after startToCount, then destroys its GameObject 0.3
 * seconds after the count reaches zero.
 */
using UnityEngine;
using System.Collections;

public class CountDown : MonoBehaviour {
    public bool m_startCount;
    private UILabel m_uiLabel;
    private float m_nowTime;
    private float m_fixRime;

    private float m_second;

    private float m_countNum = 10;



	// Use this for initialization
	void Awake () {
        this.m_uiLabel = this.gameObject.GetComponent<UILabel>();
	
	}
	
	// Update is called once per frame
	void Update () {

        if (m_startCount)
        {
             // Time accumulates until a full second has passed. The counter then drops by one and
             // the leftover fraction is discarded, so each step lasts at least one second.
             this.m_second+= (Time.deltaTime*1);
            if (this.m_second >= 1)
            {
                this.m_second = 0;
                this.m_countNum -= 1.0f;
                this.m_uiLabel.text = this.m_countNum.ToString();
            }

            if (this.m_countNum == 0)
            {
                this.m_startCount = false;
                DestoryCountDown(0.3f);
            }
        }

	}

    public void startToCount(float mTime = 10.0f)
    {
        this.m_startCount = true;
        // A starting value of 10 shows 10, 9, and so on down to 0 on the label.
        this.m_countNum = mTime;
        this.m_uiLabel.text = this.m_countNum.ToString();
        this.m_nowTime = Time.time;
    }

    public void DestoryCountDown(float timeDelay = 0)
    {
        StartCoroutine(DestoryCountDownDelay(timeDelay));
    }

    IEnumerator DestoryCountDownDelay(float m_time)
    {
        yield return new WaitForSeconds(m_time);
        Destroy(this.gameObject);
    }
}
