// Stands in for the game's servers: the Water Margin slot (MajorGameMgr, UIMajor) in its room of the mini-game list:
// sitting down there (no fish table), a spin (waterMarginStart) and the room's win records (getWaterMarginRecord).
// A spin takes its bet (curBet, the nine lines of minBet) and draws a 3 x 5 board of icons 0-8 (CellType; a debug
// build's "icons", 15 digits row by row, chooses it). Each of the nine lines (the client's MajorDefine.CheckArray)
// pays three to five alike from the left, else from the right: minBet times the icon's rate. A full board (all
// alike, all weapons, all persons) pays curBet times its rate instead. Each line with three to five Water Margin
// icons (8) from the left brings one to three Mary rounds: turns of the outer ring's chaser over the four inner
// cells until it stops on an exit, each paying minBet times the ring tile's rate for each inner cell alike, and the
// inner row's rate for three or four alike. The gold, less the bet and with every win, is pushed (onModifyBag) just
// after the answer, as the client shows the gold less the bet until the win is collected.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int MajorRoom = 1080, MajorRecords = 20;
        const int Dragon = 8, Exit = 9, NoAward = 38, AllWeapons = 27, AllPersons = 28, AllAlike = 29;
        const int MaryThree = 20, MaryFour = 500;

        /// <summary>The nine lines: the board cell (row, column) of each column.</summary>
        static readonly int[][] s_lines =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 },
            new[] { 0, 1, 2, 1, 0 }, new[] { 2, 1, 0, 1, 2 }, new[] { 0, 0, 1, 0, 0 },
            new[] { 2, 2, 1, 2, 2 }, new[] { 1, 2, 2, 2, 1 }, new[] { 1, 0, 0, 0, 1 },
        };
        /// <summary>By icon: the line rates of three, four and five alike.</summary>
        static readonly int[][] s_lineRates =
        {
            new[] { 2, 5, 20 }, new[] { 3, 10, 40 }, new[] { 5, 15, 60 }, new[] { 7, 20, 100 }, new[] { 10, 30, 160 },
            new[] { 15, 40, 200 }, new[] { 20, 80, 400 }, new[] { 50, 200, 1000 }, new[] { 100, 400, 2000 },
        };
        /// <summary>The full-board rates, from award 27 (all weapons) on: all persons, then all alike by icon.</summary>
        static readonly int[] s_fullRates = { 15, 50, 50, 100, 150, 250, 400, 500, 1000, 2500, 5000 };
        /// <summary>The Mary ring's 24 tiles (the client's MaryGameMgr cell lists), and each icon's rate there.</summary>
        static readonly int[] s_ring = { Exit, 3, 1, 7, 0, 2, Exit, 5, 3, 1, 0, 6, Exit, 4, 2, 0, 3, 5, Exit, 4, 1, 0, 2, 6 };
        static readonly int[] s_ringRates = { 2, 5, 10, 20, 50, 70, 100, 200 };

        readonly List<JsonObject> m_majorRecords = new List<JsonObject>();

        void AddMajor()
        {
            Route other = Connector["gameFrame.frameHandler.requestSitDown"];
            Connector["gameFrame.frameHandler.requestSitDown"] = (session, msg) =>
            {
                if (session.Player == null || Json.Int(msg, "roomID") != MajorRoom)
                    return other(session, msg);
                Leave(session.Player);
                JsonObject self = session.Player.Info();
                self["chairID"] = 0;
                session.Push("sitDownSuccess", new JsonObject
                {
                    ["roomID"] = MajorRoom, ["tableID"] = 0, ["chairID"] = 0, ["sceneID"] = 0, ["list"] = new JsonArray(self),
                });
                return new JsonObject { ["result"] = 0 };
            };
            Bound("gameFrame.frameHandler.waterMarginStart", Spin);
            Bound("gameFrame.frameHandler.getWaterMarginRecord", (player, msg) => new JsonObject
            {
                ["code"] = 0,
                ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                ["recordList"] = new JsonArray(m_majorRecords.ConvertAll(r => (JsonNode)Json.Text(r)).ToArray()),
            });
        }

        JsonObject Spin(Session session, Player player, JsonObject msg)
        {
            int minBet = Json.Int(msg, "minBet"), curBet = Json.Int(msg, "curBet");
            string icons = Json.Str(msg, "icons");
            if (Json.Int(msg, "roomID") != MajorRoom || minBet <= 0 || curBet != minBet * 9 || player.Gold < curBet)
                return new JsonObject { ["isValid"] = false };
            int[,] board = new int[3, 5];
            JsonArray pattern = new JsonArray();
            for (int row = 0; row < 3; row++)
            {
                JsonArray cells = new JsonArray();
                for (int col = 0; col < 5; col++)
                {
                    int i = row * 5 + col;
                    board[row, col] = icons.Length == 15 && icons[i] >= '0' && icons[i] < '9' ? icons[i] - '0' : m_random.Next(9);
                    cells.Add(board[row, col]);
                }
                pattern.Add(cells);
            }

            long win = 0;
            int full = FullAward(board), best = full, maryRounds = 0;
            JsonArray lines = new JsonArray();
            foreach (int[] line in s_lines)
            {
                int[] icon = new int[5];
                for (int col = 0; col < 5; col++)
                    icon[col] = board[line[col], col];
                int left = Alike(icon, 0, 1), right = left == 5 ? 0 : Alike(icon, 4, -1);
                int fromLeft = full == NoAward ? LineAward(icon[0], left) : NoAward, fromRight = full == NoAward ? LineAward(icon[4], right) : NoAward;
                foreach (int award in new[] { fromLeft, fromRight })
                {
                    if (award == NoAward)
                        continue;
                    win += (long)minBet * s_lineRates[award / 3][award % 3];
                    best = best == NoAward ? award : Math.Max(best, award);
                }
                if (icon[0] == Dragon && left >= 3)
                    maryRounds += left - 2;
                lines.Add(new JsonArray(fromLeft, fromRight));
            }
            if (full != NoAward)
                win = (long)curBet * s_fullRates[full - AllWeapons];

            long maryWin = 0;
            JsonArray mary = new JsonArray();
            for (int round = 0; round < maryRounds; round++)
                mary.Add(MaryRound(minBet, ref maryWin));

            player.Gold += win + maryWin - curBet;
            if (win + maryWin > 0)
            {
                m_majorRecords.Insert(0, new JsonObject
                {
                    ["time"] = DateTime.Now.ToString("MM-dd HH:mm:ss"),
                    ["nickName"] = player.NickName,
                    ["awardType"] = best,
                    ["award"] = new JsonObject { [Player.GoldId.ToString()] = win + maryWin },
                });
                if (m_majorRecords.Count > MajorRecords)
                    m_majorRecords.RemoveAt(MajorRecords);
            }
            JsonObject bag = player.Bag();
            Task.Delay(100).ContinueWith(t =>
            {
                lock (m_store.Lock)
                {
                    if (!session.Closed)
                        session.Push("onModifyBag", bag);
                }
            });
            return new JsonObject
            {
                ["isValid"] = true,
                ["patternList"] = pattern,
                ["fullAwardType"] = full,
                ["normalAwardArray"] = lines,
                ["maryResultArray"] = mary,
                ["curGold"] = player.Gold,
                ["marginGold"] = win,
            };
        }

        /// <summary>How many icons alike run from that end of a line.</summary>
        static int Alike(int[] icon, int from, int step)
        {
            int n = 1;
            while (n < 5 && icon[from + n * step] == icon[from])
                n++;
            return n;
        }

        static int LineAward(int icon, int alike)
        {
            return alike >= 3 ? icon * 3 + alike - 3 : NoAward;
        }

        /// <summary>All fifteen alike, or all weapons (0-2), or all persons (3-5); else none.</summary>
        static int FullAward(int[,] board)
        {
            bool alike = true, weapons = true, persons = true;
            foreach (int icon in board)
            {
                alike &= icon == board[0, 0];
                weapons &= icon <= 2;
                persons &= icon >= 3 && icon <= 5;
            }
            return alike ? AllAlike + board[0, 0] : weapons ? AllWeapons : persons ? AllPersons : NoAward;
        }

        /// <summary>One Mary round as the client's MarySingleRound reads it: per turn the ring's stop, the four inner
        /// cells and the turn's win, until the chaser stops on an exit.</summary>
        string MaryRound(int minBet, ref long total)
        {
            List<long> turns = new List<long>();
            int stop;
            do
            {
                stop = s_ring[m_random.Next(s_ring.Length)];
                int[] cells = { m_random.Next(9), m_random.Next(9), m_random.Next(9), m_random.Next(9) };
                long win = 0;
                foreach (int cell in cells)
                {
                    if (cell == stop)
                        win += (long)minBet * s_ringRates[stop];
                }
                if (cells[0] == cells[1] && cells[1] == cells[2] && cells[2] == cells[3])
                    win += (long)minBet * MaryFour;
                else if (cells[1] == cells[2] && (cells[0] == cells[1] || cells[2] == cells[3]))
                    win += (long)minBet * MaryThree;
                total += win;
                turns.AddRange(new long[] { stop, cells[0], cells[1], cells[2], cells[3], win });
            }
            while (stop != Exit);
            return string.Join(",", turns);
        }
    }
}
