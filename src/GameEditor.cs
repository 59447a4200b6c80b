/// <summary>
/// The level creator's switch: on only in the creator's build, so a player's build never shows the
/// creator tools.
/// </summary>
public class GameEditor
{
	public static bool withCreator = false;
}
