/*
 * Tournament closed popup. On enable it raises the close event for the current tournament type and
 * shows the Level_5 image, or the Level_10 image for any other type. Closing goes back one window
 * without delay. On disable with the episode screen active, the tournament is stopped and the
 * episode state machine restarts from episode 0; a tournament boost window on top of the stack is
 * then popped.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelTournament_closed : MonoBehaviour 
{    
    public Image img_level5;
    public Image img_Level10;

    //close button call  
	public void OnClosePressed (Transform clickedButton)
	{
		if(GameController.instance.isTouchAvailable()){
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(clickedButton, true);
			OnClose();
		}
	}

    void OnEnable() {       
        Singleton<LevelTournamentManager>.Instance.InvokeTournamentCloseEvent (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType);  
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType == TournamentTypes.Level_5)
        {
            img_level5.gameObject.SetActive(true);
        }
        else
        {
            img_Level10.gameObject.SetActive(true);
        }
    }
    private void OnClose(){
        GameController.instance.OnBackButtonPressed(true);
    }
    void OnDisable()
    {
        if(EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.transform.gameObject.activeSelf)
        {
            Singleton<LevelTournamentManager>.Instance.StopTournament();
            EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
            EpisodeScreenManager.instance.StartCoroutine("StateManager");
        }
		if(GameController.instance.PeekWindow() != null)
        {
            if(GameController.instance.PeekWindow().name == "LevelTournament_5_Boost" ||
				GameController.instance.PeekWindow().name == "LevelTournament_10_Boost")
            {
			  	GameController.instance.PopWindow();
            }
        }
    }
}
