/*
 * Next-level reward button: the label names the next level, the slider shows experience progress,
 * and holding the button down shows that level's rewards. It listens for level and experience
 * changes, ignores them while inactive, and catches up in OnEnable. When no template exists for
 * the next level, the button hides itself.
 */
using System.Collections.Generic;
using FrameWork;
using UnityEngine;


public class UILevelUpAwardButton : MonoBehaviour
{
	
 
	UILabel mButtonName;
	
	Transform m_award;
	UIGrid m_grid;
	
	UISprite m_icon;
	
	public Transform itemIcon;
	UISlider m_expSlider;
	
	/// <summary>
	/// Template of the current level; its Exp is the divisor for the progress slider.
	/// </summary>
	LevelTemplate lt;
	int m_lastLevel;
	TweenPosition m_pushTween;
	void Awake(){
		mButtonName = transform.FindChild("name").GetComponent<UILabel>();
		
		m_icon = transform.FindChild("icon").GetComponent<UISprite>();
		m_grid = transform.FindChild("Award/Grid").GetComponent<UIGrid>();
		m_expSlider = transform.FindChild("Slider").GetComponent<UISlider>();
		m_award = transform.FindChild("Award");
		m_pushTween = transform.GetComponent<TweenPosition>();
		UIEventListener.Get(transform.gameObject).onPress = OnOpenMyView;
		
		Utils.Register(UIGameMsgType.UINotify_Change_level, this, OnLevelUp);
		Utils.Register(UIGameMsgType.UINotify_Change_Exp, this, OnExpChange);
	}
	
	void OnLevelUp(object obj)
	{
		if(!gameObject.activeInHierarchy)
			return;
		
		if(TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic.CheckID(Singleton<GameMgr>.Instance().Self.Level + 1))
		{
			mButtonName.text = string.Format(Localization.Get("TEXT_LEVEL_GIFT1"),Singleton<GameMgr>.Instance().Self.Level + 1);
			lt = TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic[Singleton<GameMgr>.Instance().Self.Level];
		}else{
			gameObject.SetActive(false);
		}
	}
	
	
	
	void OnExpChange(object obj)
	{
		if(!gameObject.activeInHierarchy)
			return;
		if(lt == null){
			lt = TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic[Singleton<GameMgr>.Instance().Self.Level];
		}
		
		// Example: 300 experience with a level Exp of 1200 gives a slider value of 0.25.
		m_expSlider.value = (float)Singleton<GameMgr>.Instance().Self.Exp/(float)lt.Exp;
	}
	
	private void OnEnable()
	{
		OnLevelUp(null);
		OnExpChange(null);
	}
     
	void OnOpenMyView(GameObject bt, bool b)
	{
		// onPress passes true on press and false on release, so the reward panel shows only while
		// the button is held.
		m_award.gameObject.SetActive(b);
		if(b && TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic.CheckID(Singleton<GameMgr>.Instance().Self.Level + 1))
		{
			// The reward grid is rebuilt only when the next level differs from the last one shown,
			// and only items whose IsExist is true get an icon.
			if(m_lastLevel != Singleton<GameMgr>.Instance().Self.Level + 1){
				m_lastLevel = Singleton<GameMgr>.Instance().Self.Level + 1;
				Utils.DestoryAllChild(m_grid.transform);
				OnLevelUp(null);
				List<Item> awardList = TemplateMgr<LevelTemplateMgr, LevelTemplate>.Dic[Singleton<GameMgr>.Instance().Self.Level + 1].AwardList;
				awardList.ForEach(delegate(Item p) {
					if(p.IsExist)
						Utils.Clone<UIItemIcon>(itemIcon, m_grid.transform, Vector3.zero).Set(p,true);
				});
				
				m_grid.repositionNow = true;
			}
		}
	}
}
