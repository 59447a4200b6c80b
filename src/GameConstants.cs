/// <summary>The game's fixed numbers shared by the level files and the screens.</summary>
public class GameConstants
{
	/// <summary>Order types of a level's &lt;Orders&gt;&lt;No&gt; list (the order sprite of 21 is "Licorice").</summary>
	public enum BonusModeType
	{
		LiquorisIce = 21
	}
}
