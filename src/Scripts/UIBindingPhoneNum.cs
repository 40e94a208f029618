/*
 * Runs a phone-binding panel. Awake caches the phone, password and code inputs and wires the three
 * buttons. Requesting a code checks the input, asks NetMgr to send a code, and disables the send
 * button. It then starts a coroutine that counts m_countdown down once per second of frame time
 * and shows it on the button. At zero the coroutine switches to OverTime and re-enables the
 * button. Confirming sends the phone and password captured at send time with the typed code, and
 * Cancel clears everything and hides the panel.
 */
using FrameWork;
using UnityEngine;
using System.Collections;

//绑定手机
[AddComponentMenu("Game/UIBindingPhoneNum")]
public class UIBindingPhoneNum : MonoBehaviour
{
    private Transform m_transform;
    private UIInput m_phoneNum;
    private UIInput m_password;
    private UIInput m_verificationCode;
    private Transform m_sendCode;
    private UILabel m_sendText;
    //验证码60S倒计时
    public int m_countdown = 60;
    /// <summary>
    /// Frame time accumulated toward the next one-second tick; it is zeroed on each tick, so
    /// overshoot is dropped (0.98 + 0.05 = 1.03 gives one tick, then restarts from 0).
    /// </summary>
    private float m_time;
    
    private GameObject m_ensure;
    private GameObject m_cancel;

    //提示框
    public Transform m_tips;

    private VerState m_state;
    private string m_phoneNums;
    private string m_passwords;

    void Awake()
    {
        m_transform = transform;
        m_phoneNum = m_transform.FindChild("PhoneNum/num").GetComponent<UIInput>();
        m_password = m_transform.FindChild("PassWord/num").GetComponent<UIInput>();
        m_verificationCode = m_transform.FindChild("VerificationCode/num").GetComponent<UIInput>();
        m_sendCode = m_transform.FindChild("SendCode");
        m_sendText = m_sendCode.FindChild("Label").GetComponent<UILabel>();
        m_ensure = m_transform.FindChild("Ensure").gameObject;
        m_cancel = m_transform.FindChild("Cancel").gameObject;
        Listener();
    }

    //监听事件
    private void Listener()
    {
        UIEventListener.Get(m_sendCode.gameObject).onClick = OnSendCode;
        UIEventListener.Get(m_ensure).onClick = OnBinding;
        UIEventListener.Get(m_cancel).onClick = OnCancel;
    }

    //获取验证码
    private void OnSendCode(GameObject send)
    {
        m_phoneNums = m_phoneNum.value;
        m_passwords = m_password.value;
        // A phone value equal to the input's default text counts as not entered, and the click is
        // ignored without any message.
        if (m_phoneNums == m_phoneNum.defaultText)
            return;

        // Passwords shorter than 6 characters are also ignored silently, so no code is requested.
        if (m_passwords.Length < 6)
        {
            return;
        }
        MonoSingleton<NetMgr>.Instance().RequestSendCode(m_phoneNums, m_passwords);
        // The state must be Sent before the coroutine starts, because TimerTask loops only while
        // the state stays Sent.
        m_state = VerState.Sent;
        OnChangeButtonState(m_state);
        StartCoroutine(TimerTask());
    }

    //绑定服务器端
    private void OnBinding(GameObject send)
    {
        if (m_verificationCode.value == m_verificationCode.defaultText)
            return;
        // Phone number and password come from the fields captured by the last OnSendCode, not from
        // what the inputs hold now.
        MonoSingleton<NetMgr>.Instance().RequestBindingPhoneNum(m_phoneNums, m_passwords, m_verificationCode.value);
    }

    private void OnCancel(GameObject send)
    {
        ResetView();
        gameObject.SetActive(false);
    }
    private void ResetView()
    {
        m_phoneNum.value = string.Empty;
        m_password.value = string.Empty;
        m_verificationCode.value = string.Empty;
        m_state = VerState.None;
        // Setting the state to None also makes a running TimerTask leave its loop on its next
        // frame.
        m_countdown = 60;
        m_time = 0;
        OnChangeButtonState(m_state);
    }

    private void OnChangeButtonState(VerState state)
    {
        switch (state)
        {
            case VerState.None:
                m_sendText.text = "TEXT_BIND_01";
                m_sendCode.GetComponent<BoxCollider>().enabled = true;
                break;
            case VerState.OverTime:
                m_sendText.text = "TEXT_BIND_02";
                m_sendCode.GetComponent<BoxCollider>().enabled = true;
                break;
            case VerState.Sent:
                // While a code is pending the collider is off, so clicks are ignored and the label
                // shows the count, e.g. "60s".
                if (m_sendCode.GetComponent<BoxCollider>().enabled)
                {
                    m_sendCode.GetComponent<BoxCollider>().enabled = false;
                }
                
                m_sendText.text = m_countdown.ToString() + "s";
                break;
        }
    }

      private IEnumerator TimerTask()
      {
          // One pass per frame through WaitForEndOfFrame; with one decrement per accumulated
          // second, 60 starts give roughly a minute before timeout.
          while (m_state == VerState.Sent)
          {
              // On timeout the state becomes OverTime and the button comes back. The count is
              // restored to 60 and break ends the coroutine.
              if (m_countdown <= 0)
              {
                  m_state = VerState.OverTime;
                  m_time = 0;
                  StopCoroutine("TimerTask");
                  OnChangeButtonState(m_state);
                  m_countdown = 60;
                  break;
              }
              m_time += Time.deltaTime;
              if (m_time >= 1)
              {

                  m_countdown--;
                  m_sendText.text = m_countdown.ToString() + "s";
                  m_time = 0;
              }
              yield return new WaitForEndOfFrame();
          }
      }
}
