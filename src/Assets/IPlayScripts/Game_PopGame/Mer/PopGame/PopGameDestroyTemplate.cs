/*
 * Holds per-block destruction rules from the "PopGameDestory" table: the score for clearing the
 * block, touch and congratulation sounds, congratulation text, and two lists of bomb ids. StepBomb
 * and BombId each return a random id from their list, or -1 when the list is empty. Callers must
 * check for -1, or use HasBomb, before using the id. Analysic rebuilds both lists on each call.
 */
using System;
using SimpleJson;
using System.Collections.Generic;
using FrameWork;
using UnityEngine;
namespace PopGame
{
   public class PopGameDestoryTemplate : ITemplate
    {
        public int ID { get; private set; }

        // 消除每个糖家所得到的数值
        public int Score { get; private set; }

        // 点击方块时候播放的音乐效果
        public EN_MUSIC_TYPE TouchMusic { get; private set; }

        // 达成目标之后的音乐效果
        public EN_MUSIC_TYPE CongrateMusic { get; private set; }

        // 当步数不足时，将使用若干个引爆弹出现
        private List<int> stepBombGroup { get; set; }
        /// <summary>
        /// UnityEngine.Random.Range with int bounds excludes the upper bound, so the index stays
        /// within 0..Count-1. Each read draws again, so two reads may return different ids.
        /// </summary>
        public int StepBomb 
        {
            get 
            {
                if (stepBombGroup.Count <= 0)
                {
                    return -1;
                }
                else
                {
                    return stepBombGroup[UnityEngine.Random.Range(0, stepBombGroup.Count)];
                }
            }
        }

        // 是否可以爆炸
        public bool HasBomb { get { return bombGroup.Count > 0; } }

        // 爆炸，每次爆炸爆炸的类型不一样
        private List<int> bombGroup { get; set; }
        /// <summary>
        /// Same uniform pick as StepBomb, drawn from the "bomb" list.
        /// </summary>
        public int BombId
        {
            get
            {
                if (bombGroup.Count <= 0)
                {
                    return -1;

                }
                else
                {
                    return bombGroup[UnityEngine.Random.Range(0, bombGroup.Count)];
                }
            }
        }

        // 祝贺语句
        public string CongratWords { get; private set; }




        /// <summary>
        /// The "leftStepbomb" array feeds StepBomb and the "bomb" array feeds BombId and HasBomb.
        /// The two music strings are converted through ParseMusicEnum.
        /// </summary>
        public void Analysic(int id, JsonObject js)
        {
            ID = id;
            Score = js.GetInt("score");
            stepBombGroup = new List<int>();
            bombGroup = new List<int>();
            js.GetArray("bomb").ForEach(p => bombGroup.Add(p.TryParseInt()));
            js.GetArray("leftStepbomb").ForEach(p => stepBombGroup.Add(p.TryParseInt()));
            CongratWords = js.GetString("congratWords");
            TouchMusic = js.GetString("touchMusic").ParseMusicEnum();
            CongrateMusic = js.GetString("congratMusic").ParseMusicEnum();
        }
    }

   public class PopGameDestoryTemplateMgr : TemplateMgr<PopGameDestoryTemplateMgr, PopGameDestoryTemplate>
   {
       public PopGameDestoryTemplateMgr()
           : base()
       {
           this.Load("PopGameDestory");
       }
   }
}
