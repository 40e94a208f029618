// Stands in for the game's servers: the CDN files ResourceMgr and UILoginView read, under any host and folder:
// .../ConfigurationFiles/version/version.txt (this stand-in's addresses, the service contact, the version
// switches, the hot-fix notice), .../notice/notice.txt (the announcements) and .../message/message.txt (the marquee's loop messages).
using System.Text;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class CdnFiles
    {
        /// <summary>hotFix.type of the version file: 0 none, 1 an update notice, 2 a forced update.</summary>
        public int UpdateType;
        public int HttpPort;

        /// <summary>The file at that path, or null when there is none.</summary>
        public byte[] Get(string path)
        {
            JsonObject file;
            if (path.EndsWith("/ConfigurationFiles/version/version.txt"))
                file = Version();
            else if (path.EndsWith("/ConfigurationFiles/notice/notice.txt"))
                file = new JsonObject
                {
                    ["0"] = new JsonObject
                    {
                        ["title"] = "欢迎",
                        ["content"] = "欢迎来到捕鱼！每日登录即可领取奖励。[url=http://127.0.0.1:" + HttpPort + "/help]游戏帮助[/url]",
                    },
                };
            else if (path.EndsWith("/ConfigurationFiles/message/message.txt"))
                file = new JsonObject
                {
                    ["0"] = new JsonObject { ["content"] = "欢迎来到捕鱼，祝您游戏愉快！" },
                };
            else
                return null;
            return Encoding.UTF8.GetBytes(Json.Text(file));
        }

        JsonObject Version()
        {
            string web = "http://127.0.0.1:" + HttpPort;
            return new JsonObject
            {
                ["serverId"] = 1,
                ["ip"] = "127.0.0.1:" + HttpPort,
                ["exchangeweb"] = web + "/exchange",
                ["hotfixweb"] = web + "/source",
                ["rechargeRegister"] = web + "/recharge",
                ["extendinfo"] = "客服电话：400-000-0000",
                ["versionSwitch"] = new JsonObject { ["OpenAppraisal"] = false, ["ShowAnnoucement"] = true, ["ShowBroadCast"] = true },
                ["hotFix"] = new JsonObject
                {
                    ["type"] = UpdateType,
                    ["content"] = UpdateType == 0 ? "" : "发现新版本，请下载更新。",
                    ["downloadURL"] = web + "/download",
                },
            };
        }
    }
}
