/*
 * Drives one pooled effect object near a player. It shows either a score burst naming the caught
 * fish, or an item icon that flies to a target. The fly methods store the item template id in
 * mCurItem and queue iTween moves whose last one calls FlyToEnd by name. FlyToEnd reads mCurItem
 * to decide on the voucher notice, then despawns the object to the LiLianChangEffect pool.
 */
using FrameWork;
using UnityEngine;

public class RoundOnPlayer : MonoBehaviour
{
    /// <summary>
    /// Set by each fly method. FlyToEnd reads it, and clears it after sending the voucher notice.
    /// </summary>
    private int mCurItem;

    public void PlayRoundOnPlayerAnimation(int score, FishTemplate fTemp)
    {
        MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_008_GOLDEXPLORE, false);
        Utils.GetAllComponents<UITweener>(transform, null).ForEach(t =>
        {
            t.Replay();
        });
        transform.FindChild("Label").GetComponent<UILabel>().text = score.ToString();
        // The fish name is the default text. The branches below replace it with a fixed key for
        // bomb and combination fish.
        string roundFishText  =fTemp.FishName.ToString();
        FishType fishType = (FishType)fTemp.FishType;

        // These range checks follow the enum's declared order, so every value declared between the
        // two bounds matches.
        if (fishType >= FishType.similarBomb_Shrimp && fishType <= FishType.similarBomb_Turtle)
        {
            roundFishText = "TEXT_ROUND_FISH_01";
        }
        else if (fishType >= FishType.combination_BlueAlgae && fishType <= FishType.combination_Turtle)
        {
            // Inside the combination range, BlueAlgae, Ugly and Turtle get _02 and every other
            // member gets _03.
            if ((fishType == FishType.combination_BlueAlgae) || (fishType == FishType.combination_Ugly) ||
                (fishType == FishType.combination_Turtle))
            {
                roundFishText = "TEXT_ROUND_FISH_02";
            }
            else
            {
                roundFishText = "TEXT_ROUND_FISH_03";
            }
        }
        else if (fishType == FishType.local_Bomb)
        {
            roundFishText = "TEXT_ROUND_FISH_04";
        }
        else if (fishType == FishType.fullScreen_Bomb)
        {
            roundFishText = "TEXT_ROUND_FISH_05";
        }


        transform.FindChild("RedLabel").GetComponent<UILabel>().text = roundFishText;
    }

    public void PlayRoundFlyTo(Item item, Vector3 endPos, int index, int totalindex, int chairId)
    {
        mCurItem = item.ItemTemplateId;
        // The base plate shows only for template ids 8201 and 4014.
        Utils.SetActive(transform.FindChild("BaseplateSp"), mCurItem == 8201 || mCurItem == 4014);
        transform.FindChild("Num").GetComponent<UILabel>().text = "X" + item.Num;
        GetComponent<TweenScale>().Replay();
        Utils.SetIcon(transform.FindChild("Picture").GetComponent<UISprite>(), item, 128);

        // On the local player's chair the icon fans out into a row first. On other chairs it flies
        // straight to endPos.
        if (GameMgr.Instance().CheckUserPlayerChairId(chairId))
        {
            // Slot offsets alternate outward from the centre. Index 0, 1, 2, 3, 4 gives result 0,
            // 1, -1, 2, -2.
            int x = index % 2 == 0 ? -1 : 1;
            int xAbs = (index + 1) / 2;
            int result = x * xAbs;
            float delayTime = index * 0.25f;
            // Slots are 0.36 apart, shifted left by 0.18 when totalindex is even to centre the
            // row. For example, totalindex 2 places indices 0 and 1 at -0.18 and 0.18.
            iTween.MoveTo(gameObject
                , iTween.Hash("position", new Vector3(result * 0.36f - 0.18f * (totalindex % 2 == 0 ? 1 : 0), 5.4f, 0)
                , "delay", delayTime
                , "time", 0.5f
                , "easetype", iTween.EaseType.easeInQuad));
            // The first move ends at delayTime + 0.5, so this +2 delay holds the row for 1.5 s
            // before the flight.
            iTween.MoveTo(gameObject
                , iTween.Hash("position", endPos
                , "time", 1f
                , "easetype", iTween.EaseType.easeInQuad
                , "delay", delayTime + 2f
                , "oncomplete", "FlyToEnd"));
        }
        else
        {
            // Icons depart 0.25 s apart by index.
            iTween.MoveTo(gameObject
                , iTween.Hash("position", endPos
                , "time", 1f
                , "easetype", iTween.EaseType.easeInQuad
                , "delay", index * 0.25f
                , "oncomplete", "FlyToEnd"));
        }
    }

    /// <summary>
    /// Uses the same straight, staggered flight as other players' icons, whatever the chair.
    /// </summary>
    public void PlayItemFlyDirectTo(Item item, Vector3 endPos, int index, int totalindex, int chairId)
    {
        mCurItem = item.ItemTemplateId;
        Utils.SetActive(transform.FindChild("BaseplateSp"), mCurItem == 8201 || mCurItem == 4014);
        transform.FindChild("Num").GetComponent<UILabel>().text = "X" + item.Num;
        GetComponent<TweenScale>().Replay();
        Utils.SetIcon(transform.FindChild("Picture").GetComponent<UISprite>(), item, 128);

        iTween.MoveTo(gameObject
                , iTween.Hash("position", endPos
                , "time", 1f
                , "easetype", iTween.EaseType.easeInQuad
                , "delay", index * 0.25f
                , "oncomplete", "FlyToEnd"));
    }

    /// <summary>
    /// Always uses the two-stage flight, with 0.4 spacing, a 0.2 even-count shift and a row at y =
    /// 5. For example, totalindex 3 places indices 0, 1 and 2 at 0, 0.4 and -0.4.
    /// </summary>
    public void GraderAwardFlyTo(Item item, Vector3 endPos, int index, int totalindex)
    {
        mCurItem = item.ItemTemplateId;
        Utils.SetActive(transform.FindChild("BaseplateSp"), mCurItem == 8201 || mCurItem == 4014);
        transform.FindChild("Num").GetComponent<UILabel>().text = "X" + item.Num;
        GetComponent<TweenScale>().Replay();
        Utils.SetIcon(transform.FindChild("Picture").GetComponent<UISprite>(), item, 128);
        int x = index % 2 == 0 ? -1 : 1;
        int xAbs = (index + 1) / 2;
        int result = x * xAbs;
        float delayTime = index * 0.25f;
        iTween.MoveTo(gameObject
                , iTween.Hash("position", new Vector3(result * 0.4f - 0.2f * (totalindex % 2 == 0 ? 1 : 0), 5f, 0)
            , "delay", delayTime
            , "time", 0.5f
            , "easetype", iTween.EaseType.easeInQuad));
        iTween.MoveTo(gameObject
            , iTween.Hash("position", endPos
            , "time", 1f
            , "easetype", iTween.EaseType.easeInQuad
            , "delay", delayTime + 2f
            , "oncomplete", "FlyToEnd"));
    }
    
    /// <summary>
    /// iTween invokes this by name when the final move completes. The object is despawned here, so
    /// no other tween should still be pending.
    /// </summary>
    public void FlyToEnd()
    {
        // Only id 8201 raises the voucher notice.
        if (mCurItem == 8201)
        {
            GameMgr.Instance().Notify(UIGameMsgType.UINotify_Item_Voucher, null);
            mCurItem = 0;
        }
        PoolManager.Pools["LiLianChangEffect"].Despawn(transform);
    }
}
