/*
 * Handles level-map button input and the star reveal on a level button. StartStarAnimation hides
 * the active stars of a container whose children are named "1" to "3", then grows them back one by
 * one with a DOTween scale, adding a particle and a sound to each. The button handlers either open
 * a tournament rewards prefab or pass the press on to EpisodeScreenManager. In creator mode,
 * enabling the object loads one chosen level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class EpisodeStarAnim : MonoBehaviour {

    [SerializeField]
    Transform starParticle;

	public AudioClip starAnim;

    public Transform StarParticle
    {
        get { return starParticle; }
    }    
	
    /// <summary>
    /// Must run as a coroutine; only stars that are already active are animated, so two active
    /// stars take about 0.5 s plus the closing 1 s wait.
    /// </summary>
    public IEnumerator StartStarAnimation(Transform _containerStar)
    {
        _containerStar.localScale = Vector3.one;
        for (int i = 1; i <= 3; i++)
        {
            if (_containerStar.Find(i.ToString()).gameObject.activeSelf)
            {
                _containerStar.Find(i.ToString()).localScale = Vector3.zero;
            }
        }
        _containerStar.gameObject.SetActive(true);
        for (int i = 1; i <= 3; i++)
        {
            if (_containerStar.Find(i.ToString()).gameObject.activeSelf)
            {				
                _containerStar.Find(i.ToString()).transform.DOScale(Vector3.one, 0.35f);
                yield return new WaitForSeconds(0.25f);
                // With no special theme running, every star gets a particle; during a theme only
                // the first star does.
                if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == string.Empty || i == 1)
                {
                    GameObject Star = Instantiate(StarParticle.gameObject);
                    Star.transform.SetParent(_containerStar.Find(i.ToString()));
                    RectTransform rect = Star.GetComponent<RectTransform>();
                    rect.localPosition = new Vector3(0, 0, -1);
                    rect.anchoredPosition3D = new Vector3(0, 0, 0);
                    rect.localScale = Vector3.one;
                    Star.gameObject.SetActive(true);

                }
				if(GameController.instance.isSoundEnabled)
					EpisodeScreenManager.instance.transform.audio_playOneShot(starAnim);
            }
        }
        yield return new WaitForSeconds(1f);
    }    

    public void OnLevelButtonPressed(Transform levelButton)
    {
		// The reward branch needs the name "RewardButton", a running special theme and available
		// touch; the Level_5 theme opens the 5-level rewards prefab, and any other theme opens the
		// 10-level one.
		if (levelButton != null && levelButton.name =="RewardButton" && GameDataManager.instance.GetCurrentRunningSpecialTheme() != string.Empty && GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(1.5f);
			GameController.instance.AddButtonTouchEffect(levelButton, true);
			// if tournament current
			if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
			{
                GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Rewards", false, true);
			}
			else
			{
				 GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Rewards", false, true);
			}
		}
        else if (levelButton != null && levelButton.childCount > 0 && levelButton.Find("Level-Content/enable") != null && levelButton.Find("Level-Content/enable").gameObject.activeInHierarchy)
        {
            EpisodeScreenManager.instance.OnlevelButtonPressed(levelButton);
        }
    }

    public void OnPreviousButtonPressed(Transform ClickedButton)
    {
        EpisodeScreenManager.instance.AllButtons.OnPreviousButtonPressed(ClickedButton);
    }

    public void OnGift10Pressed(Transform ClickedButton)
    {
        EpisodeScreenManager.instance.AllButtons.OnGift10Pressed(ClickedButton);
    }

    public void OnGift20Pressed(Transform ClickedButton)
    {
        EpisodeScreenManager.instance.AllButtons.OnGift20Pressed(ClickedButton);
    }

    public void OnGift30Pressed(Transform ClickedButton)
    {
        EpisodeScreenManager.instance.AllButtons.OnGift30Pressed(ClickedButton);
    }


    /// <summary>
    /// FOR CREATOR DEBUG
    /// </summary>
    void OnEnable()
    {
        // Setting isReturnedToEpisode makes the editor auto-load happen only once.
        if (GameEditor.withCreator)
        {
            if(!Constants.isReturnedToEpisode)
            {
                StartCoroutine(LoadBoost());
                Constants.isReturnedToEpisode = true;
            }
        }
    }

    IEnumerator LoadBoost()
    {
        // A zero wait moves the load to a later frame.
        yield return new WaitForSeconds(0f);
        if (GameEditor.withCreator)
        {
            EpisodeScreenManager.instance.OnlevelButtonPressedForEditor(Constants.levelName);
        }
    }
}
