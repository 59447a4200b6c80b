/*
 * Checks the episode map: how level nodes draw progress, where the current-level marker sits,
 * which sections stay active while dragging or rotating, and what tapping nodes, settings and the
 * theme button opens. Each test builds a Session with a number of levels, may seed PlayerPrefs,
 * boots and runs scripted commands, then reads Unity objects by hierarchy path or reads the shown
 * log. Sprite and ContentY read the live scene, so they only work after boot and the wait that
 * lets the map build.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Issue 6: the level map (jobs 2, 3, 7, 13 and the map side of 5 and 19).</summary>
[Collection ("InProcess")]
public class MapTests
{
	/// <summary>
	/// Path prefix of the main map's level nodes and of its MovingObject marker.
	/// </summary>
	const string Nodes = "EpisodeScreen-Content-1/EpisodeContainer/LevelContainer/";

	/// <summary>
	/// Returns the sprite name of a node's enable or disable image. GameObject.Find returns null
	/// for inactive or missing objects, so asking for a state the node is not in throws rather than
	/// returning a name.
	/// </summary>
	static string Sprite (string node, string state)
	{
		return GameObject.Find (Nodes + node + "/Level-Content/" + state).GetComponent<Image> ().sprite.name;
	}

	static float ContentY ()
	{
		// Vertical scroll offset of the map content, compared across rotations.
		return EpisodeScrollManager.Instance.episodeScroll.content.anchoredPosition.y;
	}

	[Fact]
	public void TheMapDrawsProgressAndPutsTheMarkerOnTheCurrentLevel ()
	{
		using (var session = new Session ().Levels (5)) {
			// currentlastUnlockedLevel equals the last unlocked level, so no unlock animation is
			// pending and the marker starts on Level-5.
			session.Write ("PlayerPrefs.json", "{\"currentlastUnlockedLevel\": 5}").Boot ().Do ("wait 12");
			Assert.Equal ("level-complete", Sprite ("Level-4", "enable"));
			Assert.True (GameObject.Find (Nodes + "Level-4/Level-Content/enable/star/1") != null);
			Assert.Equal ("level-current", Sprite ("Level-5", "enable"));
			Assert.Null (GameObject.Find (Nodes + "Level-6/Level-Content/enable"));
			Vector3 marker = GameObject.Find (Nodes + "MovingObject").transform.position;
			Vector3 node = GameObject.Find (Nodes + "Level-5").transform.position;
			// Only x and y are compared, so a different z on the marker does not fail the check.
			Assert.Equal ((node.x, node.y), (marker.x, marker.y));
			Assert.Contains ("regular-frame", session.Do ("show " + Nodes + "MovingObject"));
		}
	}

	[Fact]
	public void DraggingTheMapActivatesOnlyTheSectionInRangeAndRotatingRecentresIt ()
	{
		using (var session = new Session ().Levels (5)) {
			session.Boot ().Do ("wait 12");
			float portrait = ContentY ();
			// Rotating changes the scroll offset, and rotating back must restore it exactly.
			session.Do ("rotate landscape", "wait 2");
			Assert.NotEqual (portrait, ContentY ());
			session.Do ("rotate portrait", "wait 2");
			Assert.Equal (portrait, ContentY ());

			Assert.True (GameObject.Find (Nodes + "Level-5") != null);
			// A 3000-unit drag scrolls far enough that the section holding Level-5 is deactivated
			// and the one holding Level-25 is active.
			session.Do ("drag EpisodeContainer 0 -3000", "wait 4");
			Assert.Null (GameObject.Find (Nodes + "Level-5"));
			Assert.True (GameObject.Find (Nodes + "Level-25") != null);
		}
	}

	[Fact]
	public void RotatingBackToPortraitTurnsTheBackgroundsScrollOnAgain ()
	{
		using (var session = new Session ().Levels (5)) {
			session.Boot ().Do ("wait 12", "rotate landscape", "wait 1", "rotate portrait", "wait 1");
			Assert.True (GameObject.Find ("EpisodeScreen-Content-1/Background").GetComponent<ScrollRect> ().enabled);
		}
	}

	[Fact]
	public void WithNoUnlockPendingTheCurrentLevelIsNeverShownLocked ()
	{
		// Level 21 unlocks the special map. The loop samples it sixteen times over four seconds,
		// and its Level-1 must never show the disable state.
		using (var session = new Session ().Levels (21)) {
			session.Boot ().Do ("wait 12", "tap btn-Christmas");
			for (int i = 0; i < 16; i++) {
				session.Do ("wait 0.25");
				Assert.Null (GameObject.Find ("EpisodeScreen-Content-1-SPL/EpisodeContainer/LevelContainer/Level-1/Level-Content/disable"));
			}
			Assert.NotNull (GameObject.Find ("EpisodeScreen-Content-1-SPL/EpisodeContainer/LevelContainer/Level-1/Level-Content/enable"));
		}
		// A fresh save is sampled from boot for twelve seconds, covering the map's build.
		using (var session = new Session ()) {
			session.Boot ();
			for (int i = 0; i < 48; i++) {
				session.Do ("wait 0.25");
				Assert.Null (GameObject.Find (Nodes + "Level-1/Level-Content/disable"));
			}
		}
	}

	[Fact]
	public void ALevelOpensOnlyWhenUnlockedAndPlaySpendsALife ()
	{
		using (var session = new Session ()) {
			// Level-2 is locked, so tapping it opens nothing. Level-1 opens the boost popup, which
			// is closed, reopened and played.
			string log = session.Run ("wait 12", "tap Level-2", "wait 1", "show Loading_indicator_boost",
				"tap Level-1", "wait 1", "show Loading_indicator_boost", "tap btn-close_loading", "wait 1", "show Loading_indicator_boost",
				"tap Level-1", "wait 1", "tap btn-Play", "wait 2", "show UICanvas");
			// Splitting on the show command puts the log before the first show at index 0 and each
			// show's output at indexes 1 to 3.
			string[] shown = log.Split ("> show Loading_indicator_boost");
			Assert.Contains ("no active object Loading_indicator_boost", shown [1]);
			Assert.Contains ("txt-Title \"Level 1\"", shown [2]);
			Assert.Contains ("HelpTip_", shown [2]);
			Assert.Contains ("no active object Loading_indicator_boost", shown [3]);
			Assert.Contains ("GamePlay", Session.Shown (log, "show UICanvas"));
			Assert.DoesNotContain ("EpisodeScreen", Session.Shown (log, "show UICanvas"));
			// The saved energy stands at 4 after one Play.
			Assert.Contains ("Energy=\"4\"", session.Read ("GameData.xml"));
		}
	}

	[Fact]
	public void WithNoLivesALevelOpensTheNoLifePopupInstead ()
	{
		using (var session = new Session ().Boot ()) {
			session.Do ("wait 12");
			// Lives are set to zero directly, after boot has finished.
			s_Energy.Energy = 0;
			session.Do ("tap Level-1", "wait 1");
			Assert.True (GameObject.Find ("p_NoLifeLeft") != null);
			Assert.Null (GameObject.Find ("Loading_indicator_boost"));
		}
	}

	[Fact]
	public void SoundAndMusicSwitchInTheSettingsAndStaySwitched ()
	{
		using (var session = new Session ()) {
			// The prefs command dumps PlayerPrefs to the log after both switches.
			string log = session.Run ("wait 12", "tap btn-settings", "wait 1.5", "tap btn-sound", "wait 1", "tap btn-music", "wait 1", "prefs");
			Assert.Contains ("Setting_Screen 1_Sound=Off", log);
			Assert.Contains ("SoundStatus = 0", log);
			Assert.Contains ("MusicStatus = 0", log);
			// The second run checks that the settings were kept: switching music again turns it
			// back On.
			log = session.Run ("wait 12", "tap btn-settings", "wait 1.5", "tap btn-music", "wait 1");
			Assert.Contains ("Setting_Screen 2_Music=On", log);
		}
	}

	[Fact]
	public void TheThemeButtonOpensTheSpecialMapOnlyAboveItsUnlockLevel ()
	{
		using (var session = new Session ().Levels (5)) {
			// At level 5 the theme button only opens the locked popup.
			string log = session.Run ("wait 12", "tap btn-Christmas", "wait 2", "show p_ChristmasLockedpopup");
			Assert.Contains ("p_ChristmasLockedpopup", Session.Shown (log, "show p_ChristmasLockedpopup"));
		}
		using (var session = new Session ().Levels (21)) {
			// At level 21 it opens the special map with its Level-1 current. The exit button hides
			// that map and returns to the main map, where Level-21 is current.
			string log = session.Run ("wait 12", "tap btn-Christmas", "wait 4", "show EpisodeScreen-Content-1-SPL/EpisodeContainer/LevelContainer/Level-1",
				"tap btn-SpecialExit", "wait 5", "show EpisodeScreen-Content-1-SPL", "show " + Nodes + "Level-21");
			Assert.Contains ("[level-current]", Session.Shown (log, "show EpisodeScreen-Content-1-SPL/EpisodeContainer/LevelContainer/Level-1"));
			Assert.Contains ("no active object EpisodeScreen-Content-1-SPL", log);
			Assert.Contains ("[level-current]", Session.Shown (log, "show " + Nodes + "Level-21"));
		}
	}

	[Fact]
	public void ANewlyUnlockedLevelMovesTheMarkerAndPopsThePassedLevelsStars ()
	{
		using (var session = new Session ().Levels (5)) {
			// Saving 4 as the last seen unlock while Level-5 is unlocked leaves an unlock pending.
			session.Write ("PlayerPrefs.json", "{\"currentlastUnlockedLevel\": 4}").Boot ().Do ("wait 1");
			GameObject marker = GameObject.Find (Nodes + "MovingObject");
			// One second after boot the marker is still on Level-4; eleven seconds later it has
			// moved to Level-5, and Level-4 plays its star particles.
			Assert.Equal (GameObject.Find (Nodes + "Level-4").transform.position.y, marker.transform.position.y);
			session.Do ("wait 11");
			Assert.Equal (GameObject.Find (Nodes + "Level-5").transform.position.y, marker.transform.position.y);
			Assert.Contains ("star-particle(Clone)", session.Do ("show " + Nodes + "Level-4"));
		}
	}
}
