/*
 * Shows the next fish king's name and remaining time, updated from clock-refresh notifications
 * registered at load.
 */
using FrameWork;

public class UIFishKingNextInfo : UIOpenHelper
{
	[NguiBufField(new int[] { 0 })]
	private UILabel m_name;

	[NguiBufField(new int[] { 1 })]
	private UILabel m_time;

	protected override void Onload()
	{
		NguiBuf.Instance.DeSerilize(this, base.gameObject);
		Utils.Register(FrameWork.UIGameMsgType.UINotify_Fresh_Time, this, OnRefreshTime);
	}

	private void OnRefreshTime(object obj)
	{
		if (base.gameObject.activeInHierarchy)
		{
			Clock clock = (Clock)obj;
			// Only the next-fish-king clock with time left updates the labels, and an inactive
			// view ignores every tick.
			if (clock.Key == EN_CLOCK_TYPE.FISHKINGNEXT && clock.leftSecond > 0)
			{
				m_name.text = clock.extra;
				m_time.text = Utils.FomatTime(clock.leftSecond);
			}
		}
	}
}
