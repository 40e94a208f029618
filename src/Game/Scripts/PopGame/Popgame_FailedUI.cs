/// <summary>
/// 购买步数界面 UIPart.baseTf 的序号
/// </summary>
public enum BuyStepsUI
{
	mDes,
	mBtn,
	mExpnedSp,
	mExpendlb,
	mClose,
}

/// <summary>
/// 挑战失败界面 UIPart.baseTf 的序号
/// </summary>
public enum PopFailedUI
{
	mgoalsGrid,
	mawardGrid,
	mtryAgain,
	mExpendSp,
	mExpendCount,
	mContinue,
	mTitle,
	mSpendSp,
	mSpendLb,
	mParticleWT,
	mParticleCL,
}

/// <summary>
/// 挑战成功界面 UIPart.baseTf 的序号
/// </summary>
public enum PopChallegeSuccedUI
{
	mRankName,
	mGameScore,
	mCurScore,
	mTryAgain,
	mNextLevel,
	mGrid,
	mBack,
	mAgainSp,
	mNextSp,
	mNextLb,
}
