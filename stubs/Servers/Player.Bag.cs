// Stands in for the game's servers: the player's bag (diamond and items beside gold), as bagInfo and onModifyBag send it.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Player
    {
        /// <summary>Bag id the client reads as diamond.</summary>
        public const int DiamondId = 2001;

        public long Diamond;
        /// <summary>Every other item's count, by item id.</summary>
        public readonly SortedDictionary<int, long> Items = new SortedDictionary<int, long>();

        public long Count(int id)
        {
            long count;
            return id == GoldId ? Gold : id == DiamondId ? Diamond : Items.TryGetValue(id, out count) ? count : 0;
        }

        /// <summary>Adds (or, with a negative count, takes) items; an item whose count reaches 0 leaves the bag.</summary>
        public void Add(int id, long count)
        {
            if (id == GoldId)
                Gold += count;
            else if (id == DiamondId)
                Diamond += count;
            else if (Count(id) + count > 0)
                Items[id] = Count(id) + count;
            else
                Items.Remove(id);
        }

        public void Add(JsonObject goods)
        {
            foreach (KeyValuePair<string, JsonNode> item in goods)
            {
                Add(int.Parse(item.Key), long.Parse(item.Value.ToString()));
            }
        }
    }

    internal sealed partial class Store
    {
        public Player FindByNickName(string nickName)
        {
            foreach (Player player in m_players.Values)
            {
                if (player.NickName == nickName)
                    return player;
            }
            return null;
        }
    }
}
