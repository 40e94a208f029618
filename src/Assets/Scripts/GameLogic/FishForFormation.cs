/*
 * Moves one pooled fish along a scripted formation pattern on each physics step. InitNormalFish
 * sets the fish's start position, heading angle, formation type and slot, and resets its timers.
 * FixedUpdate then sends control to one update method per formation, but only while the pool's
 * dictionary holds key Index+999. The update methods share newVector, totalTime, Rot and r as
 * working state. They convert pixel distances to world units by dividing by 100, and ask the pool
 * to delete the fish once it leaves its bounds.
 */
using UnityEngine;
using FrameWork;

public class FishForFormation : MonoBehaviour {

	/// <summary>
	/// Previous position; FormationRotate compares against it to find the direction the fish is
	/// moving.
	/// </summary>
	private Vector3 lastPosition = new Vector3(0,0,0);  
	/// <summary>
	/// newVector is the working position shared by every update method; moveToward is the last
	/// non-zero movement step.
	/// </summary>
	private Vector3 newVector, moveToward;
	private Quaternion fishRotate;
	private float radius_x;
	private float radius_y;
	private float Radius = 1f;
	/// <summary>
	/// FormationRotate phase: 1 means only the radius pulses, 2 means the angle also advances.
	/// </summary>
	private int stage;
	/// <summary>
	/// In FormationRotate this is the pulse frequency; in UpdatePool and UpdateTwoCircles it is the
	/// orbit radius in pixels.
	/// </summary>
	private float r;
	private FrameWork.FishType m_FishType;
	private bool firstIn = true;
	private float totalTime;
	/// <summary>
	/// Horizontal speed in units per second for UpdateSixCircles and UpdateNoname1; FormationRotate
	/// reuses it to hold the Time.time at which the current stage began.
	/// </summary>
	private float Speed;
	/// <summary>
	/// Formation slot with 999 removed; the pool keys this fish by Index+999, so every lookup and
	/// delete adds 999 back.
	/// </summary>
	public int Index;
	/// <summary>
	/// Heading or orbit angle in radians.
	/// </summary>
	private float Rot;
	private float fTotalRot;
	
	private void Start () {
		newVector.x         = 0;
		newVector.y         = 0;
		newVector.z         = 0;
	}
    /// <summary>
    /// 注意：通过类似属性m_iFishPathId值是为了表明该鱼有没有经过路线索引瓷砖table文件
    /// <summary>
	public void InitNormalFish(FrameWork.FISH_FORMATION formationType,float x,float y,float rot,int index,FrameWork.FishType fishtype,int iPathId){
        // Clearing these lets a pooled object start its one-shot snap and its distance counter
        // afresh on each reuse.
        m_onlyOnceFlag = false;
        m_totalDs = 0;
		m_FishType = fishtype;
		m_iFishPathId = iPathId;
		mFormationType = formationType;
		Rot = rot;
		// For example, index 1005 gives Index 6, and iFishIndex 5 in the methods that use Index-1.
		Index = index - 999;
		// Keeps the current z and overwrites only x and y.
		newVector = gameObject.transform.position;
		newVector.x = x;
		newVector.y = y;
	    gameObject.transform.position = newVector;
	    Speed = 0.55f;          // 550/1000F/1
	    totalTime = 0;
		fTotalRot = 0f;
	}
	void FixedUpdate () 
	{
		// The fish only moves while the pool still holds its key.
		if(null != FishPoolMngr.Instance () && FishPoolMngr.Instance().mFish_ID_Dictionary.ContainsKey(Index + 999))    // 如果该池里面有当前键值
		{
			// A formation type that is not listed leaves the fish where it is.
			switch(mFormationType)
			{
			case FrameWork.FISH_FORMATION.Formation_Roatete:
                FormationRotate();
				break;
			case FrameWork.FISH_FORMATION.Formation_Gun:
				UpdateGun();
				break;
			case FrameWork.FISH_FORMATION.Formation_Sharks:
				UpdateSharks();
				break;
			case FrameWork.FISH_FORMATION.Formation_SixCircles:
				UpdateSixCircles();
				break; 
			case FrameWork.FISH_FORMATION.Formation_Pool:
				UpdatePool();
				break; 
			case FrameWork.FISH_FORMATION.Formation_Ray1:
				UpdateRay1();
				break;
			case FrameWork.FISH_FORMATION.Formation_RedCarpet:
				UpdateRedCarpet();
				break;
			case FrameWork.FISH_FORMATION.Formation_TwoCircles:
				UpdateTwoCircles();
				break;
			case FrameWork.FISH_FORMATION.Formation_BigFishes:
				UpdateBigFishes();
				break;
			case FrameWork.FISH_FORMATION.Formation_NineCircle:
				UpdateNineCircle();
				break;
			case FrameWork.FISH_FORMATION.Formation_Noname1:
				UpdateNoname1();
				break;
			}
		}
	}

