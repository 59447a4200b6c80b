/*
 * Tournament start screen: Start clears the controller's doShowStartScreen flag and blocks touch
 * for a second. On disable it spawns the TournamentSetName popup while the name is still "Guest
 * User" or the short unique id, and that popup runs the tournament popup check on its own close;
 * otherwise the check runs here.
 */
using UnityEngine;

public class TournamentStartScreen : MonoBehaviour
{
    void Start()
    {
        Singleton<TournamentController>.Instance.doShowStartScreen = false;
        GameController.instance.DisableTouchForDelay(1);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            OnClose();
        }
    }

    private void OnClose()
    {
        GameController.instance.OnBackButtonPressed();
    }

    private void OnDisable()
    {
        if (GameDataManager.instance.GetUserName() == "Guest User" || GameDataManager.instance.GetUserName() == DataBaseManager.instance.GetShortUniqueId(DataBaseManager.UniqueId))
        {
            GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/TournamentSetName", false, true);
        }
        else
        {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
        }
    }
}
