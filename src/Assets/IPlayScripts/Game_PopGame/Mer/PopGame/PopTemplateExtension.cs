/*
 * Extension methods on int that look an id up in the pop game's template dictionaries held by
 * TemplateMgr: two return the template stored under that id, and one only checks whether the id is
 * present.
 */
using FrameWork;

namespace PopGame
{
    // 通过id直接取得消除游戏的模板
    public static class PopTemplateExtension
    {
        public static PopLineTemplate Get_PopLineTemplate(this int id)
        {
            return TemplateMgr<PopLineTemplateMgr, PopLineTemplate>.Dic[id];
        }

        public static bool CheckID_PopSquareTemplate(this int id)
        {
            return TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>.Dic.CheckID(id);
        }

        public static PopGameDataTemplate Get_PopGameDataTemplate(this int id)
        {
            return TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic[id];
        }
    }
}
