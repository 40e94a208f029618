/*
 * Runs GM commands typed into an input field, sent with the Enter button or on submit. The text is
 * split on single spaces: the first token picks the command and the later tokens are its arguments
 * by position. Some commands change local settings; others build a JsonObject and send a gmHandler
 * request through Net. A popup then reports whether the command was recognized, and the open
 * button slides the panel in or out with a position tween.
 */
using FrameWork;
using SimpleJson;
using UnityEngine;
using PopGame;

public class UIGM : MonoBehaviour
{
    #region component define

    private UIPart self;

    private Transform mTfOpen;
    private Transform mEnter;
    private UIInput mInput;
    private TweenPosition mTp;

    #endregion

    void Awake()
    {
        self = GetComponent<UIPart>();

        mTfOpen = self.Get(0);
        mInput = self.Get<UIInput>(1);
        mEnter = self.Get(2);
        mTp = self.Get<TweenPosition>(3);

        Utils.OnClick(mTfOpen, OpenGMPanel, EN_MUSIC_TYPE.MUSIC_001_BUTTON);
        Utils.OnClick(mEnter, SendGMMessage, EN_MUSIC_TYPE.MUSIC_001_BUTTON);

        // NGUI calls OnSubmit by name through this EventDelegate, so renaming that method breaks
        // submit.
        mInput.onSubmit.Add(new EventDelegate(this, "OnSubmit"));
    }

    void OnSubmit()
    {
        SendGMMessage(null);
    }

    private void SendGMMessage(GameObject go)
    {
        string value = mInput.value;
        // The hyphen can be anywhere in the text. Input without one never reaches the parser and
        // only shows the wrong-GM popup.
        if(!value.Contains("-"))//加入检测难免有C#程序错误,这样做为了仅检测GM消息
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("TEXT_WRONG_GM");
            return;
        }

        // jo2 is the request body. Commands that need a nested object fill jo1 and store it under
        // a key in jo2, so "-additem 1001 5" sends {"award":{"1001":5}}.
        JsonObject jo2 = new JsonObject();
        JsonObject jo1 = new JsonObject();

