/*
 * Counts a label down from a starting number to zero while a looping score sound plays. Init shows
 * the number and starts NumAnim on a repeating timer, ticking faster for numbers over six digits.
 * Each tick subtracts a step sized from the number's leading digit. When the count reaches zero,
 * Stop cancels the timer, switches to the end sound, shows "0" and runs the end callback.
 */
using UnityEngine;

public class UINumAnim : MonoBehaviour
{
	UILabel label;
	
	ulong num = 0;
	
	System.Action action = null;
	
	public void Init(UILabel uilabel, ulong  maxnum,System.Action end)
	{
		label = uilabel;
		
		num = maxnum;
		
		label.text = num.ToString();
		
		action = end;
		
		MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_GETSCORE, true);
		
		if(maxnum.ToString().Length > 6)
		{
			// NumAnim is scheduled by its name as a string, so renaming the method breaks the
			// timer.
			InvokeRepeating("NumAnim", 0.02f, 0.02f);
		}
		else
		{
			InvokeRepeating("NumAnim", 0.03f, 0.03f);
		}
		
		
	}
	
	public void Stop()
	{
		CancelInvoke("NumAnim");
		
		MusicMngr.Instance().StopSound(EN_MUSIC_TYPE.MUSIC_GETSCORE);
		
		MusicMngr.Instance().PlayUISound(EN_MUSIC_TYPE.MUSIC_GETSCOREEND, false);
		
		label.text = "0";
		
		if(null != action)
		{
			action.Invoke();
		}
	}
	
	
	void NumAnim()
	{
		// Example: 15 gives unit 10, and its leading digit 1 drops the step to 1, so 15 becomes
		// 14. For 9 the unit is 1, which becomes the whole number, so 9 drops straight to 0.
		ulong unit = (ulong)(System.Math.Pow(10,num.ToString().Length-1));
		
		if((num/unit) == 1)
		{
			unit = (ulong)System.Math.Max(unit/10, 1);
		}
		else if(1 == unit)
		{
			unit = num;
		}
		else
		{
			for(int i = 0;i <= num.ToString().Length - 2;i++)
			{
				unit += (ulong)i * (ulong)(System.Math.Pow(10,i));
			}
			
		}		
		
		num -= unit;
		
		if(num <= 0)
		{
			label.text = "0";
			Stop();
		}
		else
		{
			label.text = num.ToString();
		}
		
	}
}
