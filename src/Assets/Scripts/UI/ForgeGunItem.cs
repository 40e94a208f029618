/*
 * Switches one gun entry between a highlighted and a dimmed look. Awake collects every UISprite,
 * UILabel and ParticleLayer under the item and stores its starting local Y. Selceted scales the
 * item to 1.2, turns the colours white and plays the particles, while UnSelceted scales it to 0.8,
 * turns them grey and stops the particles.
 */
using UnityEngine;
using FrameWork;

using System.Collections.Generic;

public class ForgeGunItem : MonoBehaviour {

	List<UISprite> m_spriteGroup=new List<UISprite>();

	List<UILabel> m_uiGroup=new List<UILabel>();

	List<ParticleLayer> m_ParticleLayerGrop=new List<ParticleLayer>();

	float mResourcePsoitionY;

	void Awake()
	{
		m_spriteGroup = Utils.GetAllComponents<UISprite> (transform, null);
		m_uiGroup = Utils.GetAllComponents<UILabel> (transform, null);
		m_ParticleLayerGrop = Utils.GetAllComponents<ParticleLayer> (transform, null);
		// Both states restore this Y while keeping x and z, which undoes any vertical offset
		// applied in between.
		mResourcePsoitionY = transform.localPosition.y;
	}

	public void Selceted()
	{
		transform.localScale=Vector3.one*1.2f;
		transform.localPosition=new Vector3 (transform.localPosition.x,mResourcePsoitionY,transform.localPosition.z);

		m_spriteGroup.ForEach (i => {
			i.color=Color.white;
		});
		m_ParticleLayerGrop.ForEach(i=>{
			i.Play();
		});

		m_uiGroup.ForEach (i => {
			i.color=Color.white;
		});
	}

	public void UnSelceted()
	{
		transform.localScale =Vector3.one*0.8f;
		transform.localPosition=new Vector3 (transform.localPosition.x,mResourcePsoitionY,transform.localPosition.z);

		m_spriteGroup.ForEach (i => {
			i.color=Color.gray;
		});

		m_ParticleLayerGrop.ForEach(i=>{
			i.Stop();
		});

		m_uiGroup.ForEach (i => {
			i.color=Color.gray;
		});
	}
}
