/// <summary>
/// Three gold kinds for a level: none, normal or bonus.
/// </summary>
public enum LevelGoldType
{
    None,
    Normal,
    Bonus
}
