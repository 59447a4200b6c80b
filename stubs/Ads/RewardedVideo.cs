// Stand-in for the ad network (Google Mobile Ads rewarded video) behind the game's AdMobController: there
// is never an ad to show, unless a test's own call (Give) loads one.
using System;
using UnityEngine;

namespace Ads
{
	public static class RewardedVideo
	{
		static int loaded;

		public static bool IsLoaded() { return loaded > 0; }

		/// <summary>Plays a loaded ad; on the next frame finished(true) means watched to the end (the reward is earned),
		/// finished(false) that there was no ad to show.</summary>
		public static void Show(Action<bool> finished)
		{
			bool shown = loaded > 0;
			if (shown) loaded--;
			Debug.Log(shown ? "Ads: rewarded video watched" : "Ads: no rewarded video to show");
			Loop.Post(() => finished(shown));
		}

		/// <summary>For tests: one ad is ready to show.</summary>
		internal static void Give() { loaded++; }
	}
}
