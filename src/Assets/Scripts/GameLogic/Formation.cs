/*
 * Lays out a fish formation: each fish is created through FishPoolMngr and told its start
 * position, angle and id through FishForFormation.InitNormalFish. initFormation resets the running
 * index, then places fish in a fixed order through Ring, Block and TwoCirclesSide, all of which
 * end in Add. Add numbers the fish 1000, 1001 and so on, so both the ids and the fish order depend
 * on that call order. Positions are given relative to halfW and halfH, which are the screen size
 * divided by 200.
 */
using UnityEngine;
using FrameWork;

/// <summary>
/// 鱼阵：按阵型摆出鱼群，每条鱼交给 FishForFormation 游动。
/// 鱼的 ID 为 999 + 序号（序号从 1 开始，按下面摆放的顺序）
/// </summary>
public class Formation : Singleton<Formation>
{
    private const int ID_BASE = 999;

    private FISH_FORMATION m_type;
    private int m_index;

    public void initFormation(FISH_FORMATION type)
    {
        m_type = type;
        m_index = 0;
        // For example, a SCREEN_WIDTH of 1280 gives a halfW of 6.4, so a start at -halfW - 1 lies
        // at -7.4.
        float halfW = Define.SCREEN_WIDTH / 200f;
        float halfH = Define.SCREEN_HEIGHT / 200f;
        switch (type)
        {
            case FISH_FORMATION.Formation_Gun:
                // Five rows of 10 gives 50 zebra fish, with rows 0.9 apart going up and columns
                // 0.8 apart going left from the start x.
                Block(FishType.Fish_Zebra, -halfW - 1, -1.8f, 5, 10, 0.8f, 0.9f, 0);
                Block(FishType.Fish_BigEars, -halfW - 1, 2.7f, 1, 10, 0.8f, 0.9f, 0);
                break;
            case FISH_FORMATION.Formation_Sharks:
                Block(FishType.Fish_HeadSilverShark, -halfW - 2, -1.5f, 2, 4, 2.5f, 3f, 0);
                Block(FishType.Fish_GoldShark, -halfW - 3, 0, 1, 3, 2.5f, 1f, 0);
                break;
            case FISH_FORMATION.Formation_SixCircles:
                for (int i = 0; i < 6; i++)
                {
                    // Six rings of 10 fish each, with centres 2.5 apart going left and alternating
                    // between y = 1.5 and y = -1.5.
                    Ring(FishType.Fish_YellowSpot, -halfW - 1 - i * 2.5f, i % 2 == 0 ? 1.5f : -1.5f, 0.8f, 10);
                }
                break;
            case FISH_FORMATION.Formation_Pool:
                Add(FishType.Fish_GoldShark, 0, 0, 0);
                Ring(FishType.Fish_Lamp, 0, 0, 2.2f, 10);
                Ring(FishType.Fish_Hedgehog, 0, 0, 2.5f, 14);
                Ring(FishType.Fish_Ugly, 0, 0, 2.8f, 20);
                Ring(FishType.Fish_Shrimp, 0, 0, 3f, 69);
                break;
            case FISH_FORMATION.Formation_Ray1:
                Add(FishType.coralReef_Turtle, 0, 0, 0);
                // Rings of radius 0 stack every fish on the centre and only spread their angles.
                // With perTurn set, the angles repeat: 90 fish at 15 per turn make 6 passes over
                // 15 angles spaced 24 degrees apart.
                Ring(FishType.Fish_Beauty, 0, 0, 0, 3);
                Ring(FishType.Fish_Zebra, 0, 0, 0, 90, 15);
                Ring(FishType.Fish_YellowSpot, 0, 0, 0, 119, 20);
                Ring(FishType.Fish_Shrimp, 0, 0, 0, 177, 29);
                break;
            case FISH_FORMATION.Formation_RedCarpet:
                // A negative dx lays the columns out to the right: 12 shrimp 0.9 apart starting at
                // -halfW + 1, in a row above halfH at angle PI/2. The next line places the mirror
                // row below -halfH.
                Block(FishType.Fish_Shrimp, -halfW + 1, halfH + 1, 1, 12, -0.9f, 0, Mathf.PI / 2);
                Block(FishType.Fish_Shrimp, -halfW + 1, -halfH - 1, 1, 12, -0.9f, 0, -Mathf.PI / 2);
                Block(FishType.Fish_Turtle, -halfW - 1, 0, 1, 4, 2f, 0, 0);
                Block(FishType.Fish_Butterfly, halfW + 1, 0.8f, 1, 4, -2f, 0, Mathf.PI);
                break;
            case FISH_FORMATION.Formation_TwoCircles:
                TwoCirclesSide(-halfW / 2 + 0.5f);
                TwoCirclesSide(halfW / 2 - 0.5f);
                break;
            case FISH_FORMATION.Formation_BigFishes:
                Block(FishType.Fish_HeadGoldenShark, -halfW - 2, 1.5f, 1, 15, 2f, 0, 0);
                Block(FishType.Fish_HeadSilverShark, -halfW - 2, -1.5f, 1, 17, 2f, 0, 0);
                Block(FishType.Fish_GoldShark, halfW + 2, 1.5f, 1, 16, -2f, 0, Mathf.PI);
                Block(FishType.Fish_Bat, halfW + 2, -1.5f, 1, 16, -2f, 0, Mathf.PI);
                break;
            case FISH_FORMATION.Formation_NineCircle:
                FishType[] types = { FishType.Fish_Shrimp, FishType.Fish_YellowSpot, FishType.Fish_Ugly, FishType.Fish_Hedgehog, FishType.Fish_Lamp,
                    FishType.Fish_Turtle, FishType.Fish_Trailer, FishType.Fish_Arrow, FishType.Fish_HeadSilverShark };
                foreach (FishType t in types)
                {
                    Ring(t, 0, 0, 0, 12);
                }
                break;
            case FISH_FORMATION.Formation_Noname1:
                Block(FishType.Fish_Butterfly, -halfW - 1, -1.5f, 4, 8, 1f, 1f, 0);
                break;
            case FISH_FORMATION.Formation_Roatete:
                Ring(FishType.Fish_Grass, 0, 0, 1f, 30);
                Ring(FishType.Fish_Zebra, 0, 0, 1f, 10);
                break;
        }
    }

