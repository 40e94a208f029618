/*
 * Runs a glory banner: it plays a sound, starts the ParticleLayer effects under "Texture", and
 * tweens the object from local x -1100 to 1100 over 8 seconds, then destroys it. The VipTemplate
 * overload hides player info and, on completion, only clears GloryMgr.IsPlay. The Player overload
 * fills the frame, title icon, name and VIP text. On completion it clears the message's banner and
 * canPlay, resets IsPlay and calls StartMove so the next queued banner plays. Real players get the
 * vipWait curve, others move linearly.
 */
using UnityEngine;
using FrameWork;
using System.Collections.Generic;

public class UIGlory : MonoBehaviour
{
	float m_time = 0;
	List < ParticleLayer > effect;
	private bool m_isEffectPlay;
	public void Init(VipTemplate vt,int depth)
	{
		MusicMngr.Instance().Play(vt.vipSoundPath,false);
		// The caller chooses the panel depth here, while the Player overload fixes it at 1.
		GetComponent<UIPanel> ().depth = depth;
		Utils.SetActive (transform.FindChild ("PlayerInfo"), false);
		effect = Utils.GetAllComponents<ParticleLayer>(transform.FindChild("Texture"), null);
		effect.ForEach(e => {
			e.Play();
		});
		m_isEffectPlay = true;
		m_time = Time.time;
		FlyTween.Build (gameObject)
			.FlyTweenSetType (FlyTweenType.LOCALPOSITON)
			.SetStartPos (new Vector3 (-1100, 0, 0))
			.SetEndPos (new Vector3 (1100, 0, 0))
			.SetTotalTime (8)
				.SetOnComplete(o=>{
				Object.DestroyObject(o);
				GloryMgr.Instance().IsPlay = false;
			})
				.SetPercentToValue(vipWait).Run();
	}
	
public	void Init(Player m_player,string m_soundPath,UIPlayerGloryMessage msg)
	{
		MusicMngr.Instance().Play(m_soundPath,false);

		GetComponent<UIPanel> ().depth = 1;
		UISprite playerInfoFrame = transform.FindChild("PlayerInfo").GetComponent<UISprite>();
		UISprite playerIcon = playerInfoFrame.transform.FindChild("PictureFrame").GetComponent<UISprite>();
		UILabel playerName = playerInfoFrame.transform.FindChild("PlayerName").GetComponent<UILabel>();
		UILabel playerVIP = playerInfoFrame.transform.FindChild("VipLevel").GetComponent<UILabel>();
		
		Utils.SetActive (playerInfoFrame, true);
		effect = Utils.GetAllComponents<ParticleLayer>(transform.FindChild("Texture"), null);
		effect.ForEach(e => {
			e.Play();
		});
		m_isEffectPlay = true;
		m_time = Time.time;
		playerInfoFrame.spriteName = Utils.GetFaceId(m_player.Icon);
		// The title icon is shown only when the achievement template has that title id.
		if (TemplateMgr<AchieveTemplateMgr,AchieveTemplate>.Dic.CheckID (m_player.Title)) {
			playerIcon.spriteName = FrameWork.TemplateMgr<AchieveTemplateMgr, AchieveTemplate>.Dic[m_player.Title].FaceIcon  ;
			Utils.SetActive (playerIcon, true);
		}else{
			Utils.SetActive (playerIcon, false);
		}
		playerName.text = m_player.NickName;
		playerVIP.text = string.Format(Localization.Get("TEXT_CHARGESUCCESS_10"), m_player.VIP);
		//玩家才有保卫
		Singleton<GloryMgr>.Instance ().IsPlay = true;
		if(m_player.IsPlayer){
			
			FlyTween.Build (gameObject)
				.FlyTweenSetType (FlyTweenType.LOCALPOSITON)
				.SetStartPos (new Vector3 (-1100, 0, 0))
					.SetEndPos (new Vector3 (1100, 0, 0))
					.SetTotalTime (8)
					.SetOnComplete(o=>{
				Object.DestroyObject(o);
						msg.CurGloryAnim = null;
				GloryMgr.Instance().IsPlay = false;
						msg.canPlay = false;
						GloryMgr.Instance().StartMove();
					})
					.SetPercentToValue(vipWait).Run();
				}else{
			FlyTween.Build (gameObject)
				.FlyTweenSetType (FlyTweenType.LOCALPOSITON)
				.SetStartPos (new Vector3 (-1100, 0, 0))
				.SetEndPos (new Vector3 (1100, 0, 0))
				.SetTotalTime (8)
				.SetOnComplete(o=>{
				Object.DestroyObject(o);
					msg.CurGloryAnim = null;
				GloryMgr.Instance().IsPlay = false;
					msg.canPlay = false;
					GloryMgr.Instance().StartMove();
				})
				.SetPercentToValue(vipNoWait).Run();
		}
	}
	
	
	/// <summary>
	/// Covers half the path by 40%, holds at the midpoint until 60%, then covers the rest. Over
	/// -1100 to 1100 and 8 seconds, the banner waits at x 0 from 3.2 s to 4.8 s; at percent 1 the
	/// last branch gives (0.8)*0.5/0.4 = 1, reaching the end.
	/// </summary>
	float vipWait(float start, float end, float percent)
	{
		
		if(percent <= 0.4f)
		{
			return start + (end - start) * percent * 1f / 0.8f;
	}
		else if(percent >= 0.4f && percent <= 0.6f)
		{
			return start + (end - start) * 0.5f; 
		}
		else
		{
			return start + (end - start) * (percent - 0.2f)* 0.5f / 0.4f;
		}	
		
	}	
	
	float vipNoWait(float start, float end, float percent)
	{		
		// Plain linear interpolation across the whole tween.
		return start + (end - start) * percent ;
	}
}
