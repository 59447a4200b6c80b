/*
 * Shows the tournament countdown in a Text, filled at once on enable from TournamentRemainingTime
 * and then by the controller's update event while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentTimer : MonoBehaviour
{
    public Text txtTimer;

    void OnEnable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent += OnTournamentTimerUpdateEvent;
        if (txtTimer == null)
        {
            txtTimer = GetComponent<Text>();
        }
        double time = Singleton<TournamentTimerController>.Instance.TournamentRemainingTime;
        // Seconds become hh:mm:ss with two-digit fields: 3725 gives 3725 / 3600 = 1, 125 / 60 = 2
        // and 125 % 60 = 5, shown as 01:02:05.
        OnTournamentTimerUpdateEvent(((int)time / 3600).ToString("00") + ":" +
        ((int)(time % 3600) / 60).ToString("00") + ":" +
        ((int)(time % 3600) % 60).ToString("00"));
    }
    void OnDisable()
    {
        TournamentTimerController.OnTournamentTimerUpdateEvent -= OnTournamentTimerUpdateEvent;
    }

    private void OnTournamentTimerUpdateEvent(string timerText)
    {
        txtTimer.text = timerText;
    }
}