    //两个圆阵之一：中心一条大鱼和四圈鱼
    private void TwoCirclesSide(float cx)
    {
        Add(FishType.Fish_HeadGoldenShark, cx, 0, 0);
        // The lamp count depends on the fish already placed. The left side starts with m_index at
        // 1 and gets 12 lamps, for 1+12+23+39+39 = 114 fish. The right side's shark brings m_index
        // to 115, so it gets 13 lamps.
        Ring(FishType.Fish_Lamp, cx, 0, 1.5f, m_index < 100 ? 12 : 13);
        Ring(FishType.Fish_Hedgehog, cx, 0, 1.8f, 23);
        Ring(FishType.Fish_Ugly, cx, 0, 2.1f, 39);
        Ring(FishType.Fish_Shrimp, cx, 0, 2.25f, 39);
    }

    //一圈鱼，rot 为鱼在圈上的角度；perTurn 不为 0 时每 perTurn 条转一圈
    private void Ring(FishType fishType, float cx, float cy, float r, int count, int perTurn = 0)
    {
        // Without perTurn, every fish gets its own angle. An angle of 0 puts a fish at (cx, cy +
        // r), and because sin gives x and cos gives y, the angles advance clockwise from the top.
        int n = perTurn > 0 ? perTurn : count;
        for (int k = 0; k < count; k++)
        {
            // The angle index k % n restarts after every n fish; for example, count 10 with n 10
            // spaces the fish 36 degrees apart.
            float rot = 2 * Mathf.PI * (k % n) / n;
            Add(fishType, cx + r * Mathf.Sin(rot), cy + r * Mathf.Cos(rot), rot);
        }
    }

    //成排的鱼，从 (x, y) 起每行 cols 条，列距 dx（向屏幕外排），行距 dy
    private void Block(FishType fishType, float x, float y, int rows, int cols, float dx, float dy, float rot)
    {
        for (int i = 0; i < rows; i++)
        {
            for (int j = 0; j < cols; j++)
            {
                Add(fishType, x - j * dx, y + i * dy, rot);
            }
        }
    }

    private void Add(FishType fishType, float x, float y, float rot)
    {
        // The pre-increment makes the first id 1000. Ids stay unique within one formation because
        // m_index is reset only in initFormation.
        int id = ID_BASE + (++m_index);
        Fish fish = new Fish();
        fish.FishId = id;
        fish.FishType = fishType;
        // When CreateFish returns null, that fish is skipped but its id is still used, so the ids
        // after it keep their place in the order.
        Transform clone = FishPoolMngr.Instance().CreateFish(fish, null, true);
        if (clone != null)
        {
            clone.GetComponent<FishForFormation>().InitNormalFish(m_type, x, y, rot, id, fishType, -1);
        }
    }
}
