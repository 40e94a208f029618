/*
 * Shows one level goal: its icon and optional overlay icon, the remaining count and a completion
 * state. Awake binds UIPart slots 0 to 3, InitPopGoalsItem loads a PopGameGoal, and
 * ReduceGoalsCount lowers the count as pieces are cleared. ReduceGoalsCount also writes the
 * remaining count back into that same goal object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using FrameWork;
using PopGame;

public class PopGoalsItem : MonoBehaviour
{
    private UIPart self;
    private UISprite mBasicpic;
    private UISprite mAnotherPic;
    private UILabel mSinglePopCount;
    private Transform mComplete;
    private PopGame.PopGameGoal mGoals;    
    private List<int> mCurGoalID = new List<int>();
    public List<int> CurGoalID
    {
        get
        {
            return mCurGoalID;
        }
    }
    public PopGame.PopGameGoal Goals
    {
        get
        {
            return mGoals;
        }
    }

    private int mCurGoalCount;
    private int mGoalCount;
    public bool ComplateTarget = false;
    private bool isFailedView;
    void Awake()
    {
        self = transform.gameObject.GetComponent<UIPart>();
        mBasicpic = self.Get<UISprite>(0);
        mSinglePopCount = self.Get<UILabel>(1);
        mComplete = self.Get(2);
        mAnotherPic = self.Get<UISprite>(3);
    }

    public void InitPopGoalsItem(PopGameGoal goals,bool DisPlayView = false)
    {
        mGoals = goals;
        isFailedView = DisPlayView;
        ComplateTarget = false;
        // The goal's id list is shared, not copied, so later changes to goals.singlePopId are seen
        // here.
        mCurGoalID = goals.singlePopId;        
        mBasicpic.spriteName = goals.popPic;
        mCurGoalCount = goals.singlePopNum;
        mGoalCount = mCurGoalCount;
        ShowCount(goals.singlePopNum);
        Utils.SetActive(mAnotherPic.transform, !string.IsNullOrEmpty(goals.PopAnotherPic));
        mAnotherPic.spriteName = goals.PopAnotherPic;
        mBasicpic.ResizeSprit(80, 80);
        mAnotherPic.ResizeSprit(80, 80);
    }

    private void ShowCount(int count)
    {
        // The label shows count, but completion is judged on mCurGoalCount, which callers set
        // first. At zero, the normal view shows "Done", while the failed view hides the label and
        // shows the complete mark instead.
        mSinglePopCount.text = count.ToString();
        if (mCurGoalCount == 0)
        {
            ComplateTarget = true;
            if (!isFailedView)
            {
                mSinglePopCount.transform.gameObject.SetActive(true);
                Utils.SetActive(mComplete, false);
                mSinglePopCount.text = "Done";
            }
            else
            {
                mSinglePopCount.transform.gameObject.SetActive(false);
                Utils.SetActive(mComplete, true);
            }
        }
        else
        {
            mSinglePopCount.transform.gameObject.SetActive(true);
            Utils.SetActive(mComplete, false);
        }
    }

    public void ReduceGoalsCount(int id,int Score = 0)
    {
        // A matching id lowers the count by one, and never below zero.
        if (mCurGoalID.Contains(id) && mCurGoalCount > 0)
        {
            mSinglePopCount.text = (--mCurGoalCount).ToString();
        }
        else if (mCurGoalID.Contains(100132))
        {
            if (mGoalCount < Score)
            {
                mCurGoalCount = 0;
            }
            else
            {
                mCurGoalCount = mGoalCount - Score;
            }
            mSinglePopCount.text = mCurGoalCount.ToString();
        }
        
        ShowCount(mCurGoalCount);
        mGoals.singlePopNum = mCurGoalCount;
    }

}
