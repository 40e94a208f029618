/*
 * Holds frame-wide constants, colours, URLs and runtime flags, all static. Several properties
 * compute their value on first read and cache it in a private backing field, drawing on
 * DefineConfig entries from DefineReader and on SDKManager flags. ReadDefineConfigAndSetting
 * copies further config entries into static fields and applies logging, background and sleep
 * settings, so those fields keep their defaults until it runs. TimeDebug reports the time elapsed
 * between successive log calls when OpenTimeDebug is on.
 */
using UnityEngine;
using OrgLitJson;
using System;
using FrameWork;
using SimpleJson;

namespace FrameWork
{
	public class TimeDebug
	{
		public static float openTime;
		/// <summary>
		/// str is a format string whose {0} receives the seconds since the previous call. A call at
		/// 5.2 after one at 3.0 fills in 2.2.
		/// </summary>
		public static void Log (string str)
		{
			if (!Define.OpenTimeDebug) {
				return;
			}
			NGUIDebug.ForceLog (string.Format (str,Time.time-openTime));

			// Resets the mark, so the next call measures from here. When logging is off, the mark
			// is left untouched.
			openTime =Time.time;

		}
	}
	public class Define
	{
		public const string FISHTAG = "fish";
		public const int BULLET_MAX = 12;
		public const int TRAIL_MAX = 2;

		/// <summary>
		/// Both the screen size and WORLD_WIDTH/WORLD_HEIGHT have a 16:9 ratio, and each screen
		/// dimension is 200 times the matching world dimension.
		/// </summary>
		public static float SCREEN_WIDTH = 1280;
		public static float SCREEN_HEIGHT = 720;
		public static float UIRootScale = 0;

		public static bool OpenTimeDebug = false;
		/*发射子弹的频率*/
		public static float SHOOTRATE = 0.2f;
		/*兑换金币和兑换券的比例*/
		public static float VOUCHEREXCHRATE = 0.1f;
		public static float BULLETSPEED = 9.5f;
		public static float FISHNET_REDIUS = 0.8f;

		public const int MAX_RECONNECT_TIME = 2;						// 尝试重连最大次数
		public const int RECONNECT_TIME = 60;							// 重连的时间

		public const int PLAYERNUM_PERROOM = 4;

		public const float WORLD_WIDTH = 6.4f;
		public const float WORLD_HEIGHT = 3.6f;

		public const float SHAWDONDISTANCE = 0.8f;			//阴影的偏移

		public const string ChangeInfoTip = "ChangeInfoTip";
		public const string EnterRoomResult = "EnterRoomResult";
		public const string CommitBugTip = "CommitBugTip";

		/// <summary>
		/// Gray uses float components directly. The others are Color32 values converted to Color by
		/// dividing each byte by 255, so 242 becomes about 0.949.
		/// </summary>
		public static Color Gray = new Color (0.1f, 0.2f, 0.3f, 1);
		public static Color Au = new Color32 (242, 192, 86, 255);
		public static Color Ag = new Color32 (233, 233, 216, 255);
		public static Color Cu = new Color32 (186, 110, 64, 255);
		public static Color Brown = new Color32 (171, 87, 0, 255);
		public static Color Green = new Color32 (42, 92, 1, 255);
		public static Color Blue = new Color32 (9, 41, 154, 255);
		public static Color Dark = new Color32 (50, 50, 50, 255);

		public static Color BtnBrown = NGUIMath.HexToColor (0xa54c0bFF);
		public static Color BtnBlue = NGUIMath.HexToColor (0x005393FF);
		public static Color BtnGreen = NGUIMath.HexToColor (0x076243FF);


		public static bool ReadLocalCDN = false;

		public static TextureFormat TextureFormart = TextureFormat.ARGB32;

		public static string LAUGUAGEFILE = "Language_zh";

		public static bool CloseHotFix = false;
		static string _HOTFIX_WEB;
		/// <summary>
		/// In test mode, the getter ignores the stored value and returns a fixed test address, so
		/// the setter only matters outside test mode.
		/// </summary>
		public static string HOTFIX_WEB
		{
			get{
				if( SDKManager.Instance().IsTest )
					return "http://203.0.113.11:10080/source";
				else
					return _HOTFIX_WEB;
			}
			set{ _HOTFIX_WEB = value; }
		}

		/// <summary>
		/// ChannelID 1 and 2 are checked before IsQA, so the QA prefix is never returned for those
		/// channels.
		/// </summary>
		public static string CDN_URL_PRE
		{
			get{
				if( SDKManager.Instance().ChannelID == 1)
				{
					return "http://203.0.113.11:10080/source/update/cdn/FishProjectResources_";
				}
				else if( SDKManager.Instance().ChannelID  == 2)
				{
					return "http://203.0.113.10:10080/source/update/cdn/FishProjectResources_";
				}
				else if( SDKManager.Instance().IsQA )
				{
					return "http://qa-auth.example:8003/game/cdn/FishProjectResources_";
				}
				return "http://cdn.example/game/FishProjectResources_";
			}
		}

