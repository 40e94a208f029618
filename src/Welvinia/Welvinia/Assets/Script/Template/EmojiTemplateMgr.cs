/*
 * Manager for EmojiTemplate entries, passing emoji to the base Load.
 */
using FrameWork;

/// <summary>
///   表情管理器
/// </summary>
public class EmojiTemplateMgr : TemplateMgr<EmojiTemplateMgr, EmojiTemplate>
{
    public EmojiTemplateMgr()
    {
        Load("emoji");
    }
}
