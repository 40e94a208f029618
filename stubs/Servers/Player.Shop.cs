// Stands in for the game's servers: what the shop keeps of a player: the rookie package's start, the
// week/month/year cards, exchange counts and records.
// A new player here starts with exchange points and phone cards (Player's constructor), so that the exchange shop
// can be tried. A card is bought with money: no payment succeeds here, so only a test's own call gives one.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed class MonthCard
    {
        public int RemainDays;
        /// <summary>Today's award is still to be claimed (the client's isGainAward).</summary>
        public bool CanGain = true;
    }

    internal sealed partial class Player
    {
        public const int ExchangePointId = 3001, PhoneCardId = 8201;
        public const int RookiePackage = 31;
        public const int StartingExchangePoints = 150, StartingPhoneCards = 10;

        /// <summary>When the player was made (ms): the rookie package runs from then.</summary>
        public readonly long Created = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        /// <summary>Cards by the client's type key (the card's goods id): 50000 week, 50001 month, 50002 year.</summary>
        public readonly Dictionary<string, MonthCard> MonthCards = new Dictionary<string, MonthCard>();
        /// <summary>Times each exchange-shop goods was bought, and the records of those bought.</summary>
        public readonly Dictionary<int, int> Exchanged = new Dictionary<int, int>();
        public readonly JsonArray ExchangeRecords = new JsonArray();

        /// <summary>Takes n of an item; false (and nothing taken) when there are fewer.</summary>
        public bool Take(int id, long n)
        {
            if (Count(id) < n)
                return false;
            Add(id, -n);
            return true;
        }
    }
}
