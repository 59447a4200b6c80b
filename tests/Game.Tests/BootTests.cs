/*
 * Runs the game in a fresh session per test, drives it with scripted commands and checks the text
 * log those commands return. The tests cover the startup services with and without consent, the
 * texts drawn from the strings, and the offline message popup. Each session is disposed at the end
 * of its using block, so files written with Write and values put in Environment last only for that
 * test.
 */
using Xunit;

/// <summary>Job 1 (boot and startup services) and job 18 (language).</summary>
public class BootTests
{
	[Fact]
	public void ALiveUserStartsPushAndTheMapButNoFirebaseWithoutConsent ()
	{
		using (var session = new Session ()) {
			string log = session.Run ("wait 6", "show UICanvas", "prefs OneSignalUserId");
			Assert.Contains ("IpAddressManager: user type Live", log);
			// The OneSignal id must be 36 characters of lowercase hex digits and dashes, the shape
			// of a hyphenated GUID.
			Assert.Matches ("OneSignalUserId = [0-9a-f-]{36}", log);
			Assert.Contains ("EpisodeScreen", Session.Shown (log, "show UICanvas"));
			Assert.DoesNotContain ("InitializeFirebase", log);
			Assert.DoesNotContain ("Exception", log);
		}
	}

	[Fact]
	public void FirebaseStartsAfterConsentAndAppliesTheRemoteConfig ()
	{
		using (var session = new Session ()) {
			// GDPRComply set to 1 is the consent that lets Firebase start; the first test has no
			// consent and expects no InitializeFirebase at all.
			session.Write ("PlayerPrefs.json", "{\"GDPRComply\": 1}");
			session.Write ("remoteconfig.txt", "limited_offer_cap_limit = 7\ngameupdate_coin = 2.0.0-50\n");
			string log = session.Run ("wait 2", "prefs LimitedOfferCapLimit", "wait 2", "prefs LimitedOfferCapLimit", "wait 2", "show p_UpdateAvailable");
			// Only the log before the first prefs command, which covers the opening two-second
			// wait, must lack the Firebase start, so Firebase may start only after that wait.
			Assert.DoesNotContain ("InitializeFirebase", log.Substring (0, log.IndexOf ("> prefs")));
			Assert.Contains ("Firebase Analytics :: InitializeFirebase", log);
			Assert.Contains ("LimitedOfferCapLimit = 7", log);
			Assert.Contains ("Initializing Firebase Messaging", log);
			Assert.Contains ("p_UpdateAvailable", Session.Shown (log, "show p_UpdateAvailable"));
		}
	}

	[Fact]
	public void TextsComeFromTheStringsAndTheDebugStepperIsGone ()
	{
		using (var session = new Session ()) {
			string log = session.Run ("wait 12", "tap Level-1", "wait 1", "show Loading_indicator_boost", "show LanguageChangeHandler");
			Assert.Contains ("txt-Title \"Level 1\"", log);
			Assert.Contains ("txt-hint \"Tap a special candy to explode it.\"", log);
			Assert.Contains ("no active object LanguageChangeHandler", log);
		}
	}

	[Fact]
	public void OfflineTheMessagePopupShowsItsStringsAndCloses ()
	{
		using (var session = new Session ()) {
			// With GAME_OFFLINE set, tapping the sale button is expected to open the no-connection
			// message popup.
			session.Environment ["GAME_OFFLINE"] = "1";
			string log = session.Run ("wait 12", "tap btn-Sale", "wait 1", "show p_CommonPopup", "tap btn-close", "wait 1", "show p_CommonPopup");
			string shown = Session.Shown (log, "show p_CommonPopup");
			Assert.Contains ("txt-title \"Note\"", log);
			Assert.Contains ("txt-message \"" + "No internet connection", log);
			// Shown gives the output of the later show here, the one after the close, so the popup
			// must be gone by then.
			Assert.Contains ("no active object p_CommonPopup", shown);
		}
	}
}
