using UnityEngine;

/// <summary>
/// The blast tournament's closed popup, for a player who ended below the top ten: closing it ends the
/// tournament on the device.
/// </summary>
public class TournamentClosedScreen : MonoBehaviour
{
    void OnDisable()
    {
        TournamentController.Instance.ResetTournamentData();
    }
}
