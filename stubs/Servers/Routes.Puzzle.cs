// Stands in for the game's servers: the puzzle boards (gameFrame.playerHandler getImage, clickImagePiece,
// getImageAward): a piece from the bag goes to its slot, and a full board pays the puzzle's award once.
// Answers {code}: 0 done, 1 slot already filled or board not full, -100 piece not in the bag, -300 no such puzzle.
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    internal sealed partial class Routes
    {
        const int SlotFilled = 1, PieceMissing = -100, PuzzleMissing = -300;

        static JsonObject Code(int code)
        {
            return new JsonObject { ["code"] = code };
        }

        void AddPuzzle()
        {
            Bound("gameFrame.playerHandler.getImage", (player, msg) => new JsonObject { ["code"] = 0, ["info"] = player.PuzzleInfo() });
            Bound("gameFrame.playerHandler.clickImagePiece", (player, msg) =>
            {
                JsonNode puzzle = Tables.Get("puzzle")[Json.Str(msg, "id")];
                int index = Json.Int(msg, "index");
                if (puzzle == null || index < 0 || index >= 9)
                    return Code(PuzzleMissing);
                int[] slots = player.Puzzle(Json.Int(msg, "id"));
                int piece = int.Parse(puzzle["cost"].AsObject().ElementAt(index).Key);
                if (slots[index] == 1)
                    return Code(SlotFilled);
                if (player.Count(piece) < 1)
                    return Code(PieceMissing);
                player.Add(piece, -1);
                slots[index] = 1;
                m_store.PushBag(player);
                return Code(0);
            });
            Bound("gameFrame.playerHandler.getImageAward", (player, msg) =>
            {
                JsonNode puzzle = Tables.Get("puzzle")[Json.Str(msg, "id")];
                if (puzzle == null)
                    return Code(PuzzleMissing);
                int[] slots = player.Puzzle(Json.Int(msg, "id"));
                if (slots.Contains(0))
                    return Code(SlotFilled);
                System.Array.Clear(slots);
                player.Add(puzzle["award"].AsObject());
                m_store.PushBag(player);
                return new JsonObject { ["code"] = 0, ["award"] = puzzle["award"].DeepClone() };
            });
        }
    }
}
