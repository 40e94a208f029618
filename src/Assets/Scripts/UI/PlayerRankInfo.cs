/*
 * Groups the rank screen's data: requestRank and requestPopRank payloads, RankItem rows, last
 * week's champion, and the player's own rank and score.
 */
using System.Collections.Generic;


    public class PlayerRankInfo
    {
        public requestRank rankData;
        public List<RankItem> rankItems;
        public RankItem lastWeekChampion;
        public requestPopRank popRankData;
        public int selfRank;
        public ulong selfScore;
    }
