using System.Linq;
using UnityEngine;

/// <summary>
/// The free-power popup ("p_WatchVideo") after a video watched on the boost screen: it draws one of
/// the unlocked boost powers, which the boost screen adds to the level (powerIdToSend).
/// </summary>
public class s_watchVideo : MonoBehaviour
{
	public static int powerIdToSend;

	static readonly int[] boostPowers = { 8, 9, 7, 11, 10 };

	void OnEnable ()
	{
		int[] unlocked = boostPowers.Where (id => GameDataManager.instance.getPowerStatus (id) == 1).ToArray ();
		if (unlocked.Length > 0)
			powerIdToSend = unlocked [Random.Range (0, unlocked.Length)];
	}
}
