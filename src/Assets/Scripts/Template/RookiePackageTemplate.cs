/*
 * Reads a rookie package: its last time, and a fresh list with one RookiePackageItem per array
 * element, built from that element's id, num and price.
 */
using System.Collections.Generic;
using FrameWork;
using SimpleJson;

/// <summary>
/// 新手礼包模板，id与充值商品id相同
/// </summary>
public class RookiePackageTemplate : ITemplate
{
	public int LastTime { private set; get; }
	public List<RookiePackageItem> Package { private set; get; }

	public void Analysic (int templateId, JsonObject js)
	{
		LastTime = Utils.GetInt (js, "lastTime", 0);
		Package = new List<RookiePackageItem> ();
		// foreach casts each element to JsonObject, so an element that is not an object throws
		// InvalidCastException.
		foreach (JsonObject item in Utils.GetArray (js, "package"))
		{
			Package.Add (new RookiePackageItem (Utils.GetInt (item, "id"), Utils.GetInt (item, "num", 0), Utils.GetInt (item, "price", 0)));
		}
	}
}
