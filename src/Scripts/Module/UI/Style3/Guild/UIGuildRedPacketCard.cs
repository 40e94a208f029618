/*
 * Fills one red packet ranking row with the rank, the member's nickname and the RedPacketPiece
 * score.
 */
using UnityEngine;
using FrameWork;

public class UIGuildRedPacketCard : MonoBehaviour
{
    #region Cache Component
    [NguiBufField(0)]
    UILabel m_labNumber;
    [NguiBufField(1)]
    UISprite m_spNumber;
    [NguiBufField(2)]
    UILabel m_labName;
    [NguiBufField(3)]
    UILabel m_labScore;
    #endregion

    private void Awake()
    {
        NguiBuf.Instance.DeSerilize(this, gameObject);
    }

    public void InitView(int number, GuildMember member)
    {
        m_labNumber.text = number.ToString();
        // The rank sprite, named from the prefix and the number, is shown only for ranks 1 to 3.
        m_spNumber.spriteName = "PHB_Zi" + number.ToString();
        Utils.SetActive(m_spNumber, number < 4);
        m_labName.text = member.NickName;
        m_labScore.text = member.RedPacketPiece.ToString();
    }
}
