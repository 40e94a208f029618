// Stands in for the game's servers: the profile's changes (UIChangeInfo, UIPlayerIconList through NetMgr):
// the rename check and the change of nickname, sex and avatar.
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        /// <summary>modifyPlayerInfo results: the client pops "ChangeInfoTip" + result (0 and 1 are success).</summary>
        const int InfoChanged = 0, InfoChangedForDiamonds = 1, NickNameTaken = 4, NoDiamonds = 5;

        void AddProfile()
        {
            Bound("gameFrame.playerHandler.checkPlayerNickName", (player, msg) => new JsonObject { ["needCost"] = player.Renamed });
            // an empty nickName, or a sex or faceID of -1, leaves that one as it is
            Bound("gameFrame.playerHandler.modifyPlayerInfo", (session, player, msg) =>
            {
                string nickName = Json.Str(msg, "nickName");
                int result = InfoChanged;
                if (nickName.Length > 0 && nickName != player.NickName)
                {
                    Player other = m_store.FindByNickName(nickName);
                    if (other != null)
                        return new JsonObject { ["result"] = NickNameTaken };
                    if (player.Renamed)
                    {
                        if (player.Diamond < Player.RenameCost)
                            return new JsonObject { ["result"] = NoDiamonds };
                        player.Diamond -= Player.RenameCost;
                        session.Push("onModifyBag", player.Bag());
                        result = InfoChangedForDiamonds;
                    }
                    player.NickName = nickName;
                    player.Renamed = true;
                }
                if (Json.Int(msg, "sex") >= 0)
                    player.Sex = Json.Int(msg, "sex");
                if (Json.Int(msg, "faceID") >= 0)
                    player.FaceId = Json.Int(msg, "faceID");
                return new JsonObject { ["result"] = result, ["playerInfo"] = player.Info() };
            });
        }
    }
}