    void FormationRotate()  
    {  
		Vector3 tempP = gameObject.transform.position;
		// moveToward changes only when the fish actually moved, so the facing direction survives a
		// frame with no movement.
		if (tempP != lastPosition) 
		{   
			moveToward  = (tempP - lastPosition);  
			lastPosition = tempP;   
			// Zeroing z keeps the look direction in the XY plane.
			moveToward.z = 0;
		}   
		
		//condition 1
		if (firstIn == true)   
		{   
			Speed = Time.time;   
			firstIn = false;   
			stage = 1;   
			
			// 360/20 is integer arithmetic giving 18 degrees per slot, so Index 5 gives 90
			// degrees, or about 1.571 rad.
			Rot = 360/20*Index*Mathf.Deg2Rad;   
			
			radius_x = Radius * Mathf.Sin(Rot);   
			radius_y = Radius * Mathf.Cos(Rot);  
			r = 0.5f;
		}   
		
		if (stage == 1 || stage == 2) 
		{   
			// Radius stays between 0 and 3; with r = 0.5, |sin| repeats about every 6.3 s.
			Radius = Mathf.Abs(3 * Mathf.Sin (Time.time * r));   
			float tempTime = Time.time;   
			// Stage 2 begins only after at least 4 s in stage 1 and near the pulse peak (radius at
			// least 2.8).
			if(tempTime - Speed > 4 && Radius >= 2.8)
			{   
				stage = 2;   
				Speed =  Time.time;   
			}   
		}   
		
		//condition 2
		if (stage == 2)   
		{   
			float tempTime = Time.time;   
			// Stage 2 spins the ring at 1 rad/s.
			Rot += Time.deltaTime * 1f;   
			Radius = Mathf.Abs(3 * Mathf.Sin (Time.time * r));   
			// After 5 s the fish returns to stage 1; slots 1 to 30 keep frequency 0.5 and the
			// others pulse more slowly at 0.2.
			if (tempTime - Speed > 5)   
			{   
				Debuger.Log("从这里开始");
				stage = 1;
				Speed =  Time.time;   
				if(Index >= 1 && Index < 31)  
					r = 0.5f;   
				else   
					r = 0.2f;   
			}
		}   
		
		radius_x = Radius * Mathf.Sin(Rot);   
		radius_y = Radius * Mathf.Cos(Rot);  
		
		fishRotate.SetLookRotation(moveToward);  
		transform.rotation = fishRotate;  
		// The position is absolute around the world origin, not offset from the previous position.
		gameObject.transform.position = new Vector3(radius_x,radius_y,0);  
		

    }

