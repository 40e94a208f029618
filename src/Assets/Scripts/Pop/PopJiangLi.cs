/*
 * Shows a reward popup and counts up the amount it awards. Awake resolves every child by path, so
 * it must run before StartPop. StartPop picks the title and backing sprite names by reward type,
 * plays at most one particle effect chosen by type and room id, and resets the loop lights. It
 * then replays every UITweener under the object and starts NumEffect. NumEffect rolls the label up
 * digit by digit and mirrors the count times LastFullScreenBombRate into the coin-add label. It
 * then holds, plays the root TweenScale in reverse and stops the particles.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using FrameWork;

public class PopJiangLi : MonoBehaviour
{
    #region Private Field

    private Transform m_labelObj;
    private UILabel m_label;
    private UILabel m_ScoreAdd;
    private Transform m_bgLight;
    private TweenScale m_starScale;
    private UISprite m_up1;
    private UISprite m_up2;
    private UISprite m_down;
    private UISprite m_name;
    private ParticleSystem m_particle;
    private ParticleSystem m_particle_YiYeBaoFu;
    private ParticleSystem m_particle_Nuclear;
    private Transform m_loopLight;
    /// <summary>
    /// Direct children of LoopLight in sibling order, collected in Awake. InitLoopLight resets
    /// their scale before each pop.
    /// </summary>
    List<Transform> m_loopLightList = new List<Transform>();
    private Transform m_fenXiang;
    private Transform mCoinAddTf;
    #endregion
    #region Unity内置函数

    void Awake()
    {
        m_bgLight = transform.Find("BgLight");
        m_labelObj = transform.Find("Label");
        m_label = m_labelObj.GetComponent<UILabel>();
        m_ScoreAdd = transform.Find("CoinAdd/addNum").GetComponent<UILabel>();
        mCoinAddTf = transform.Find("CoinAdd").transform;
        m_up1 = transform.Find("Up1").GetComponent<UISprite>();
        m_up2 = transform.Find("Up2").GetComponent<UISprite>();
        m_down = transform.Find("Down2").GetComponent<UISprite>();
        m_name = transform.Find("Name").GetComponent<UISprite>();

        m_fenXiang = transform.Find("FenXiang");
        // The share button is hidden again in OnEnable and when it is clicked.
        UIEventListener.Get(m_fenXiang.gameObject).onClick = FenXiang;

        m_loopLight = transform.Find("LoopLight");
        m_loopLightList.Clear();
        for (int i = 0; i < m_loopLight.childCount; i++)
        {
            m_loopLightList.Add(m_loopLight.GetChild(i));
        }
        m_particle = transform.Find("Particle").GetComponent<ParticleSystem>();
        m_particle_YiYeBaoFu = transform.Find("Particle_Yiyebaofu").GetComponent<ParticleSystem>();
        m_particle_Nuclear = transform.Find("Particle_Nuclear").GetComponent<ParticleSystem>();
    }

   

    #endregion

    #region 接口函数

    /// <summary>
    /// Num defaults to 1000. A type outside the four cases keeps the sprite names left by the
    /// previous pop.
    /// </summary>
    public void StartPop(FrameWork.PopJiangLiEnum type,int Num = 1000)
    {
        switch (type)
        {
            case PopJiangLiEnum.FaDaLe:
                m_name.spriteName = "ZhuanQian_Zi_B";
                m_up1.spriteName = "ZhuanQian_BG_A2";
                m_up2.spriteName = "ZhuanQian_BG_A2";
                m_down.spriteName = "ZhuanQian_BG_B3";
                break;
            case PopJiangLiEnum.ZhuanQianLe:
                m_name.spriteName = "ZhuanQian_Zi_A";
                m_up1.spriteName = "ZhuanQian_BG_A2";
                m_up2.spriteName = "ZhuanQian_BG_A2";
                m_down.spriteName = "ZhuanQian_BG_B3";
                break;
            case PopJiangLiEnum.ZhuanFanLe:
                m_name.spriteName = "ZhuanQian_Zi_C";
                m_up1.spriteName = "ZhuanQian_BG_C2";
                m_up2.spriteName = "ZhuanQian_BG_C2";
                m_down.spriteName = "ZhuanQian_BG_C3";
                break;
            case PopJiangLiEnum.YiYeBaoFu:
                m_name.spriteName = "ZhuanQian_Zi_D";
                m_up1.spriteName = "ZhuanQian_BG_D2";
                m_up2.spriteName = "ZhuanQian_BG_D2";
                m_down.spriteName = "ZhuanQian_BG_D1";
                break;
        }

        // Only YiYeBaoFu counts as abundant. It picks the particle set and does not change the
        // sprites.
        bool isAbundant = type == PopJiangLiEnum.YiYeBaoFu;//判断是不是一夜暴富
        PlayParticle(isAbundant);

        Utils.ResizeSprit(m_name, 290, 290);


        InitLoopLight();
        // Replays every tweener under the root, including the root TweenScale that NumEffect later
        // plays in reverse.
        Utils.GetAllComponents<UITweener>(transform, null).ForEach(t =>
        {
            t.Replay();
        });

        StartCoroutine(NumEffect(Num));
    }

    /// <summary>
    /// Turns all three systems off first, so at most one plays. Abundant in room 1070 plays
    /// Nuclear, and abundant elsewhere plays YiYeBaoFu. Not abundant plays the plain particle
    /// except in room 1070, where nothing plays. Stop before Play restarts an effect from its
    /// start.
    /// </summary>
    private void PlayParticle(bool isAbundant)
    {
        m_particle.gameObject.SetActive(false);
        m_particle_YiYeBaoFu.gameObject.SetActive(false);
        m_particle_Nuclear.gameObject.SetActive(false);

        if (isAbundant)
        {
            if (GameMgr.Instance().RoomId == 1070)
            {
                m_particle_Nuclear.gameObject.SetActive(true);
                m_particle_Nuclear.Stop();
                m_particle_Nuclear.Play();
            }
            else
            {
                m_particle_YiYeBaoFu.gameObject.SetActive(true);
                m_particle_YiYeBaoFu.Stop();
                m_particle_YiYeBaoFu.Play();
            }
        }
        else
        {
            if (GameMgr.Instance().RoomId != 1070)
            {
                m_particle.gameObject.SetActive(true);
                m_particle.Stop();
                m_particle.Play();
            }
        }

    }

    #endregion
    #region 私有函数

    /// <summary>
    /// Splits n into decimal digits, then shows ten steps that raise each displayed digit toward
    /// its target.
    /// </summary>
    IEnumerator NumEffect(int n)
    {
        int length = n.ToString().Length;
        int[] code = new int[length];
        int[] codeTemp = new int[length];
        int temp = n;
        for (int i = 0; i < length; i++)
        {
            // code[i] is the digit in the 10^i place, found as (n mod 10^(i+1)) div 10^i. For
            // example, 305 gives code = [5,0,3].
            if (i == 0) code[i] = temp % Mathf.FloorToInt(Mathf.Pow(10, (i + 1)));
            else
            {
                int tempNum = temp % Mathf.FloorToInt(Mathf.Pow(10, (i + 1)));
                code[i] = tempNum / Mathf.FloorToInt(Mathf.Pow(10, (i)));
            }
            codeTemp[i] = 0;
        }
        // Each step raises every unfinished digit by one. A digit is at most 9, so all digits land
        // by step 9 and step 10 repeats the final value. Tracing 305: 101, 202, 303, 304, 305,
        // then 305 again.
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < length; j++)
            {
                if (codeTemp[j] < code[j])
                    codeTemp[j]++;
            }
            int sum = 0;
            for (int k = 0; k < codeTemp.Length; k++)
            {
                sum += codeTemp[k] * Mathf.FloorToInt(Mathf.Pow(10, k));
            }
            m_label.text = sum.ToString();
            // CoinAdd shows only when the product is positive. For example, a rate of 0 hides it
            // and leaves the label at 0.
            Utils.SetActive(mCoinAddTf, sum * EffectMngr.Instance().LastFullScreenBombRate > 0);
            m_ScoreAdd.text = (sum * EffectMngr.Instance().LastFullScreenBombRate).ToString();

            // Ten steps of 0.1 s make the count-up last about one second.
            yield return new WaitForSeconds(0.1f);
        }
        // The count is cleared once counting ends. The popup then holds for one second before
        // shrinking out.
        EffectMngr.Instance().LastFullScreenBombCount = 0;
        yield return new WaitForSeconds(1.0F);
        TweenScale scaleTween = transform.GetComponent<TweenScale>();
        scaleTween.PlayReverse();

        m_particle.Stop();
        Utils.SetActive(m_particle, false);
        m_particle_YiYeBaoFu.Stop();
        Utils.SetActive(m_particle_YiYeBaoFu, false);
        m_particle_Nuclear.Stop();
        Utils.SetActive(m_particle_Nuclear, false);
    }


    /// <summary>
    /// Puts each loop light at half scale so its tweens start from the same size on every pop.
    /// </summary>
    void InitLoopLight()
    {
        for (int a = m_loopLightList.Count, i = 0; i < a; i++)
        {
            m_loopLightList[i].localScale = Vector3.one * 0.5f;
        }
    }

    void OnDisable()
    {
        this.StopCoroutine(NumEffect(3));
        m_particle.Stop();
        m_particle_YiYeBaoFu.Stop();

    }

    void OnEnable()
    {
        m_fenXiang.gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the share button, logs, then calls ResourceMgr.GetScreen. The obj argument is not
    /// read.
    /// </summary>
    public void FenXiang(object obj)
    {
        m_fenXiang.gameObject.SetActive(false);
        Debuger.Log("开始分享！！！！！！！！！！！");
        ResourceMgr.Instance().GetScreen();
    }
    #endregion
}
