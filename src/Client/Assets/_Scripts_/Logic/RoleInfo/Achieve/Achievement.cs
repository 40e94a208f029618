/// <summary>
/// 玩家拥有的一个成就（称号）
/// </summary>
public struct Achievement
{
    public int id;
    public bool isTipped;       //是否已经提示过
    public bool isEquipped;     //是否佩戴
}
