/*
 * Shows the repeat mode tournament timer in this object's Text. It subscribes to the repeat
 * timer's update event on enable, resets the text to 00:00:00 until the first tick, and
 * unsubscribes on disable so a hidden label gets no updates.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_TxtTimer_Repeat : MonoBehaviour
{
  private Text txtTimer_Repeat;

    void OnEnable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent += LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
        txtTimer_Repeat = GetComponent<Text>();
        if(txtTimer_Repeat==null){
            txtTimer_Repeat = GetComponent<Text>();
        }
        txtTimer_Repeat.text = "00" + ":" + "00" + ":" + "00";
    }

    void LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent(string timerText){
        txtTimer_Repeat.text = timerText;
    }

    void OnDisable()
    {
        LevelTournamentTimer_Repeat.OnLevelTournamentRepeatModeTimerUpdateEvent -= LevelTournamentTimer_OnLevelTournamentRepeatTimerUpdateEvent;
    }


}
