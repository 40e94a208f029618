/*
 * One board line piece. Assigning data swaps its sprite, and SetSingleLine picks a template and
 * places the piece on the grid. Destory switches it to its ChangeWhenDie template and hides it.
 */
using UnityEngine;
using PopGame;
using FrameWork;

namespace PopGame
{
	public class SingleLine : MonoBehaviour
	{
		public EN_LINE_TYPE type;
		private PopLineTemplate mData;
		public PopLineTemplate data
		{
			get
			{
				return mData;
			}
			set
			{
				mData = value;
				// Every assignment restyles the sprite, so data must not be set before Awake has
				// fetched colorSprite.
				Setcolor();
			}
		}
		
		private UISprite colorSprite;

		public Pos position;
		
		public void Destory()
		{
			data = mData.ChangeWhenDie.Get_PopLineTemplate();
			gameObject.SetActive(false);
		}
		
		private void Awake()
		{
			colorSprite = GetComponent<UISprite>();
		}

		private void Setcolor()
		{
			// Templates marked IsNull hide the sprite, but its name and size are still updated.
			colorSprite.enabled = !data.IsNull;
			colorSprite.spriteName = mData.BasePic;
			colorSprite.ResizeSprit(80, 80);
		}
		
		public void SetSingleLine(int id, EN_LINE_TYPE _type, Pos _positon)
		{
			if (id.CheckID_PopSquareTemplate())
			{
				data = id.Get_PopLineTemplate();
			}
			else
			{
				data = PopGameMgr.ENMPTYPOPSINGLE.Get_PopLineTemplate();
			}
			position = _positon;
			
			gameObject.transform.localPosition = PositionToRealPositon(_positon, _type);
		}
		
		public static Vector3 PositionToRealPositon(Pos vec2, EN_LINE_TYPE linetype)
		{
			switch (linetype)
			{
			// Each grid step is SIDEHEIGHT units. Vertical lines are offset by -322 on x and -276
			// on y, and horizontal ones the other way round. So (2, 0) vertical lands at (-138,
			// -276), and horizontal at (-92, -322).
			case EN_LINE_TYPE.VERTICAL: return new Vector3(vec2.x * PopGameMgr.SIDEHEIGHT - 322, vec2.y * PopGameMgr.SIDEHEIGHT - 276, 0);

			default: return new Vector3(vec2.x * PopGameMgr.SIDEHEIGHT - 276, vec2.y * PopGameMgr.SIDEHEIGHT - 322, 0);
			}
		}
	}
}