        bool isSuccess = true;//记录gm是否发送
        string[] spilts = value.Split(' ');
        switch (spilts[0])
        {
            case "-setip":                      // 设置登录游戏服务器IP
                FrameWork.Define.WEB_SERVER_URL = spilts[1];
                break;
            case "-setactive":
                FrameWork.Define.EXCHANGE_WEB = spilts[1];
                break;
            case "-setversion":
                // The version is rebuilt from two arguments joined by a space, because the split
                // broke it apart.
                FrameWork.Define.VERSION = spilts[1]+" "+spilts[2];
                break;
            case "-clearlogin":                  //删除本地保存的登录数据相当于退出登录
                Singleton<AccountMgr>.Instance().DelAllData();
                break;
            case "-setchannelid":                  //设置渠道号
                MonoSingleton<SDKManager>.Instance().ChannelID = System.Convert.ToInt32(spilts[1]);
                // Changing the channel also clears the quick-login info kept by AccountMgr.
                Singleton<AccountMgr>.Instance().ClearQuickLoginInfo();
                break;
            case "-additem":                     //加物品
                jo1[spilts[1]] = Utils.TryParseInt(spilts[2]);
                jo2["award"] = jo1;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.gainAward", jo2);
                break;
            case "-setmoney":                //设置金币
                // The setPlayerInfo commands all send {"userParam":{field:value}}. Money and
                // nuclear are parsed as ulong; vip_exp and diamond are parsed as int.
                jo1["money"] = Utils.TryParseUlong(spilts[1]);
                jo2["userParam"] = jo1;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", jo2);
                break;

            case "-setnuclear":
                jo1["nuclear"] = Utils.TryParseUlong(spilts[1]);
                jo2["userParam"] = jo1;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", jo2);
                break;
            case "-setvipexp":                    //设置vip经验
                jo1["vip_exp"] = Utils.TryParseInt(spilts[1]);
                jo2["userParam"] = jo1;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", jo2);
                break;
            case "-setdiamond":
                jo1["diamond"] = Utils.TryParseInt(spilts[1]);
                jo2["userParam"] = jo1;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.setPlayerInfo", jo2);
                break;
            case "-getconfig":                     //获取配置表
                NGUIDebug.ForceLog(TemplateBase.LoadData(spilts[1], Utils.TryParseInt(spilts[2])));
                break;
            case "-addrobot":                     //添加机器人
                // Robot requests carry only the player's own chair ID, read from GameMgr.
                jo2["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
                Debuger.Log(jo2);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.addRobotOnTable", jo2);
                break;
            case "-setdebug":                     //设置debug
                Singleton<SetMgr>.Instance().SaveToggleDB(Toggle.debug, !System.Convert.ToBoolean(spilts[1]));
                break;
            case "-openurl":                     //打开url
                Utils.Notify(UIGameMsgType.UINotify_Open_Url, spilts[1]);
                break;
            case "-opendownload":                     //打开url
                Utils.Notify(UIGameMsgType.UINotify_Open_Url, Define.DOWNLOAD_URL);
                break;
            case "-setpoplevel"://设置对应快速场等级
                Singleton<PopGameMgr>.Instance().EnterLevel(Utils.TryParseInt(spilts[1]));
                break;
            case "-setfishgroup":// 设置对应的fishArrayID
                // Table-level commands name the target by GameMgr's current room and table IDs.
                jo2["tableID"] = Singleton<GameMgr>.Instance().TableId;
                jo2["roomID"] = Singleton<GameMgr>.Instance().RoomId;
                jo2["fishArrayID"] = Utils.TryParseInt(spilts[1]);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.clearScreen", jo2);
                break;
            case "-timemission":
                jo2["tableID"] = Singleton<GameMgr>.Instance().TableId;
                jo2["roomID"] = Singleton<GameMgr>.Instance().RoomId;
                jo2["chairID"] = Singleton<GameMgr>.Instance().Self.ChairId;
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.activeTimeLimitMission", jo2);
                break;
            case "-newfish":                //上新鱼
                jo2["tableID"] = Singleton<GameMgr>.Instance().TableId;
                jo2["roomID"] = Singleton<GameMgr>.Instance().RoomId;
                jo2["fishType"] = Utils.TryParseInt(spilts[1]);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.callFishByType", jo2);
                break;
            case "-showframe":
                // This is the only command whose reply is shown: the response becomes the text of
                // a one-button popup.
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.getSelfGameFrameId", jo2, (res) =>
                {                   
                    PopObj pop = new PopObj()
                    {
                        Type = PopType.Button1PopView,
                        TextKey = res.ToString(),
                    };
                    Singleton<UIPopsMgr>.Instance().CreatePop(pop);
                });
                break;
            case "-newfishking":            //开始鱼王
                jo2["fishType"] = Utils.TryParseInt(spilts[1]);
                MonoSingleton<Net>.Instance().Request("gameFrame.gmHandler.startFishKingSystem", jo2);
                break;
            default:
                // Unknown commands send nothing and show the error popup. Known ones report
                // success once dispatched, without waiting for the server.
                isSuccess = false;
                break;
        }

        if (isSuccess)
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("Send GM Message Vic:" + value);
        }
        else
        {
            Singleton<UIPopsMgr>.Instance().CreateNormalPop("@ERROR WRONG GM:" + value);
        }
    }

    private void OpenGMPanel(GameObject go)
    {
        // These are exact position checks, so a click while the tween is still moving matches
        // neither end and is ignored.
        if (mTp.transform.localPosition == mTp.from)
        {
            mTp.PlayForward();
        }
        else if (mTp.transform.localPosition == mTp.to)
        {
            mTp.PlayReverse();
        }
    }
}
