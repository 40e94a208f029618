/*
 * Binds its close-button transform from the NGUI buffer when InitView runs.
 */
using UnityEngine;

public class UIFifteenCostItem : MonoBehaviour
{
	[NguiBufField(new int[] { 0 })]
	private Transform m_tfClose;

	public void InitView()
	{
		NguiBuf.Instance.DeSerilize(this, gameObject);
	}
}
