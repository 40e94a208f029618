/*
 * A room number entry popup whose keypad fills up to six label slots in m_ulaRoomNo. InitView
 * fills the slots from a given code or clears them, then builds the twelve keypad buttons from
 * m_saKeyName on its first call only. Digit keys write into the slot at currentIndex and advance
 * it, the clear key empties every slot, and the backspace key empties the last filled slot.
 * Confirm joins the slots into one string. Only when every slot holds a character does it pass
 * that string to InviteRoomMgr, request the join and hide the popup.
 */
using FrameWork;
using UnityEngine;

/// <summary>
/// 输入房间号的界面
/// </summary>
public class UIInputRoomNo : UIPopView
{
    [NguiBufField(0)]
    private UILabel m_labelRoomNo;
    [NguiBufField(1)]
    private UIGrid m_gridKeyboard;
    [NguiBufField(2)]
    private Transform m_btnConfirm;
    [NguiBufField(3)]
    private Transform m_btnClose;
    [NguiBufField(4)]
    private Transform m_btnKey;
    public UILabel[] m_ulaRoomNo;

    /// <summary>
    /// Keypad labels in grid order. Each button's GameObject is named after its entry, and the
    /// digit handler reads that name back as the typed character. "AC" and "C" are the only entries
    /// that get their own handlers.
    /// </summary>
    private string[] m_saKeyName =  { "1", "2", "3",
                                      "4", "5", "6",
                                      "7", "8", "9",
                                      "AC", "0", "C" };
    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
        m_btnClose.OnClick(OnClose, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        m_btnConfirm.OnClick(OnRequestJoinRoom, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    /// <param name="code"></param>
    public void InitView(string code)
    {
        // A non-empty code is spread one character per slot over the first six slots, so it must
        // have at least six characters. An empty or null code clears all slots and resets
        // currentIndex instead.
        if (!string.IsNullOrEmpty(code))
        {
            Utils.ForEach(6, index =>
            {
                m_ulaRoomNo[index].text = code.Substring(index, 1);
            });
        }
        else
        {
            RoomNoClear(null);
        }

        // The keypad is built only on the first call. Later calls find the cloned buttons already
        // under the grid and stop here, so click handlers are never attached twice.
        if (m_gridKeyboard.transform.childCount > 0) return;
       
        for (int i = 0; i < m_saKeyName.Length; i++)
        {
            // Each key is cloned from the m_btnKey template. Its sprite, label text, outline
            // colour and click handler are then set according to the key type.
            var buttonNode = m_btnKey.Clone(m_gridKeyboard.transform);
            var keyValue = m_saKeyName[i];
            buttonNode.name = keyValue;
            var buttonSprite = buttonNode.GetComponent<UISprite>();
            var buttonLabel = buttonNode.FindChild("Label").GetComponent<UILabel>();
            switch (keyValue)
            {
                case "AC":
                    {
                        buttonSprite.spriteName = "btn_ty_04";
                        buttonLabel.text = Localization.Get("TEXT_INVITEROOM_BTN_CLEAR");
                        buttonLabel.effectColor = NGUIMath.HexToColor(0x668E00FFu);
                        buttonNode.OnClick(RoomNoClear, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                        break;
                    }
                case "C":
                    {
                        buttonSprite.spriteName = "btn_ty_01";
                        buttonLabel.text = Localization.Get("TEXT_INVITEROOM_BTN_BACKSPACE");
                        buttonLabel.effectColor = NGUIMath.HexToColor(0xC32220FFu);
                        buttonNode.OnClick(RoomNoBackspace, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                        break;
                    }
                default:
                    {
                        buttonSprite.spriteName = "btn_ty_03";
                        buttonLabel.text = keyValue;
                        buttonLabel.effectColor = NGUIMath.HexToColor(0x0024FFFFu);
                        buttonNode.OnClick(OnKeyButtonClick, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
                        break;
                    }
            }
        }

        // Lays the buttons out in the grid once all twelve exist.
        m_gridKeyboard.Reposition();
    }

    /// <summary>
    /// 点击数字键按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnKeyButtonClick(GameObject go)
    {
        // currentIndex is the next empty slot. After the sixth digit it is 6, and further digit
        // presses are ignored.
        if (currentIndex > 5) return;
        m_ulaRoomNo[currentIndex].text = go.name;
        ++currentIndex;
    }

    /// <summary>
    /// Position of the next slot to fill, from 0 to 6. Digits advance it, backspace steps it back
    /// and clear resets it to 0.
    /// </summary>
    private int currentIndex;

    private void RoomNoBackspace(GameObject go)
    {
        if (currentIndex == 0) return;
        // The pre-decrement empties the last filled slot. For example, with three digits typed,
        // currentIndex goes from 3 to 2 and slot 2 is cleared.
        m_ulaRoomNo[--currentIndex].text = string.Empty;
    }

    private void RoomNoClear(GameObject go)
    {
        // Empties every slot, not only the first six. The GameObject argument is unused, which is
        // why InitView can pass null.
        Utils.ForEach(m_ulaRoomNo.Length, index =>
        {
            m_ulaRoomNo[index].text = string.Empty;
        });
        currentIndex = 0;
    }

    private void OnRequestJoinRoom(GameObject go)
    {
        var roomNo = string.Empty;
        // Empty slots add nothing to the string, so its length equals the slot count only when
        // every slot holds exactly one character.
        Utils.ForEach(m_ulaRoomNo.Length, index =>
        {
            roomNo += m_ulaRoomNo[index].text;
        });

        // Example: with four of six slots filled, the string has four characters, so a message
        // popup is shown and nothing is sent.
        if (roomNo.Length != m_ulaRoomNo.Length)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_INVITEROOM_MESSAGE");
            return;
        }

        // The code is stored on InviteRoomMgr before the join request is issued, and the popup
        // then hides itself.
        Singleton<InviteRoomMgr>.Instance().InviteCode = roomNo;
        Singleton<InviteRoomMgr>.Instance().OnRequestJoinRoom();
        OnClose(null);
    }

    private void OnClose(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
