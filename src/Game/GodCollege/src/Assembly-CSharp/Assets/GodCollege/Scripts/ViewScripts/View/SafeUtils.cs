/*
 * Static input checks shared by the safety-center views. Each check shows one popup through
 * UIPopsMgr when a rule is broken and returns false, and callers simply return on false.
 */
using UnityEngine;

public class SafeUtils
{
	public static bool CheckPhone(string phone)
	{
		// The three rejections are empty input, a length other than 11, and a leading '0'; for
		// example "01234567890" has 11 characters but fails on the third rule.
		bool result = true;
		if (string.IsNullOrEmpty(phone))
		{
			result = false;
		}
		else if (phone.Length != 11)
		{
			result = false;
		}
		else if (phone[0] == '0')
		{
			result = false;
		}
		if (!result)
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_PHONE", new string[0]);
		}
		return result;
	}

	public static bool CheckCode(UIInput code)
	{
		// Only emptiness is checked here, and code must be non-null because its value is read
		// directly.
		bool result;
		if (string.IsNullOrEmpty(code.value))
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAFECENTERCODE_14", new string[0]);
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	public static bool CheckPwd(string curPwd, UIInput oldPwdInput, UIInput newPwdInput, UIInput newPwdCheckInput)
	{
		// A null oldPwdInput skips both old-password checks. The rules run in order and return at
		// the first failure, so later rules are not reached.
		if (oldPwdInput != null && string.IsNullOrEmpty(oldPwdInput.value))
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("CecurityCenter05", new string[0]);
			return false;
		}
		// The old entry is compared with curPwd only when curPwd is non-empty, and the same guard
		// applies to the new-equals-current check below.
		if (oldPwdInput != null && oldPwdInput.value != curPwd && !string.IsNullOrEmpty(curPwd))
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("CecurityCenter08", new string[0]);
			return false;
		}
		if (!AccountMgr.CheckPassWord(newPwdInput.value, true))
		{
			return false;
		}
		if (!string.IsNullOrEmpty(curPwd) && newPwdInput.value == curPwd)
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("CecurityCenter20", new string[0]);
			return false;
		}
		if (newPwdInput.value != newPwdCheckInput.value)
		{
			Singleton<UIPopsMgr>.Instance().CreateNormalPop("CecurityCenter13", new string[0]);
			return false;
		}
		return true;
	}
}
