/*
 * Shows the gift countdown in a Text that the timer controller's per-second event keeps updated.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LevelGiftEventTimer : MonoBehaviour {

    public Text txtTimer;	
	
	void OnEnable ()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent += LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;

		if (txtTimer == null)
			txtTimer = GetComponent<Text> ();

		double remTime = Singleton<LevelGiftEventTimerController>.Instance.RemainingTime;
		// Fills the text at once rather than waiting for the first tick, using the controller's
		// format: 3725 seconds gives "01:02:05", and hours do not wrap, so 90000 gives "25:00:00".
		LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent (((int)remTime / 3600).ToString ("00") + ":" + ((int)(remTime % 3600) / 60).ToString ("00") + ":" + ((int)(remTime % 3600) % 60).ToString ("00"));
	}

	void LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent (string timerText)
	{
		txtTimer.text = timerText;
	}

	void OnDisable ()
	{
		LevelGiftEventTimerController.OnLevelGiftTimerUpdateEvent -= LevelGiftEventTimerController_OnLevelGiftTimerUpdateEvent;

	}
}
