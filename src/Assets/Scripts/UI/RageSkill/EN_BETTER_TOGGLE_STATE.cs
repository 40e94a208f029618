/// <summary>
/// UIBetterToggle 的状态
/// </summary>
public enum EN_BETTER_TOGGLE_STATE
{
    UNSELECT,
    SELECT,
}
