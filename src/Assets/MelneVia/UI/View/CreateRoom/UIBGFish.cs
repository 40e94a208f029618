/*
 * Animates one decorative background fish. Each FixedUpdate moves it along its own x axis, and
 * every 3 seconds it starts a small random turn. It is destroyed after 35 seconds, or when it
 * passes ±760 in x or ±400 in y, or rises above y = 10. Because OnDisable runs during destruction,
 * it restores the fish layer and calls the callback given to Init.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIBGfish : MonoBehaviour {

    private Transform m_transform;
    private float m_time;

    private Vector3 m_direction = Vector3.zero;//鱼移动的方向 右为1
    private int m_dir;
    private float m_speed;

    private int m_olderlayer;

    private Transform m_fish;

    private System.Action m_call;

    void Awake()
    {
        m_transform = transform;
        m_fish = m_transform.FindChild("Fish");
        m_fish.localEulerAngles = Vector3.zero;
        m_olderlayer = m_fish.gameObject.layer;

        // Layer 5 is Unity's built-in UI layer; the original layer is saved so OnDisable can
        // restore it.
        m_fish.gameObject.layer = 5;
        m_fish.gameObject.GetComponent<Renderer>().material.color = new Color(0, 0, 0, 0);
        m_transform.gameObject.layer = 5;
    }
	
    public void Init(int dir, float speed, System.Action call)
    {
       
        m_dir = dir;
        m_speed = speed;
        m_call = call;
        //给它设置层级（主要是考虑这个特效能在所有ui的上层显示）
        m_transform.FindChild("Fish").GetComponent<tk2dSprite>().SortingOrder = 0;
        //显示方向            
        if (m_dir == 1)
        {
            // (180, 0, 180) equals a 180° turn about y. Local x then points to world -x, so a fish
            // spawned at the right edge swims left.
            m_transform.localEulerAngles = new Vector3(180, 0, 180);
        }

        StartCoroutine(OnDestroyFish());
      
    }
	// Update is called once per frame
	void Update () 
    {
        if (m_transform.localPosition.y > 10)
        {
            DestroyObject(gameObject);
        }
	}

    IEnumerator OnDestroyFish()
    {
        // Lifetime cap of 35 seconds regardless of position.
        yield return new WaitForSeconds(35.0f);
        DestroyObject(gameObject);
        StopCoroutine("OnDestroy");
    }

    void OnDisable()
    {
        m_fish.gameObject.layer = m_olderlayer;
        // m_call must have been set by Init; the creator passes its counter decrement here.
        m_call();
        StopCoroutine("OnDestroy");
        GameObject.Destroy(gameObject);
    }



    void FishMove()//鱼游动
     {
        //鱼自己是会延自己转身后的方向前进
        m_transform.Translate(Time.deltaTime * m_speed, 0, 0);//鱼移动

        //判断鱼是否到边界
        if (m_transform.localPosition.x >= 760 || m_transform.localPosition.x <= -760 ||
            m_transform.localPosition.y >= 400 || m_transform.localPosition.y <= -400)
        {
            StopCoroutine("OnDestroy");
            DestroyObject(gameObject);          
        }
     }


    IEnumerator Turn()//转身
    {
        StopCoroutine("Turn");
        // The integer overload gives -10..9 degrees. Example: angle 5 gives steps of 0.1, 1.1,
        // 2.1, 3.1 and 4.1, 10.5° in total over five 0.05 s waits. Angle 0 makes one zero step.
        float angle = UnityEngine.Random.Range(-10, 10);
        float delta = angle / 50;
            if (angle > 0)//顺时针转身
            {
                while (delta <= angle)
                {
                    m_transform.Rotate(0, 0, delta);
                    delta++;
                    yield return new WaitForSeconds(0.05f);
                }
            }
            else//逆时针转身
            {
                while (delta >= angle)
                {
                    m_transform.Rotate(0, 0, delta);
                    delta--;
                    yield return new WaitForSeconds(0.05f);
                }
            }
    }



	void FixedUpdate () 
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so a turn starts roughly every 3
        // seconds of game time.
        m_time += Time.deltaTime;
        if (m_time > 3)
        {
            StartCoroutine(Turn());
            m_time = 0;
        }
        FishMove();           
	}
}
