/*
 * One icon in the reward grid. InitView fills the icon and an optional name-and-count label, then
 * UpAndDownFly waits 2.8 s and moves the icon to the destination over 1 s. FlyToEnd deactivates
 * it, which lets UIMatrixAward.CheckNum tell when every icon has finished.
 */
using System.Collections;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;

public class UIMatrixAwardItem : MonoBehaviour
{
    [NguiBufField(0)]
    UISprite m_spIcon;
    [NguiBufField(1)]
    UILabel m_labNum;
    [NguiBufField(2)]
    Transform m_tfNum;

    public Item m_item;
    public AnimationCurve jumpType;

    public void InitView(Item _item, bool showNum, int num, Vector3 endPos)
    {
        // Runs on every InitView, since pooled copies are reused.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_item = _item;

        Utils.SetIcon(m_spIcon, m_item, -1);
        m_spIcon.MakePixelPerfect();
        Utils.SetActive(m_tfNum, showNum);
        // Builds text such as the item name plus "x12" from the real total.
        if (showNum) m_labNum.text = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[m_item.ItemTemplateId].Name + "x" + num;

        StartCoroutine(UpAndDownFly(endPos));

    }

    IEnumerator UpAndDownFly(Vector3 destination)
    {
        yield return new WaitForSeconds(2.8f);
        iTween.MoveTo(gameObject
            , iTween.Hash("position", destination
            , "time", 1f
            , "easetype", iTween.EaseType.easeInQuad
            , "oncomplete", "FlyToEnd"));
    }

    public void FlyToEnd()
    {
        Utils.SetActive(transform, false);
    }
}
