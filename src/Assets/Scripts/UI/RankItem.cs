    /// <summary>
    /// Holds one row of a ranking list as settable properties. Each of the four constructors fills
    /// a different subset: icon, name, VIP, item count and title; UID, VIP, name, item count, face
    /// ID and best score; popularity-game score, UID, VIP, name, level and achievement; or UID,
    /// icon, name, VIP, score, title and an award Item, where the score goes into ItemNum.
    /// Properties that the chosen constructor leaves unset keep their defaults, 0 or null, so
    /// readers must know which constructor built the row.
    /// </summary>
    public class RankItem
    {
        public RankItem(int icon, string name, int vip, long itemN, int titleName)
        {
            Icon = icon;
            Name = name;
            Vip = vip;
            ItemNum = itemN;
            Title = titleName;
        }
        public RankItem(int uid, int vip, string name, int itemN, int faceID, int maxScore)
        {
            UID = uid;
            Vip = vip;
            Name = name;
            ItemNum = itemN;
            FaceID = faceID;
            MaxScore = maxScore;
        }

        public RankItem(int popGameScore, int uid, int vip, string name, int level, int achievementID)
        {
            UID = uid;
            Vip = vip;
            Name = name;
            PopGameScore = popGameScore;
            PlayerLevel = level;
            AchievementID = achievementID;
        }

        public RankItem(int uid,int icon, string name, int vip, long score, int title, Item award)
        {
            UID = uid;
            Icon = icon;
            Name = name;
            Vip = vip;
            ItemNum = score;
            Title = title;
            Award = award;
        }
        public int PlayerLevel { get; set; }

        public int PopGameScore { get; set; }

        public int MaxScore { get; set; }

        public int FaceID { get; set; }

        public int UID { get; set; }
        public int AchievementID { get; set; }
        public int Icon { get; set; }
        public string Name { get; set; }
        public int Vip { get; set; }
        public int Title { get; set; }
        public long ItemNum { get; set; }
        public Item Award { get; set; }


    }
