/*
 * Holds the per-square settings of the pop game. Each PopSquareTemplate fills its read-only
 * properties from one JSON entry in Analysic, using a default for every missing key.
 * PopSquareTemplateMgr reads the "PopSquare" table through the generic template manager as soon as
 * it is built.
 */
namespace PopGame
{
using UnityEngine;
using SimpleJson;


	public class PopSquareTemplate: FrameWork.ITemplate
	{
		public PopSquareTemplate() { }

		public int ID { get; private set; }
		
		public EN_MUSIC_TYPE DieMusic { get; private set; }
		
		public string BasePic { get; private set; }
		
		public string AnotherPic { get; private set; }
		
		public string PickPic { get; private set; }

		public bool CanTouch { get; private set; }
		
		public string TouchEffect { get; private set; }
		
		public bool CanClick { get; private set; }
		
		public bool CanDropDownTrigger { get; private set; }
		
		public bool CanTriggerByBoob { get; private set; }
		
		public bool CanBlock { get; private set; }

		public bool CanTrigger { get; private set; }
		
		public int ColorType { get; private set; }
		
		public int ChangeWhenDie { get;private set; }

		public string DieEffect { get; private set; }
		
		public int BombType { get; private set; }
		
		public int BombRange { get; private set; }
		
		public Item DropItem { get; private set; }
		
		public int AddStep { get; private set; }
		
		public int AddTimes { get; private set; }
		
		public bool IsNull { get; private set; }
		
		public int BaseScore { get; private set; }
		
		public bool IsEverBlock { get; private set; }
				
		/// <summary>
		/// Fills every property from one JSON entry keyed by id. A missing string key becomes
		/// empty, a missing bool false and most missing ints -1, but changeWhenDie defaults to 1
		/// and baseScore to 0.
		/// </summary>
		public void Analysic(int id, JsonObject js)
		{
			this.ID = id;
			this.PickPic = Utils.GetString(js, "pickPic", string.Empty);
			this.BasePic = Utils.GetString(js, "basePic", string.Empty);
			this.AnotherPic = Utils.GetString(js, "anotherPic", string.Empty);
			
			// IsNull depends on the id alone and not on any JSON key, and it must be set before
			// IsEverBlock is worked out at the end.
			this.IsNull = id == 100001;
			this.CanTouch = Utils.GetBool (js, "canTouch", false);
			this.TouchEffect = Utils.GetString(js, "touchEffect", string.Empty);
			this.CanClick = Utils.GetBool(js, "canClick", false);
			this.CanTriggerByBoob = Utils.GetBool(js, "canTriggerByBomb", false);
			this.CanDropDownTrigger = Utils.GetBool(js, "canDropDownTrigger", false);
			this.CanBlock = Utils.GetBool(js, "canBlock", false);
			this.CanTrigger = Utils.GetBool(js, "canTrigger", false);
			this.ColorType = Utils.GetInt(js, "colorType", -1);
			this.ChangeWhenDie = Utils.GetInt(js, "changeWhenDie", 1);
			this.DieMusic = Utils.ParseMusicEnum(Utils.GetString(js, "dieMusic", string.Empty));
			this.DieEffect = Utils.GetString(js, "dieEffect", string.Empty);
			this.BombType = Utils.GetInt(js, "bombType", -1);
			this.BombRange = Utils.GetInt(js, "bombRange", -1);
			// DropItem is null when the key is absent; when present, its value is parsed as an
			// item id and paired with a count of 1.
			this.DropItem = js.ContainsKey("dropItem") ? new Item(Utils.TryParseInt(js["dropItem"]), 1) : null;
			this.AddStep = Utils.GetInt(js, "addStep", -1);
			this.AddTimes = Utils.GetInt(js, "addTimes", -1);
			this.BaseScore = Utils.GetInt( js, "baseScore", 0 );
			// A square is a permanent block only when it is not the null square, can block, and
			// cannot be triggered, clicked or touched. For example, canBlock true with the other
			// three false gives true, and adding canClick true gives false. It reads the flags set
			// above, so it must stay last.
			this.IsEverBlock = !this.IsNull && CanBlock && !CanTrigger && !CanClick && !CanTouch;

		}
	}


	public class PopSquareTemplateMgr: FrameWork.TemplateMgr<PopSquareTemplateMgr, PopSquareTemplate>
	{	
		public PopSquareTemplateMgr()
		{
			// Runs in the constructor, so the table is read as soon as the manager instance
			// exists.
			base.Load("PopSquare");
		}
	}











}
