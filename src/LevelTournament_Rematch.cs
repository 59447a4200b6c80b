/*
 * Shows the current level tournament's rewards and closes itself when the repeat timer runs out.
 * Start turns on each PowerContainer entry whose name matches a reward Id and fills its value
 * text. It also shrinks the container when there are many rewards and hides the plus image on the
 * last active reward. Update polls the timer each frame and closes the popup once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0067
#pragma warning disable 0218
#pragma warning disable 0219
#pragma warning disable 0162
#pragma warning disable 0168
public class LevelTournament_Rematch : MonoBehaviour
{
    #region Variables
    public List<GameObject> PowerContainer = new List<GameObject>();
    public Text Title_txt;
    public Transform rewardsContainer;
    private List<RewardDetails> rewards = new List<RewardDetails>();
    private TournamentTypes CurrentActiveType;
    /// <summary>
    /// Guards Update so the timer-driven close happens only once.
    /// </summary>
    private bool isclose = false;
    #endregion

    #region Monobehaviour's
    private void Start()
    {
        if (Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null)
        {
            rewards = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
            CurrentActiveType = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType;
            // More than six rewards scale the container to 0.7 and five or six scale it to 0.78,
            // while four or fewer leave it unchanged.
            if (rewards.Count > 6)
            {
                rewardsContainer.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
            else if (rewards.Count > 4)
            {
                rewardsContainer.transform.localScale = new Vector3(0.78f, 0.78f, 0.78f);
            }
            for (int i = 0; i < rewards.Count; i++)
            {
                // Rewards are matched by GameObject name against the Id's string form, and a
                // reward with no matching entry is skipped.
                int index = this.PowerContainer.FindIndex((GameObject f) => f.name == rewards[i].Id.ToString());
                if (index > -1)
                {
                    this.PowerContainer[index].SetActive(true);
                    // InfiniteLife shows its value with " hr" appended; every other entry switches
                    // its Text on and shows the bare value.
                    if (this.PowerContainer[index].name == "InfiniteLife")
                    {
                        this.PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value + " hr";
                    }
                    else
                    {
                        this.PowerContainer[index].transform.Find("Image/Text").gameObject.SetActive(true);
                        this.PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();
                    }
                    // Moving each matched entry to the end makes the sibling order follow the
                    // rewards list order.
                    this.PowerContainer[index].transform.SetAsLastSibling();
                }
            }
        }
        List<GameObject> activeRewards = new List<GameObject>();
        // InfiniteLife is then moved after all other rewards whenever it is shown.
        if (rewardsContainer.Find("InfiniteLife") != null && rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
        {
            rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
        }
        // Active children are gathered in sibling order, so the last one collected is the last
        // reward displayed, and only that reward has its Image-plus child hidden.
        foreach (Transform item in rewardsContainer)
        {
            if (item.gameObject.activeSelf)
            {
                activeRewards.Add(item.gameObject);
            }
        }
        if (activeRewards.Count > 0 && activeRewards[activeRewards.Count - 1] != null)
        {
            GameObject lastReward = activeRewards[activeRewards.Count - 1];
            if (lastReward != null && lastReward.transform.Find("Image-plus") != null)
            {
                lastReward.transform.Find("Image-plus").gameObject.SetActive(false);
            }
        }
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton, true);
            OnClose();
        }
    }
    #endregion

    /// <summary>
    /// Closes the popup once the repeat timer's remaining time drops below 1, disabling touch
    /// briefly first.
    /// </summary>
    private void Update()
    {
        if (Singleton<LevelTournamentTimer_Repeat>.Instance.RemainingTime_Repeat < 1 && !isclose)
        {
            isclose = true;
            GameController.instance.DisableTouchForDelay(0.6f);
            OnClose();
        }
    }

    /// <summary>
    /// Closes through the back-button path rather than the close-button path used by the other
    /// popups.
    /// </summary>
    void OnClose()
    {
        GameController.instance.OnBackButtonPressed(true);
    }

    void OnDisable()
    {
    }
}
