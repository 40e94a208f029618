/*
 * A color palette panel. On start it reads entry 4016 of the item templates, takes its
 * EffectObjParam as a '|'-separated list of ids, and clones one button per id into the grid, with
 * a sprite from the matching pop square template. A click applies the button's id to the target
 * given by SetTarget, clears the manager's IsChangingColor flag, sends the used-up notice for 4016
 * and hides the panel.
 */
using UnityEngine;using System.Collections;
using FrameWork;

namespace PopGame
{
    /// <summary>
    /// UI色盘
    /// </summary>
    public class UIPopGameColorChange : MonoBehaviour
    {
        UIPart self;
        UIGrid mGrid;
        Transform mSinglePop;
        Transform mClose;

        Utils.SimplePool<Transform> mSimplePool;
        SinglePop mTarget;

        void Awake()
        {
            self = GetComponent<UIPart>();
            mSinglePop = self.Get(1);
            mGrid = self.Get<UIGrid>(2);
            mClose = self.Get(0);
            mSimplePool = new Utils.SimplePool<Transform>(mSinglePop);
            // The close button only deactivates the panel, so the spawned buttons and the target
            // stay for the next time it is shown.
            Utils.OnClick(mClose, (g) => { Utils.SetActive(transform, false); });
        }

        // Use this for initialization
        void Start()
        {
            var str = TemplateMgr<ItemTemplateMgr, ItemTemplate>.Dic[4016].EffectObjParam;
            string[] str1 = str.Split('|');

            for (int i = 0; i < str1.Length; i++)
            {
                var obj = mSimplePool.Create(str1[i], mGrid.transform,Vector3.one);
                Utils.OnClick(obj, ChangeColor);
                // The button name holds the id, so ChangeColor can parse it back from the clicked
                // object.
                obj.name = str1[i];
                obj.GetComponent<UISprite>().spriteName = TemplateMgr<PopSquareTemplateMgr, PopGame.PopSquareTemplate>.Dic[Utils.TryParseInt(str1[i])].BasePic;
            }
            
            mGrid.Reposition();
        }

        void ChangeColor(GameObject o)
        {
            // With no target set, a click does nothing and the panel stays open.
            if (mTarget != null)
            {
                mTarget.ItemColorChange(Utils.TryParseInt(o.name));
                PopGameMgr.Instance().IsChangingColor = false;
                Utils.Notify(UIGameMsgType.UINotify_PopGame_UsedUp, 4016);
                Utils.SetActive(transform, false);
            }
        }

        public void SetTarget(SinglePop target)
        {
            mTarget = target;
        }
    }
}
