/*
 * Collects contact details for a mall exchange and submits them. Init clears every input and shows
 * the form that matches the template Type: type 2 asks only for a phone number entered twice, type
 * 3 also asks for a name and an address, and any other type hides the view. Each confirm handler
 * checks that the two phone entries match and both pass CheckPhone; for type 3 it also requires a
 * non-empty address and name. It then sends the fields as JSON to ExchangeShop.Exchange with the
 * stored template and hides the view.
 */
using UnityEngine;
using SimpleJson;


public class UIExchangePhone : UIPopView
{
    /// <summary>
    /// The indexed fields are filled from the prefab by NguiBuf.DeSerilize in Awake.
    /// </summary>
    [NguiBufField(0)]
    private Transform m_Close;
    [NguiBufField(1)]
    private Transform m_type2;
    [NguiBufField(2)]
    private Transform m_type3;
    [NguiBufField(3)]
    private UIInput m_Phone_type2;
    [NguiBufField(4)]
    private Transform m_Confirm_type2;
    [NguiBufField(5)]
    private UIInput m_Phone_type3;
    [NguiBufField(6)]
    private UIInput m_Address_type3;
    [NguiBufField(7)]
    private Transform m_Confirm_type3;
    [NguiBufField(8)]
    private UIInput m_Name_type3;
    [NguiBufField(9)]
    private UIInput m_Phone_Again_type3;
    [NguiBufField(10)]
    private UIInput m_Phone_Again_type2;

    /// <summary>
    /// Template passed to Init and sent with the exchange request; it stays null until Init runs.
    /// </summary>
    private MallTemplate m_Id = null;

    void Awake()
    {
        // The fields must be filled before the click handlers that use them are attached.
        NguiBuf.Instance.DeSerilize(this, gameObject);
        Utils.OnClick(m_Close, OnBackEvent, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Confirm_type2, OnConfirmType2, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(m_Confirm_type3, OnConfirmType3, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
    }

    public void Init(MallTemplate id)
    {
        m_Phone_type2.value = string.Empty;
        m_Phone_type3.value = string.Empty;
        m_Phone_Again_type2.value = string.Empty;
        m_Phone_Again_type3.value = string.Empty;
        m_Address_type3.value = string.Empty;
        m_Name_type3.value = string.Empty;
        // m_Id is stored even for an unsupported type, although the view is then hidden.
        if (id.Type == 2)
        {
            Utils.SetActive(m_type2, true);
            Utils.SetActive(m_type3, false);
        }
        else if (id.Type == 3)
        {
            Utils.SetActive(m_type2, false);
            Utils.SetActive(m_type3, true);
        }
        else
        {
            gameObject.SetActive(false);
        }
        m_Id = id;
    }

    bool CheckPhone(string phone)
    {
        // Only length and first character are checked. An 11-character string starting with '1'
        // passes, while a 10-character one or one starting with '0' fails.
        if (phone.Length != 11)
        {
            return false;
        }
        if (phone[0] == '0')
        {
            return false;
        }
        return true;
    }

    void OnConfirmType2(GameObject sender)
    {
        // A mismatch is reported before the format check, so the user sees the mismatch message
        // first.
        if (m_Phone_Again_type2.value != m_Phone_type2.value)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAME_PHONE");
            return;
        }

        if (!CheckPhone(m_Phone_type2.value) || !CheckPhone(m_Phone_Again_type2.value))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_PHONE");
            return;
        }

        // The type 2 payload carries only the "phone" key.
        JsonObject json = new JsonObject();
        json["phone"] = m_Phone_type2.value;
        Singleton<ExchangeShop>.Instance().Exchange(m_Id, json.ToString());

        gameObject.SetActive(false);
    }
    void OnConfirmType3(GameObject sender)
    {
        if (m_Phone_Again_type3.value != m_Phone_type3.value)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_SAME_PHONE");
            return;
        }

        if (!CheckPhone(m_Phone_type3.value) || !CheckPhone(m_Phone_Again_type3.value))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_PHONE");
            return;
        }

        // The address and name checks run only after the phone checks have passed.
        if (string.IsNullOrEmpty(m_Address_type3.value))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_ADDRESS");
            return;
        }
        if (string.IsNullOrEmpty(m_Name_type3.value))
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_ERRO_NAME");
            return;
        }

        // The type 3 payload carries "phone", "address" and "name".
        JsonObject json = new JsonObject();
        json["phone"] = m_Phone_type3.value;
        json["address"] = m_Address_type3.value;
        json["name"] = m_Name_type3.value;
        Singleton<ExchangeShop>.Instance().Exchange(m_Id, json.ToString());

        gameObject.SetActive(false);
    }
}
