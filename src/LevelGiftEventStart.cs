/*
 * Start popup that lists the three gift levels. When it closes, it either just clears the start
 * flag or, if time already ran out, wipes the event and opens the close popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelGiftEventStart : MonoBehaviour
{
	[SerializeField]
	Text txt_Gift1;
	[SerializeField]
	Text txt_Gift2;
	[SerializeField]
	Text txt_Gift3;

	void OnEnable ()
	{
		foreach (var item in Singleton<LevelGiftEventController>.Instance.lstLevelGiftDetails) {
			if (item.GiftType == LevelGiftEventController.GiftboxType.Gold)
				txt_Gift3.text = LocaleManager.instance.GetLocaleString ("txt_level").Replace ("###", (item.Level + 1).ToString ());
			else if (item.GiftType == LevelGiftEventController.GiftboxType.Silver)
				txt_Gift2.text = LocaleManager.instance.GetLocaleString ("txt_level").Replace ("###", (item.Level + 1).ToString ());
			else if (item.GiftType == LevelGiftEventController.GiftboxType.Wood)
				txt_Gift1.text = LocaleManager.instance.GetLocaleString ("txt_level").Replace ("###", (item.Level + 1).ToString ());
		}

		LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
	}

	void HandleOnLevelGiftEventCompleted ()
	{
		OnClose ();
	}
	
	public void OnOkPressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			OnClose ();
		}
	}
	
	void OnClose ()
	{
		GameController.instance.OnBackButtonPressed (true);
	}

	void OnDisable ()
	{

		LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;

		// doShowCloseScreen is set when the countdown hit zero with boxes left, or by
		// InitLevelGiftEvent when the saved time had already passed.
		if (!Singleton<LevelGiftEventController>.Instance.doShowCloseScreen) { // if no rewards for the level
			Singleton<LevelGiftEventController>.Instance.doShowStartScreen = false;
			// Hide Gift event from home screen
			if (EpisodeScreenManager.instance != null)
				EpisodeScreenManager.instance.SetLevelGiftboxes (0, true);
		}
		else {
			// CallOnGiftTimerComplete also resets doShowCloseScreen to false, so a later disable
			// takes the first branch.
			Singleton<LevelGiftEventController>.Instance.CallOnGiftTimerComplete ();
			GameObject giftEventCloseScreen = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/LevelGiftEventClose", false, false);
			GameController.instance.PushWindow (giftEventCloseScreen);
		}
	}
}
