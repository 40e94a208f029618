/*
 * Chat panel with a quick-phrase tab and an emoji tab, both filled once from template tables.
 * Clicking an entry sends it as a chat request for the player's room, table and chair, with a
 * five-second cooldown, then slides the panel out. The background, close button, back key and
 * quitting the room also hide it. Fields are filled by NguiBuf in Awake, and OnShow opens the
 * panel on the emoji tab.
 */
using UnityEngine;
using System.Collections;
using FrameWork;
using System.Collections.Generic;
using System;
using SimpleJson;

public class UIChat : MonoBehaviour
{
    // part binding, auto generate,don't modify it manually!
    [NguiBufField((int)(0))] Transform      m_background;
    [NguiBufField((int)(1))] UIToggle       m_toggleQuickchat;
    [NguiBufField((int)(2))] UIToggle       m_toggleEmoji;
    [NguiBufField((int)(3))] Transform      m_btnClose;
    [NguiBufField((int)(4))] TweenPosition  m_tpMain;
    [NguiBufField((int)(5))] Transform      m_tfQuickchat;
    [NguiBufField((int)(6))] UIScrollView   m_svQuickchat;
    [NguiBufField((int)(7))] UIGrid         m_gridQuickchat;
    [NguiBufField((int)(8))] Transform      m_tfQuickchatItem;
    [NguiBufField((int)(9))] Transform      m_tfEmoji;
    [NguiBufField((int)(10))]UIGrid         m_gridEmoji;
    [NguiBufField((int)(11))]Transform      m_tfEmojiItem;

    /// <summary>
    /// Holds the Time.time of the last accepted send, used for the cooldown.
    /// </summary>
    float mTime = 0f;

    void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);

        Utils.OnClickNoScale(m_background, OnHide, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClickNoScale(m_btnClose, OnHide, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.OnClick(m_toggleQuickchat.transform, ShowQuickChat, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_toggleEmoji.transform, ShowEmoji, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        Utils.Register(UIGameMsgType.UINotify_Player_Quit_Room, this, OnQuitRoom);
    }

    void OnEnable()
    {
        // Registers OnBackKey with BackEventMgr each time the panel is shown.
        MonoSingleton<BackEventMgr>.Instance().PushStack(this.transform, this.OnBackKey);

        // Grids are built only while empty, so showing the panel again doesn't duplicate entries.
        if (m_gridQuickchat.transform.childCount <= 0)
        {
            foreach (var item in TemplateMgr<QuickchatTemplateMgr, QuickchatTemplate>.Dic.GetTotalDic)
            {
                Transform tf = (GameObject.Instantiate(m_tfQuickchatItem) as Transform);
                tf.parent = m_gridQuickchat.transform;
                tf.transform.localScale = Vector3.one;
                tf.localPosition = Vector3.zero;
                // The entry is named by its template ID. SendQuickChat reads that ID back from the
                // clicked Box's parent to find the phrase.
                tf.name = item.ID.ToString();

                tf.FindChild("Box/Label").GetComponent<UILabel>().text = Localization.Get(item.Text);

                Utils.OnClick(tf.FindChild("Box"), SendQuickChat, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
            }
            m_gridQuickchat.repositionNow = true;
        }

        if (m_gridEmoji.transform.childCount <= 0)
        {
            foreach (var item in TemplateMgr<EmojiTemplateMgr, EmojiTemplate>.Dic.GetTotalDic)
            {
                // An emoji whose name has no sprite in the item's atlas gets no entry.
                if (!m_tfEmojiItem.GetComponent<UISprite>().atlas.GetListOfSprites().Contains(item.Name))
                    continue;
                
                Transform tf = (GameObject.Instantiate(m_tfEmojiItem) as Transform).GetComponent<Transform>();
                tf.parent = m_gridEmoji.transform;
                tf.localScale = Vector3.one;
                tf.localPosition = Vector3.zero;
                tf.name = item.Name;

                // The emoji name serves as both the object name and the sprite name; SendEmoji
                // sends it as "/" plus that name.
                tf.GetComponent<UISprite>().spriteName = item.Name;

                Utils.OnClick(tf.transform, SendEmoji, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
            }
            m_gridEmoji.repositionNow = true;
        }
    }

    public void OnShow()
    {
        ShowEmoji(null);
        m_tpMain.PlayForward();
    }

    void ShowQuickChat(GameObject go)
    {
        m_svQuickchat.ResetPosition();
        m_toggleQuickchat.value = true;
        Utils.SetActive(m_tfQuickchat, true);
        Utils.SetActive(m_tfEmoji, false);
    }

    void ShowEmoji(GameObject go)
    {
        m_toggleEmoji.value = true;
        Utils.SetActive(m_tfQuickchat, false);
        Utils.SetActive(m_tfEmoji, true);
    }

    void OnQuitRoom(System.Object obj)
    {
        this.gameObject.SetActive(false);
    }

    void OnHide(GameObject go)
    {
        StartCoroutine(HideDelay());
    }

    IEnumerator HideDelay(float delay = 0)
    {
        if (delay > 0f)
        {
            yield return new WaitForSeconds(delay);
        }

        m_tpMain.PlayReverse();
        // The 0.6 second wait gives the reverse tween time to play before the panel is
        // deactivated.
        yield return new WaitForSeconds(0.6f);

        this.gameObject.SetActive(false);
    }

    void SendQuickChat(GameObject go)
    {
        SendChatMessage(Localization.Get(TemplateMgr<QuickchatTemplateMgr, QuickchatTemplate>.Dic[Utils.TryParseInt((go.transform.parent).name)].Text));
    }

    void SendEmoji(GameObject go)
    {
        SendChatMessage("/" + go.name);
    }

    void SendChatMessage(string message)
    {
        // For example, a send accepted at 10 s blocks another at 13 s (3 < 5) but allows one at
        // 15.2 s.
        if (Time.time - mTime < 5f)//冷却5秒
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SPEAK_TOO_FAST");
            return;
        }
        // The cooldown starts before the server replies, so a rejected send still counts.
        mTime = Time.time;

        JsonObject jo = new JsonObject();
        jo["roomID"] = Singleton<GameMgr>.Instance().RoomId;
        jo["tableID"] = Singleton<GameMgr>.Instance().TableId;
        jo["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
        jo["chatInfo"] = message;

        MonoSingleton<Net>.Instance().Request(RequestPro.SendChatMsgNew, jo, (JsonObject js) =>
        {
            SendChatMsgNew info = new SendChatMsgNew(js);
            if (info.AnalysisDone && info.result >= 0)
            {
                // On success the message pops up over the player's own chair; otherwise the
                // server's message is shown.
                Singleton<UIPopsMgr>.Instance().CreateActionPop(Singleton<GameMgr>.Instance().Self.ChairId, message);
            }
            else
            {
                Singleton<UIPopsMgr>.Instance().CreateNormalPop(info.message);
            }
        }, false, true);

        // The panel hides right after sending, without waiting for the reply.
        OnHide(null);
    }



    void OnBackKey(System.Object o)
    {
        OnHide(null);
    }
}
