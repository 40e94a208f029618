/*
 * Level select screen for the pop game. Awake caches the grid and back button from the UIPart and
 * builds a pool of level items. Each time the screen is enabled, it lays out one item per level
 * template, locks levels above PopGameMgr.CurMaxLevel and wires up clicks. Picking an unlocked
 * level checks its cost through Utils.CheckLimitInPopGame before entering; the back button quits
 * the room.
 */
using UnityEngine;
using FrameWork;

namespace PopGame
{
    /// <summary>
    /// 消除游戏选关界面：关卡列表（未解锁的关卡上锁），点击关卡检查体力后进入，返回回到大厅
    /// </summary>
    public class UIPopGameSelect : MonoBehaviour
    {
        private UIPart self;
        private UIGrid mGrid;
        private Transform mBack;
        public Transform mLevelItem;    //关卡item
        private Utils.SimplePool<Transform> mLevelPool;

        private void Awake()
        {
            self = GetComponent<UIPart>();
            mGrid = self.Get<UIGrid>(0);
            mBack = self.Get(1);
            mLevelPool = new Utils.SimplePool<Transform>(mLevelItem);
            Utils.OnClick(mBack, OnBack, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }

        private void OnEnable()
        {
            for (int level = 1; level <= TemplateMgr<PopGameDataTemplateMgr, PopGameDataTemplate>.Dic.Count; level++)
            {
                // Each item is named after its level number, which OnSelectLevel parses back to
                // find the level.
                Transform item = mLevelPool.Create(level, mGrid.transform, Vector3.zero, level.ToString());
                item.FindChild("Level").GetComponent<UILabel>().text = string.Format(Localization.Get("TEXT_POP_LEVEL"), level);
                Utils.SetActive(item.FindChild("Lock"), level > Singleton<PopGameMgr>.Instance().CurMaxLevel);
                Utils.OnClick(item, OnSelectLevel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
            }
            mGrid.Reposition();
        }

        private void OnSelectLevel(GameObject go)
        {
            int level = Utils.TryParseInt(go.name);
            // Locked items still take clicks, so the lock is checked again here.
            if (level > Singleton<PopGameMgr>.Instance().CurMaxLevel)
            {
                return;
            }
            Utils.CheckLimitInPopGame(level.Get_PopGameDataTemplate().Cost, true, type =>
            {
                // Any other result leaves the player on this screen.
                if (type == CHARGE_TYPE.None)
                {
                    Singleton<PopGameMgr>.Instance().EnterLevel(level);
                }
            });
        }

        private void OnBack(GameObject go)
        {
            Singleton<GameMgr>.Instance().QuitRoom();
        }
    }
}
