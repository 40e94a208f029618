/*
 * Styles a button label from its parent's sprite in Awake: a gray button gets a dark label and a
 * gray sprite, otherwise a known sprite name picks the label colour, and a known name also sets
 * the font size.
 */
using System.Collections.Generic;
using UnityEngine;
using FrameWork;

[RequireComponent(typeof(UILabel))]
public class UIButtonLabelColorHelper : MonoBehaviour
{
    /// <summary>
    /// Sprite names not found in this table leave the label colour untouched.
    /// </summary>
    private static Dictionary<string, Color> buttonDic = new Dictionary<string, Color>
    {
        {"btn_blue",Define.BtnBlue},
        {"btn_yellow",Define.Brown},
        {"btn_green",Define.Green}
    };

    private static Dictionary<string, int> buttonSize = new Dictionary<string, int>
    {
        {"btn_blue",35},
        {"btn_yellow",35},
        {"btn_green",35}
    };

    /// <summary>
    /// 灰色按钮
    /// </summary>
    [Header("灰色按钮")]
    public bool isGray = false;

    void Awake()
    {
        UILabel label = this.GetComponent<UILabel>();
        //如果父物体下面有sprite规则颜色
        if (transform.parent.GetComponent<UISprite>())
        {
            //通过精灵判断
            string name = transform.parent.GetComponent<UISprite>().spriteName;

            // Gray takes priority over the sprite-name colour, but the font size below still
            // applies; for example, a gray btn_blue button gets a Dark label at size 35.
            if (isGray)
            {
                label.color = Define.Dark;
                transform.parent.GetComponent<UISprite>().color = Define.Gray;
            }
            else
            {
                if (buttonDic.ContainsKey(name))
                {
                    label.color = buttonDic[name];
                }
            }

            if (buttonSize.ContainsKey(name))
            {
                label.fontSize = buttonSize[name];
            }
        }
    }
}
