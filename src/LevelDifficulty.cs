/// <summary>
/// Level hardness
/// </summary>
public enum LevelDifficulty
{
    /// <summary>
    /// Values start at 1, so an unset field's default of 0 matches no member.
    /// </summary>
    Easy        = 1,
    EasyMedium  = 2,
    Medium      = 3,
    MediumPlus  = 4,
    Hard        = 5, 
    Special     = 6,
    NotDefined  = 7,
}
