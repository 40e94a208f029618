/*
 * Plays a short gift animation popup. On every enable it sets UIPopBase.isPlaying, shows a tip and
 * starts a coroutine. After two seconds the coroutine hides the tip and flies the gift sprite to
 * the hall buttons' Tomorrow anchor while scaling it to 1. It then hides the popup, sends the
 * welfare status notification and closes.
 */
using UnityEngine;
using System.Collections;

public class UITomorrowGiftAction : UIPopBase
{
    Transform mGiftSprite;

    Transform mTips;
    void Awake()
    {
        mGiftSprite = transform.FindChild("TweenRoot/GiftSprite");
        mTips = transform.FindChild("TweenRoot/Label");
    }
    protected override void OnEnable()
    {
        base.OnEnable();
        UIPopBase.isPlaying = true;
        Utils.SetActive(mTips, true);
        StartCoroutine(OnCloseView());
    }
    IEnumerator OnCloseView()
    {
        yield return new WaitForSeconds(2f);
        Utils.SetActive(mTips, false);
        MoveAndScaleTo(mGiftSprite.gameObject);
        // Waits slightly longer than the one-second tweens so they finish before the object is
        // hidden.
        yield return new WaitForSeconds(1.2f);
        // Deactivating stops the coroutine only at its next yield, so the lines below still run.
        Utils.SetActive(transform, false);
        Utils.Notify(FrameWork.UIGameMsgType.UINotify_Change_Welfare_Status);
        OnClose(0);
    }
    void MoveAndScaleTo(GameObject go)
    {
        // The target is a world position read from the loaded HALLBUTTONS UI at the moment the
        // move starts.
        iTween.MoveTo(go, iTween.Hash("position", MonoSingleton<UIMgr>.Instance().GetLoad(EN_UI_TYPE.HALLBUTTONS).transform.Find("Anchors/Tomorrow").position,
                                      "time", 1.0f,
                                      "easetype", iTween.EaseType.easeInCubic,
                                      "delay", 0.0f));
        iTween.ScaleTo(go, iTween.Hash(
                                       "scale", new Vector3(1, 1, 1),
                                       "time", 1.0f,
                                       "easetype", iTween.EaseType.easeInCubic,
                                       "delay", 0.0f));
    }
}
