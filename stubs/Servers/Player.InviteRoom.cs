// Stands in for the game's servers: the invite (VIP) rooms, room 1050. A player spends a room voucher (item 4601) on a
// table of their own for Hours hours, found by a 6-digit code. The players who sit there share its fishing table: the
// owner at chair 0, guests at the free chairs of 1 to 3; what each wins from fish counts for the table's fish score.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Servers
{
    internal sealed class InviteTable
    {
        public const int RoomId = 1050, VoucherId = 4601, Hours = 2;
        public string Code;
        public Player Owner;
        public DateTime Expires;
        /// <summary>The fishing table; a seat is null while no one sits there.</summary>
        public Table Table;
        /// <summary>The session of each seated player, by chair.</summary>
        public readonly Session[] Sessions = new Session[4];
        /// <summary>The gold each player (by uid) has won from fish here.</summary>
        public readonly Dictionary<int, long> Scores = new Dictionary<int, long>();
        public Timer Timer;

        public long TotalFishScore
        {
            get { return Scores.Values.Sum(); }
        }

        /// <summary>The chair a player sits at here: the owner's, else a free guest chair; -1 when full.</summary>
        public int FreeChair(Player player)
        {
            if (player == Owner)
                return 0;
            for (int chair = 1; chair < Sessions.Length; chair++)
            {
                if (Sessions[chair] == null)
                    return chair;
            }
            return -1;
        }
    }

    internal sealed partial class Store
    {
        readonly Dictionary<string, InviteTable> m_inviteTables = new Dictionary<string, InviteTable>();

        public InviteTable InviteTableOf(Player owner)
        {
            return m_inviteTables.Values.FirstOrDefault(t => t.Owner == owner && t.Expires > DateTime.Now);
        }

        public InviteTable FindInviteTable(string code)
        {
            InviteTable table;
            return code != null && m_inviteTables.TryGetValue(code, out table) && table.Expires > DateTime.Now ? table : null;
        }

        public InviteTable FindInviteTable(int tableId)
        {
            return m_inviteTables.Values.FirstOrDefault(t => t.Table.TableId == tableId && t.Expires > DateTime.Now);
        }

        public InviteTable NewInviteTable(Player owner)
        {
            string code;
            do
                code = m_random.Next(1000000).ToString("D6");
            while (m_inviteTables.ContainsKey(code));
            Table table = new Table(InviteTable.RoomId, owner);
            table.Seats[0] = table.Seats[1] = table.Seats[2] = null;
            InviteTable invite = new InviteTable { Code = code, Owner = owner, Expires = DateTime.Now.AddHours(InviteTable.Hours), Table = table };
            m_inviteTables[code] = invite;
            return invite;
        }
    }
}