	void UpdateGun()
	{
		// Drifts right at 0.6 units per second.
		float offsetX = 0.6f*Time.deltaTime;
		newVector = gameObject.transform.position;	
		newVector.x += offsetX;
		transform.position = newVector;
		
		// Treats 100 pixels as one unit; on a 1280-pixel screen the fish is removed once x reaches
		// 13.8.
		if(newVector.x >= (Screen.width)/100f + 1)
		{
			FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
		}
	}
	void UpdateSharks()
	{
		float offsetX = 0.55f*Time.deltaTime;
		
		newVector = gameObject.transform.position;	
		newVector.x += offsetX;
		transform.position = newVector;
		
		// Same test as UpdateGun, but without the extra 1-unit margin.
		if(newVector.x >= (Screen.width)/100f)
		{
			FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
		}
	}
	void UpdateSixCircles()
	{
		// Speed is 0.55 from InitNormalFish.
		float offsetX = Speed*Time.deltaTime;
		
		newVector = gameObject.transform.position;	
		newVector.x += offsetX;
		transform.position = newVector;
		
		if(newVector.x >= (Screen.width)/100f)
		{
			FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
		}
	}
	void UpdatePool()
	{
		float tX = 0;
		float tY = 0;
		// Zero-based slot used to choose the ring.
		int iFishIndex = Index - 1;
		totalTime += Time.deltaTime;
		float offsetX = 0.55f*Time.deltaTime;
		newVector = gameObject.transform.position;
		// Departure time is 18+2*(int)type seconds, so a type value of 3 leaves at 24 s; the gold
		// shark leaves at 40 s.
		if((m_FishType != FrameWork.FishType.Fish_GoldShark && totalTime > (18+2*(int)m_FishType)) || (m_FishType == FrameWork.FishType.Fish_GoldShark && totalTime > 40f))  
		{  
			offsetX = 1.5f*Time.deltaTime;  
			// (sin(Rot+π/2), cos(Rot+π/2)) equals (cos Rot, -sin Rot), the tangent of the orbit
			// below, so the fish fly off along their circle's edge.
			newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);
			newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);
			transform.position = newVector;  
			// SCREEN_WIDTH/200 is half the screen in units, so the fish is deleted 2 units past
			// either edge.
			if(Mathf.Abs(newVector.x) > FrameWork.Define.SCREEN_WIDTH/200f + 2
				||Mathf.Abs(newVector.y) > FrameWork.Define.SCREEN_HEIGHT/200f + 2)  
			{   
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);  
			}   
		}   
		else  
		{  
			// Only slots 0 to 113 orbit; higher slots hold still until departure.
			if(iFishIndex < 114)  
			{  
				// Slot 0 is the centre fish: it stays in place, while its angle advances and it
				// spins.
				if(iFishIndex < 1)  
				{  
					r = 0;  
					Rot += Time.deltaTime*0.3f;   
					// Converts 0.15 rad/s to degrees for Rotate.
					transform.Rotate(Time.deltaTime*0.15f / Mathf.PI * 180,0,0);
				}  
				else   
				{  
					// Rings by slot: 1 to 10 at 220 px, 11 to 24 at 250, 25 to 44 at 280, the rest
					// at 300.
					if(iFishIndex < 11)  
					{  
						r = 220;  
					}  
					else if(iFishIndex < 25)  
					{  
						r = 250;  
					}  
					else if(iFishIndex < 45)  
					{  
						r = 280;  
					}  
					else  
					{   
						r =  300;  
					}   
					Rot += Time.deltaTime*0.3f; 
					// Pixel orbit around the origin; r = 220 and Rot = 0 give (0, 220), which
					// becomes (0, 2.2) units after the division.
					newVector.x = tX + r*Mathf.Sin(Rot);   
					newVector.y = tY + r*Mathf.Cos(Rot);   
					newVector.x = newVector.x / 100; 
					newVector.y = newVector.y / 100; 
					transform.position = newVector;                 //当前鱼的位置   
					transform.Rotate(Time.deltaTime*0.3f / Mathf.PI * 180,0,0);
				} 
			}   
		}  
	}
	void UpdateRay1()
	{
		// newVector is not reloaded from transform in this method, so it carries the position from
		// step to step.
		float dt = Time.deltaTime;
		totalTime += dt;
		float offsetX = 0;
		// Index 0 and 1 are the reef centrepiece: it snaps to the origin after 1 s, then from 4 s
		// its alpha falls by 1 per second until it is deleted.
		if(Index < 2)  
		{  
			if(!m_onlyOnceFlag && totalTime > 1)  
			{  
				newVector.x = 0;  
				newVector.y = 0;  
				transform.position = newVector;  
				m_onlyOnceFlag = true;  
			}  
			if(totalTime > 4)  
			{     
				Color c = transform.FindChild("coralReef").GetComponent<tk2dSprite>().color;  
				c = new Color(c.r,c.g,c.b,c.a - dt);  
				transform.FindChild("coralReef").GetComponent<tk2dSprite>().color = c;  
				if(c.a <= 0)  
				{   
					FishPoolMngr.Instance().DeleteFishForFormation(Index+999);  
				}   
			}  
		}   
		else if(Index < 5)  
		{  
			// Index 2, 3 and 4 launch at 2, 3 and 4 seconds.
			if(totalTime > 1 + (Index - 1))  
			{  
				if(!m_onlyOnceFlag)  
				{  
					newVector.x = 0;  
					newVector.y = 0;  
					transform.position = newVector;  
					m_onlyOnceFlag = true;  
				}  
				// Speed starts at 1.5 and grows with the distance already covered in m_totalDs, so
				// these fish speed up as they move outward.
				offsetX = (1.5f + m_totalDs/(FrameWork.Define.SCREEN_WIDTH/100))*dt;  
				m_totalDs += offsetX;  
				newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);  
				newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);  
				transform.position = newVector;  
			}  
		}  
		else if(Index < 95)  
		{  
			// Index 5 to 94 launch from 5 s, staggered within groups of 15; Index 12 gives 7/6,
			// about 1.17, so it launches at about 6.17 s.
			if(totalTime > 5 && totalTime > 5 + (Index - 5) % 15 / 6f)  
			{  
				if(!m_onlyOnceFlag)  
				{  
					newVector.x = 0;  
					newVector.y = 0;  
					transform.position = newVector;  
					m_onlyOnceFlag = true;  
				}   
				// Base speed 1, growing with distance relative to half the screen width.
				offsetX = (1 + m_totalDs/(FrameWork.Define.SCREEN_WIDTH/100/2))*dt;  
				m_totalDs += offsetX;  
				newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);  
				newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);  
				transform.position = newVector;  
			}  
		}   
		else if(Index < 214)  
		{  
			// Second wave, Index 95 to 213, starting at 10 s in groups of 20.
			if(totalTime > 10 && totalTime > 10 + (Index - 95) % 20 / 6f)  
			{  
				if(!m_onlyOnceFlag)  
				{  
					newVector.x = 0;  
					newVector.y = 0;  
					transform.position = newVector;  
					m_onlyOnceFlag = true;  
				}  
				offsetX = (1 + m_totalDs/(FrameWork.Define.SCREEN_WIDTH/100/2))*dt;   
				m_totalDs += offsetX;  
				newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);  
				newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);  
				transform.position = newVector;  
			}  
		}  
		else if(Index < 391)  
		{  
			// Third wave, Index 214 to 390, starting at 15 s in groups of 29.
			if(totalTime > 15 && totalTime > 15 + (Index - 214) % 29 / 6f)  
			{  
				if(!m_onlyOnceFlag)  
				{  
					newVector.x = 0;  
					newVector.y = 0;  
					transform.position = newVector;  
					m_onlyOnceFlag = true;  
				}  
				offsetX = (1 + m_totalDs/(FrameWork.Define.SCREEN_WIDTH/100/2))*dt;   
				m_totalDs += offsetX;  
				newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);  
				newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);  
				transform.position = newVector;  
			}  
		}   
		// Every slot is checked against half the screen plus 2 units on each axis.
		if(Mathf.Abs(newVector.x) > FrameWork.Define.SCREEN_WIDTH/100/2 + 2
		   ||Mathf.Abs(newVector.y) > FrameWork.Define.SCREEN_HEIGHT/100/2 + 2)  
		{   
			FishPoolMngr.Instance().DeleteFishForFormation(Index+999);  
		}   
	}
	void UpdateRedCarpet()
	{
		totalTime += Time.deltaTime;
		// 1.13 units per second.
		float offsetX = 1.13f*Time.deltaTime;
		newVector = gameObject.transform.position;
		//虾子
		if(m_FishType == FrameWork.FishType.Fish_Shrimp)
		{
			// Shrimp with Rot exactly -π/2 enter from below; the exact comparison matches only the
			// value passed to InitNormalFish.
			if(Rot == -Mathf.PI/2)
			{
				// Even slots rise until y passes -2 and odd slots until -1.9, forming two rows 0.1
				// apart; they then wait until 40 s and leave upward at 1.5 times the speed.
				if((Index%2 == 0 && newVector.y <= -2)||(Index%2 == 1 && newVector.y <= -1.9f))
				{
					newVector.y += offsetX;
					transform.position = newVector;
				}
				else if(totalTime >= 40f)
				{
					newVector.y += 1.5f*offsetX;
					transform.position = newVector;
					if(newVector.y >= FrameWork.Define.SCREEN_HEIGHT/200f)
					{
						FishPoolMngr.Instance().DeleteFishForFormation(Index+999);		
					}
				}
			}
			else if(Rot == Mathf.PI/2)
			{
				// Mirror image of the branch above for shrimp entering from the top.
				if((Index%2 == 0 && newVector.y >= 2)||(Index%2 == 1 && newVector.y >= 2.1f))
				{
					newVector.y -= offsetX;
					transform.position = newVector;
				}
				else if(totalTime >= 40f)
				{
					newVector.y -= 1.5f*offsetX;
					transform.position = newVector;
					if(newVector.y <= -FrameWork.Define.SCREEN_HEIGHT/200f)
					{
						FishPoolMngr.Instance().DeleteFishForFormation(Index+999);		
					}
				}
			}
		}
		else
		{
			// Other fish move right when Rot is 0 and left when Rot is π, and are removed 4 units
			// past the edge; any other Rot leaves them still.
			if(Rot == 0f)
			{
				newVector.x += offsetX;
				transform.position = newVector;
				if(newVector.x >= FrameWork.Define.SCREEN_WIDTH/200f + 4)
				{
					FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
				}
			}
			else if (Rot == Mathf.PI)   
			{
				newVector.x -= offsetX;
				transform.position = newVector;
				if(newVector.x <= -FrameWork.Define.SCREEN_WIDTH/200f - 4)
				{
					FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
				}
			}
		}
		
	}
	void UpdateTwoCircles()
	{
		float tX = -FrameWork.Define.SCREEN_WIDTH/4f;  
		float tY = 0;  
		int iFishIndex = Index - 1;  
		totalTime += Time.deltaTime;  
		float offsetX = 1f*Time.deltaTime;  
		newVector = gameObject.transform.position;  
		// Departure time is 20+2*(int)type seconds; the head golden shark leaves at 40 s.
		if((m_FishType != FrameWork.FishType.Fish_HeadGoldenShark && totalTime > (20 + 2*(int)m_FishType))   
		   || (m_FishType == FrameWork.FishType.Fish_HeadGoldenShark && totalTime > 40f))  
		{  
			offsetX = 1.5f*Time.deltaTime;  
			newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);  
			newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);  
			transform.position = newVector;  
			if(Mathf.Abs(newVector.x) > FrameWork.Define.SCREEN_WIDTH/200f + 2
			   ||Mathf.Abs(newVector.y) > FrameWork.Define.SCREEN_HEIGHT/200f + 2)  
			{   
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);  
			}   
		}   
		else   
		{  
			// Slots 0 to 113 form the left circle; slot 114 and above form the right one.
			if(iFishIndex < 114)  
			{  
				if(iFishIndex < 1)  
				{  
					r = 0;  
					Rot += Time.deltaTime*0.3f;  
				}  
				else   
				{  
					// Left rings: 1 to 12 at 150 px, 13 to 35 at 180, 36 to 74 at 210, 75 to 113
					// at 225.
					if(iFishIndex < 13)   
					{  
						r = 150;  
					}  
					else if(iFishIndex < 36)   
					{  
						r = 180;  
					}  
					else if(iFishIndex < 75)   
					{  
						r = 210;  
					}  
					else   
					{   
						r =  225;  
					}   
					tX = -FrameWork.Define.SCREEN_WIDTH/4f + 50;	// *100
					Rot += Time.deltaTime*0.3f;  
					newVector.x = tX + r*Mathf.Sin(Rot);   
					newVector.y = tY + r*Mathf.Cos(Rot);   
					newVector.x = newVector.x / 100;    
					newVector.y = newVector.y / 100;    
					transform.position = newVector;        
				}  
			} 
			else if(iFishIndex < 115)  
			{  
				r = 0;  
				Rot += Time.deltaTime*0.3f;   
			}  
			else   
			{  
				// Right rings repeat the left sizes, with slots shifted by 114.
				if(iFishIndex < 128)  
				{  
					r = 150;  
				}  
				else if(iFishIndex < 151)  
				{  
					r = 180;  
				}  
				else if(iFishIndex < 190)  
				{  
					r = 210;  
				}  
				else   
				{   
					r =  225;  
				}  
				// Mirror of the left centre; a SCREEN_WIDTH of 1280 gives 270 px, or 2.7 units.
				tX = FrameWork.Define.SCREEN_WIDTH/4f - 50;  
				Rot += Time.deltaTime*0.3f;  
				newVector.x = tX + r*Mathf.Sin(Rot);  
				newVector.y = tY + r*Mathf.Cos(Rot);  
				newVector.x = newVector.x / 100;   
				newVector.y = newVector.y / 100;   
				transform.position = newVector;   
			}  
			// Every fish in both circles spins 0.3 rad/s about its local x axis.
			transform.Rotate(Time.deltaTime*0.3f / Mathf.PI * 180,0,0);  
		}  
	}
	void UpdateBigFishes()
	{
		// Each group moves at 1 unit/s along (cos Rot, -sin Rot); the branches differ only in
		// which edge removes the fish.
		float offsetX = 1f*Time.deltaTime;
		newVector = gameObject.transform.position;
		int iFishIndex = Index - 1;
		// Index 1 to 32 are removed past the right edge plus 2 units, and later slots past the
		// left edge.
		if(Index < 16)
		{
			newVector.x += offsetX*Mathf.Cos(Rot);
			newVector.y -= offsetX*Mathf.Sin(Rot);
			transform.position = newVector;
			if(newVector.x > FrameWork.Define.SCREEN_WIDTH/200f + 2)
			{	
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
			}	
		}
		else if(iFishIndex < 32)
		{
			newVector.x += offsetX*Mathf.Cos(Rot);
			newVector.y -= offsetX*Mathf.Sin(Rot);
			transform.position = newVector;
			if(newVector.x > FrameWork.Define.SCREEN_WIDTH/200f + 2)
			{	
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
			}	
		}
		else if(iFishIndex < 48)
		{
			newVector.x += offsetX*Mathf.Cos(Rot);
			newVector.y -= offsetX*Mathf.Sin(Rot);
			transform.position = newVector;
			if(newVector.x < -FrameWork.Define.SCREEN_WIDTH/200f - 2)
			{	
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
			}	
		}
		else
		{
			newVector.x += offsetX*Mathf.Cos(Rot);
			newVector.y -= offsetX*Mathf.Sin(Rot);
			transform.position = newVector;
			if(newVector.x < -FrameWork.Define.SCREEN_WIDTH/200f - 2)
			{	
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
			}	
		}
	}
	void UpdateNineCircle()
	{
		totalTime += Time.deltaTime;
		// Each species is released at its own time, from shrimp at 1 s to the head silver shark at
		// 24 s; any other type never moves.
		if((totalTime > 1 && m_FishType == FrameWork.FishType.Fish_Shrimp)
			|| (totalTime > 3.5 && m_FishType == FrameWork.FishType.Fish_YellowSpot)
			|| (totalTime > 6 && m_FishType == FrameWork.FishType.Fish_Ugly)
			|| (totalTime > 9 && m_FishType == FrameWork.FishType.Fish_Hedgehog)
			|| (totalTime > 12 && m_FishType == FrameWork.FishType.Fish_Lamp)
			|| (totalTime > 15 && m_FishType == FrameWork.FishType.Fish_Turtle)
			|| (totalTime > 18 && m_FishType == FrameWork.FishType.Fish_Trailer)
			|| (totalTime > 21 && m_FishType == FrameWork.FishType.Fish_Arrow)
			|| (totalTime > 24 && m_FishType == FrameWork.FishType.Fish_HeadSilverShark))
		{
			// On release the fish snaps to the origin once, then radiates outward at 1 unit/s
			// along (cos Rot, -sin Rot).
			if(!m_onlyOnceFlag)
			{
				newVector = new Vector3(0,0,0);
				transform.position = newVector;
				m_onlyOnceFlag = true;
			}
			float offsetX = 1f*Time.deltaTime;
			newVector.x += offsetX*Mathf.Sin(Rot + Mathf.PI / 2);
			newVector.y += offsetX*Mathf.Cos(Rot + Mathf.PI / 2);
			transform.position = newVector;
			if(Mathf.Abs(newVector.x) > FrameWork.Define.SCREEN_WIDTH/200f + 2
			   ||Mathf.Abs(newVector.y) > FrameWork.Define.SCREEN_HEIGHT/200f + 2)
			{	
				FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
			}
		}
	}
	void UpdateNoname1()
	{
		// Speed is 0.55 from InitNormalFish.
		float offsetX = Speed*Time.deltaTime;

		newVector = gameObject.transform.position;	
		newVector.x += offsetX;
		transform.position = newVector;
		
		// Removed 1 unit past the right edge.
		if(newVector.x > FrameWork.Define.SCREEN_WIDTH/200f + 1)
		{
			FishPoolMngr.Instance().DeleteFishForFormation(Index+999);
		}
	}
	/// <summary>
	/// Chooses the update method called by FixedUpdate.
	/// </summary>
	public FrameWork.FISH_FORMATION mFormationType;
	public int m_iFishPathId;
	
	/// <summary>
	/// Makes each snap to the origin happen once per run; InitNormalFish clears it.
	/// </summary>
	private bool m_onlyOnceFlag;
	/// <summary>
	/// Distance travelled in UpdateRay1; it drives that method's speed increase.
	/// </summary>
	private float m_totalDs;
}
