/*
 * Button helper configured in the Inspector. If UIName is set, clicking creates the UI whose
 * EN_UI_TYPE name matches it, ignoring case. If UIGameMsgType is set, clicking broadcasts that
 * message with a payload parsed once in Awake from parmas according to parmasType. Subclasses can
 * do setup in Onload, which runs first.
 */
using System;
using UnityEngine;
using FrameWork;

/// <summary>
/// 打开UI或者发送消息
/// </summary>
public class UIOpenHelper : MonoBehaviour
{

    /// <summary>
    /// UI名称
    /// </summary>
    [Header("Input UI Name")]
    public string UIName;

    /// <summary>
    /// 消息名称
    /// </summary>
    [Header("Input UI GameMsgType")]
    public string UIGameMsgType;

    public UIOpenParamsType parmasType;

    public string parmas;

    void Awake()
    {
        Onload();

        //打开UI消息
        if (!string.IsNullOrEmpty(UIName))
        {
            Utils.OnClick(transform, (GameObject g) =>
            {
                MonoSingleton<UIMgr>.Instance().CreateUI((EN_UI_TYPE)Enum.Parse(typeof(EN_UI_TYPE), UIName, true));
            }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }

        if (!string.IsNullOrEmpty(UIGameMsgType))
        {
            object o = null;
            // The payload is parsed here once, so later changes to parmas do not affect clicks,
            // and parameter types not listed leave it null.
            switch (parmasType)
            {
                case UIOpenParamsType.BOOL:
                    o = Convert.ToBoolean(parmas);
                    break;
                case UIOpenParamsType.FLOAT:
                    o = Utils.TryParseFloat(parmas);
                    break;
                case UIOpenParamsType.INT:
                    o = Utils.TryParseInt(parmas);
                    break;
            }

            Utils.OnClick(transform, (GameObject g) =>
            {
                // A message name that does not parse sends UINotify_UnDefined instead.
                Utils.Notify(Utils.ParseEnum<FrameWork.UIGameMsgType>(UIGameMsgType, FrameWork.UIGameMsgType.UINotify_UnDefined), o);
            }, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        }
    }

    protected virtual void Onload()
    { }
}
