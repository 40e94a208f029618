/*
 * Drives one shadow copy of the bull that follows an iMove path. Its gray level comes from the
 * number in its name. Once checking is on, it hides its sprite when the mover reaches the point
 * after the one it was given, with 17 wrapping to 0. The shadow named BullShadow_1 also returns
 * the whole parent group to the effect manager. Checking starts at once when ShadowItemSet gets
 * true, and two seconds later in any case.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Bull shadow
/// </summary>
public class BullShadow : MonoBehaviour {

    iMove m_imove;
    int m_fadePoint;
    bool m_check;

    SpriteRenderer m_spriteRenderer;
    Material m_mat;

      GameObject m_bull;
      int m_comeIn=0;
	// Use this for initialization
	void Awake () {

        m_imove = this.gameObject.GetComponent<iMove>();
        m_spriteRenderer = this.gameObject.transform.GetChild(0).GetComponent<SpriteRenderer>();
        
        m_mat = m_spriteRenderer.material;

        string tempStr = this.gameObject.name;
        // The name is taken as BullShadow_ followed by a number, and Substring(11) takes that
        // number. The next line reduces to the number times 0.2, so BullShadow_3 gets a GrayScale
        // of 0.6.
        float tempCount = System.Convert.ToInt32(tempStr.Substring(11))*1.0f;
        

        tempCount=1-(1-tempCount*0.2f);
        m_mat.SetFloat("GrayScale", tempCount);  
	}

	// Update is called once per frame
	void Update () {

        if (m_check&&m_imove.currentPoint == m_fadePoint)
        {      
                this.m_comeIn+=1;
                m_comeIn = 0;

                Transform obj = gameObject.transform.GetChild(0);
                obj.gameObject.SetActive(false);

                if (this.gameObject.name == "BullShadow_1")
                {
                    Transform parentItem = this.gameObject.transform.parent;
                    EffectMngr.Instance().RemoveFromList("BossEffectPools", parentItem, 0);
                   
                }


        }
	}


    public void ShadowItemSet(bool m_set, int m_point,Transform bullObj)
    {
        m_check = m_set;
        m_fadePoint = m_point;
        m_fadePoint += 1;
        if (m_fadePoint > 17)
        {
            m_fadePoint = 0;
        }
        m_bull = bullObj.gameObject;
        StartCoroutine(ShadowItemSetDelay(2.0f));
    }

    IEnumerator ShadowItemSetDelay(float time = 2.0f)
    {
        yield return new WaitForSeconds(time);
        m_check = true;
    }
}
