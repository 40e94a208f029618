// Stands in for the game's servers: a player's daily rewards. The first seven days from registration are the new
// player's wheel (one spin a day, lunpan table by day), the days after them the daily sign-in (signAward, one card
// a day in turn) with the activity boxes (active table, paid with activity points); either is "today's reward".
// The tomorrow gift is shown the first two days and can be taken from the second; an invite code is taken once.
// A new player holds the novice gift's items (Player's constructor), which the client shows on the first arrival.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        public const int ActivityId = 1301;
        const int WheelDays = 7;
        /// <summary>The novice gift (the client's UINoviceAward): what a new player holds of locks and rage, besides the first cannon.</summary>
        public const int LockId = 4011, RageId = 4012, StartingLocks = 5, StartingRage = 5;

        /// <summary>The day the player registered (GameServers.PlayerDays makes new players older).</summary>
        public DateTime Registered = DateTime.Today;
        /// <summary>The last day today's reward (a sign-in or a spin) was taken.</summary>
        public DateTime LastDailyReward = DateTime.MinValue;
        public int SignIns;
        /// <summary>The activity box to open next; BoxesDone once the last is open.</summary>
        public int BoxRewardId = 1;
        public bool BoxesDone;
        public bool TomorrowGiftTaken;
        /// <summary>The online-time gift's next stage (onLine table).</summary>
        public int OnlineRewardId;
        /// <summary>Whether this player has taken an inviter's (or promoter's) code, and how many took this player's.</summary>
        public bool Recommended;
        public int Recommends;
        /// <summary>The start of each lucky-packet round whose packet this player opened.</summary>
        public readonly HashSet<DateTime> LuckyPacketsOpened = new HashSet<DateTime>();

        /// <summary>1 on the day of registration.</summary>
        public int Day
        {
            get { return (DateTime.Today - Registered).Days + 1; }
        }

        public bool OnWheel
        {
            get { return Day <= WheelDays; }
        }

        public bool DailyRewardTaken
        {
            get { return LastDailyReward == DateTime.Today; }
        }

        /// <summary>The client's loginDays: the wheel's day less one, or the sign-in card of today.</summary>
        public int LoginDays
        {
            get { return OnWheel ? Day - 1 : (DailyRewardTaken ? SignIns - 1 : SignIns) % 7; }
        }

        /// <summary>The client's newUserPanTimes: 0 past the wheel's days, else 1 + today's spins.</summary>
        public int PanTimes
        {
            get { return OnWheel ? (DailyRewardTaken ? 2 : 1) : 0; }
        }
    }
}
