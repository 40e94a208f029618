/*
 * Extends Room with a boss id, open and done flags, and an opening-time string.
 */
using SimpleJson;
using OrgLitJson;

public class BossRoom : Room
{
	public int BossId;
	public bool IsOpen;
	public bool IsDone;
	public string OpenTime;
}
