/*
 * Copies the level tournament timer text into a Text while enabled, falling back to this object's
 * Text when none is assigned. It shows 00:00:00 until the first update arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_TxtTimer : MonoBehaviour
{
	public Text txtTimer;

    void OnEnable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
        if(txtTimer==null){
            txtTimer = GetComponent<Text>();
        }

		txtTimer.text = "00" + ":" + "00" + ":" + "00";
    }

    void LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent(string timerText){
		txtTimer.text = timerText;
	}

	void OnDisable()
    {
        LevelTournamentTimer.OnLevelTournamentTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentTimerUpdateEvent;
	}

}
