using System;
using UnityEngine;

/// <summary>
/// The player's lives: how many are left, what one play costs and the most the refill gives. While
/// below full, a life comes back every RefillTime seconds, counted from the time kept in the game
/// data ("EnergyTime"), also across restarts. On the map it opens the daily reward when it is due
/// (ShowDailyBonus while it shows).
/// </summary>
public class s_Energy : MonoBehaviour
{
	public static s_Energy instance;
	public static int Energy = 5;
	public static int EnergyDecuctionSlot = 1;
	public static int Full_Energy = 5;

	public bool ShowDailyBonus;
	public int RefillTime = 1800;
	GameObject dailyBonus;

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		// The daily reward opens over the map when it is due and no other popup is open.
		ShowDailyBonus = dailyBonus != null;
		if (!ShowDailyBonus && GameController.instance.PeekScreen () == "EpisodeScreen" && GameController.instance.PeekWindow () == null && DailyRewardManager.Instance.DailyRewardAvailable ())
			ShowDailyBonus = dailyBonus = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/DailyRewards", false, true);
		if (Energy >= Full_Energy || GameDataManager.instance == null)
			return;
		long now = GetCurrentTimeStamp ();
		long since;
		if (!long.TryParse (GameDataManager.instance.getGameDataField ("EnergyTime"), out since)) {
			GameDataManager.instance.setGameDataField ("EnergyTime", now.ToString ());
			return;
		}
		int lives = (int)((now - since) / RefillTime);
		if (lives > 0) {
			Energy = Math.Min (Energy + lives, Full_Energy);
			GameDataManager.instance.setGameDataField ("EnergyTime", (since + lives * RefillTime).ToString ());
			GameController.instance.UpdateEnergy ();
		}
	}

	/// <summary>Now, in seconds since 1970 (UTC).</summary>
	public long GetCurrentTimeStamp ()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
	}
}
