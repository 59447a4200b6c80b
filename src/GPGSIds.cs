/// <summary>
/// Identifiers for GPGS. Use this class to avoid hard coding.
/// </summary>
public static class GPGSIds
{
    /// <summary>
    /// Constant strings are copied into the code that uses them, so changing one needs those
    /// callers rebuilt.
    /// </summary>
    public const string achievement_walnut_smasher_crunch = "ACHIEVEMENT_ID_WALNUT_SMASHER_CRUNCH";
    public const string achievement_balloon_blaster = "ACHIEVEMENT_ID_BALLOON_BLASTER";
    public const string achievement_key_finder = "ACHIEVEMENT_ID_KEY_FINDER";
    public const string achievement_gift_collector = "ACHIEVEMENT_ID_GIFT_COLLECTOR";
    public const string achievement_party_lover = "ACHIEVEMENT_ID_PARTY_LOVER";
}
