using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blast tournament's winner popup: the player's rank and the claim of the reward; a claim the
/// server takes resets the tournament on the device and closes the popup.
/// </summary>
public class Tournament_Winner : MonoBehaviour
{
    public Text RankText;

    void Start()
    {
        RankText.text = TournamentController.Instance.UserRank.ToString();
    }

    public void OnClaimPressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            TournamentController.Instance.CallClaim(status =>
            {
                if (status == DataBaseManager.RequestStatus.Success)
                    GameController.instance.OnBackButtonPressed();
            });
        }
    }
}