		static bool? _IS_LOW_MECHINE;
		/// <summary>
		/// Evaluated once and cached: true when Unity reports under 1024 MB of system memory.
		/// </summary>
		public static bool IS_LOW_MECHINE
		{
			get{
				if( _IS_LOW_MECHINE == null )
					_IS_LOW_MECHINE = SystemInfo.systemMemorySize < 1024;
				return _IS_LOW_MECHINE.Value;
			}
		}
		#region url
		public static string DOWNLOAD_URL;
		public static string REPORT_URL;
		public static string WEB_SERVER_URL;
		public static string RECHARGEREGISTER_WEB;
		public static string LOGIN_URL
		{
			get{ return "http://" + WEB_SERVER_URL; }
		}
		public const string CDN_NOTICE_URL_POS = "/ConfigurationFiles/notice/notice.txt";
		public const string CDN_PMD_URL_POS = "/ConfigurationFiles/message/message.txt";
		public const string CDN_VERSION_URL_POS = "/ConfigurationFiles/version/version.txt";
		#endregion url

		public const int BASE_ATTACK_SPEED = 550;

		static string _VERSION;
		public static string VERSIONURL{
			get{
				// Strips every space, so "1.0 beta" becomes "1.0beta".
				return VERSION.Replace(" ", string.Empty);
			}
		}
		public static string VERSION{
			get{
				// Null or empty triggers a read of Define/Version, so assigning an empty string
				// forces a fresh read on the next get.
				if( string.IsNullOrEmpty(_VERSION))
					_VERSION = Singleton<DefineReader>.Instance()["Define","Version"].ToString();
				return _VERSION;
			}
			set{
				_VERSION = value;
			}
		}
		public static string CODE;
		public static string EXCHANGE_WEB = "https://prizecenter.example/";
		public const string SENSITVE = "SensitiveWord";
		public const string CHANNELCONFIG = "channelConfig";
		public const string ENFILE = "TYDBYEN";
		public const string USERAGREEMENT = "UserAgreement";

		public static int SEVERID = 1;

		public static string EXTENDINFO = string.Empty;


		static VersionType _VERSION_TYPE = VersionType.None;
		public static VersionType VERSION_TYPE
		{
			get{
				// None acts as the not-yet-read marker. The SDK metadata "SDK_VERSION_TYPE" is
				// parsed case-insensitively, with the config value passed as the second argument.
				if (_VERSION_TYPE == VersionType.None)
				{
					_VERSION_TYPE  = (VersionType)Enum.Parse (typeof(VersionType), MonoSingleton<SDKManager>.Instance().GetMetaData<string> ("SDK_VERSION_TYPE", 
						Singleton<DefineReader>.Instance () ["Define", "VersionType"].ToString ()),true);
				}
				return _VERSION_TYPE;
			}
		}

		static bool? _NGUIDEBUG = null;
		public static bool NGUIDEBUG
		{
			get
			{
				if (!_NGUIDEBUG.HasValue)
					_NGUIDEBUG = VERSION_TYPE == VersionType.Debug;
				// Only the Debug check is cached, and the SetMgr debug toggle is re-read on every
				// get. As a result, setting false still yields true while that toggle is on.
				return _NGUIDEBUG.Value||Singleton<SetMgr>.Instance().Get(Toggle.debug);
			}
			set
			{
				_NGUIDEBUG = value;
			}
		}	
		public static void ReadDefineConfigAndSetting()
		{
			// The chained assignment turns both Unity's logger and Debuger on only for the Debug
			// version type.
			UnityEngine.Debug.logger.logEnabled = Debuger.EnableLog = VERSION_TYPE == VersionType.Debug;

			LAUGUAGEFILE = Singleton<DefineReader>.Instance () ["Define", "Language"].ToString ();
			// Convert.ToBoolean accepts "True" or "False" in any case, and any other text throws
			// FormatException.
			CloseHotFix = Convert.ToBoolean (Singleton<DefineReader>.Instance () ["Define", "CloseHotFix"]);
			OpenTimeDebug =Convert.ToBoolean (Singleton<DefineReader>.Instance () ["Define", "OpenTimeDebug"]);
			ReadLocalCDN = Convert.ToBoolean (Singleton<DefineReader>.Instance () ["CheckDefine", "get"]);
			CODE = Singleton<DefineReader>.Instance () ["Define", "Code"].ToString ();
			Application.runInBackground = Convert.ToBoolean (Singleton<DefineReader>.Instance () ["Define", "RunInBackGround"]);

			// Setting -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen from dimming.
			Screen.sleepTimeout = -1;

		}

		public static TextureFormat GetTextureFormat
		{
			get{
				// Each read overwrites TextureFormart with ETC2_RGBA8, so its ARGB32 initial value
				// lasts only until the first read.
				TextureFormart = TextureFormat.ETC2_RGBA8;
				return TextureFormart;
			}
		}

		public static bool IsMovePlateform
		{
			// Always returns true.
			get{ return true; }
		}
	}
	//窗口推进界面需要的参数
	class GameParameter
	{
		public static int G_RegeisterId = -1;
		/** 鱼池中鱼的数量 */
		public static int G_nAllFishNum = 57;

		public const int TIME_DEVITAION = 28800000;
	}
}
