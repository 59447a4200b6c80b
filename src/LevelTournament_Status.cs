/*
 * Runs a level tournament popup in three variants chosen by its two flags: a start popup whose OK
 * button starts the tournament, a rewards display popup that just closes, and a completion popup
 * that grants rewards and offers sharing. On enable, the completion variant either sets up a
 * repeat round or ends the event. Start then lays out one slot per reward, flies coin and life
 * icons into the header counters, records each reward and reports completion. Each share goes
 * through a touch check, a 0.5 second Invoke, an internet check and a login if needed.
 * isOtherShare lets the second finished share close the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LevelTournament_Status : MonoBehaviour 
{	
	public Text Title_txt;  // set Careating Level Tourament title  
	public bool IsCompletePopup;  // show completed level tournament event data 
	public bool IsRewardsDisplayPopup;  // Show Rewards display event popup
    /// <summary>
    /// Found under the bottom panel only in the completion variant and hidden after a successful
    /// share, so they stay null in the other variants.
    /// </summary>
    private GameObject TW_Share=null;
    private GameObject FB_Share = null;
	/// <summary>
	/// isLoginClick marks a login started by this popup's share button, so OnLoginCompleted ignores
	/// other logins. isOtherShare turns true once one share is done or Twitter is unavailable, so
	/// the next successful share closes the popup.
	/// </summary>
	bool isLoginClick = false, isOtherShare = false;
	/// <summary>
	/// Ignored while touch is unavailable. Otherwise touch is locked for 0.6 seconds, the press
	/// effect plays, and the popup either closes (rewards display variant) or starts the
	/// tournament.
	/// </summary>
	public void OnOkPressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton, true);
			if(IsRewardsDisplayPopup)
				GameController.instance.OnBackButtonPressed(true);
			else
				StartTournament();
        }
    }    
	/// <summary>
	/// The StateManager coroutine is started on the episode screen, not on this popup, so it keeps
	/// running after this popup closes.
	/// </summary>
	private void StartTournament(){
		Singleton<LevelTournamentManager>.Instance.StartTournamentLevels(); 
		OnClose();
		EpisodeScreenManager.instance.StartCoroutine("StateManager");
	}

	public void OnClosePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton, true);
            // The close is delayed by 0.5 seconds, which still falls inside the 0.6 second touch
            // lock.
            Invoke("OnClose", 0.5f);
        }
    }
    private void OnClose()
    {
        GameController.instance.OnBackButtonPressed(true);
    }

	//call back event from On Facebook Login
    private void OnLoginCompleted()
    {
        if (isLoginClick)
        {
            if (FacebookHelper.instance.isUserLoggedIn())
            {
                GameController.instance.OnBackButtonPressed(true);
                Invoke("ShareDialogCalled", 1.0f);
            }
        }
        isLoginClick = false;
    }

    //call when user pressed share Button in Event Popup
    public void OnshareButtonPressed(Button clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton.transform, true);
            // Invoked by name 0.5 seconds later, so the method name OnshareButton must stay as it
            // is.
            Invoke("OnshareButton", 0.5f);
        }
    }

    //call from OnShareButtonPressed
    private void OnshareButton()
    {
        // Without internet it shows the common error message. A logged-in user gets the share
        // dialog at once; otherwise isLoginClick is set before the login so that OnLoginCompleted
        // can continue the share.
        if (GameController.instance.isInternetAvailable())
        {
            if (FacebookHelper.instance.isUserLoggedIn())
            {
                ShareDialogCalled();
            }
            else
            {
                isLoginClick = true;
                FBLogin();
            }
        }
        else
        {
            GameController.instance.ShowMessage("txt_error", "common_msg_1", false);
        }
    }
    // End FB Share button 

    // get reward display according to activated event 
    public Transform coinPaticle;
    /// <summary>
    /// Parent of the reward slots. It is scaled down when there are five or more rewards, and its
    /// last active child loses its plus sign.
    /// </summary>
    public Transform rewardsContainer;
    /// <summary>
    /// Reward slots, matched to rewards by GameObject name equal to the reward Id as a string. A
    /// slot with no matching reward is left as it is.
    /// </summary>
    public List<GameObject> PowerContainer = new List<GameObject>();
    /// <summary>
    /// Filled from the current tournament details in Start; it stays empty when there are none.
    /// </summary>
    private List<RewardDetails> rewards = new List<RewardDetails>();

	/// <summary>
	/// Chooses the event name in the Facebook post.
	/// </summary>
	TournamentTypes CurrentActiveType;
	public AudioClip TournamentCompleteSound;
	public AudioClip CoinCollectSound;
	public AudioClip LifeCollectSound;
	public Sprite img_Coin;
	public Transform LifeAnim;
	/// <summary>
	/// Spawned loading bar, or null when none is shown; both the start and stop methods test this
	/// null.
	/// </summary>
	private GameObject LoadingBar;
	/// <summary>
	/// totalCoins is the coin total read in Start and CoinsToAdd is the coin reward value;
	/// StartCoinAnimation counts the header up from one using the other.
	/// </summary>
	private int CoinsToAdd;
	private int totalCoins;
	private int GemsToAdd;
	private int totalGems;
	/// <summary>
	/// Repeat round count captured before SetLTRepeatModeStatus runs. Start sends a first-run
	/// completion report when it is 0 and a repeat report otherwise.
	/// </summary>
	int localRepeatCount = 0;
    void OnEnable()
    {
		if(IsCompletePopup){

			localRepeatCount = Singleton<TournamentManager>.Instance.RepeatModeCount;
            Text txtCoins = transform.Find("btn-Coins/txt-coins").GetComponent<Text>();
            txtCoins.text = GameController.Coins.ToString();
            // A repeat round is set up only while the timer has more than 16200 remaining and the
            // current repeat mode is below 3; otherwise the event is ended here.
            if(Singleton<LevelTournamentTimer>.Instance.RemainingTime > 16200d && Singleton<TournamentManager>.Instance.GetCurrentLTRepeatMode() < 3){
                // These copies go to the _Repeat keys, and OnDisable starts the repeat timer only
                // if both copies are non-empty.
                string str_details = PlayerPrefs.GetString("LevelTournamentDetails",string.Empty);
                string str_rewards = PlayerPrefs.GetString("LevelTournamentRewardsDetails",string.Empty);
            print("status2 ...str_rewards : "+ str_rewards);
            print("status2.1 ...str_details : "+ str_details);
           
                /*Level tournament Repeat mode parameters*/
                Singleton<TournamentManager>.Instance.SetLTRepeatModeStatus();
                PlayerPrefs.SetString("LevelTournamentDetails_Repeat",str_details);
                PlayerPrefs.SetString("LevelTournamentRewardsDetails_Repeat",str_rewards);
                // The repeat start time is stored twice, 8940 seconds ahead of both server time
                // and unbiased UTC time, as default DateTime strings. For example, a server time
                // of 10:00:00 stores 12:29:00.
                PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime", Singleton<IpAddressManager>.Instance.GetCurrentServerTime().AddSeconds(8940d).ToString());
                PlayerPrefs.SetString("LevelTournament_RepeatModeStartTime_Unbiased",UnbiasedTime.Instance.Now().ToUniversalTime().AddSeconds(8940d).ToString());
			}else{
				Singleton<LevelTournamentManager>.Instance.EndLevelTournamentEvent();
			}
		}
		
		// Added on every enable and removed on every disable, so showing the popup again never
		// adds a second handler.
		FacebookHelper.OnFBLoginResponse += OnLoginCompleted;
		if (IsCompletePopup)
        {
	        TW_Share = transform.Find("MainContent/background/Bottom-Panel/btn-TW-share").gameObject;
            FB_Share = transform.Find("MainContent/background/Bottom-Panel/btn-share").gameObject;
            if (TW_Share.transform.Find("img-coin") != null)
            {
                TW_Share.transform.Find("img-coin").gameObject.SetActive(false); 
            }
			// Without Twitter only the Facebook share is left, so isOtherShare starts as true and
			// a single Facebook share closes the popup.
			if(!FacebookHelper.instance.isTwitterAvaiable) {
				TW_Share.SetActive(false);
				isOtherShare = true;
			}
        }
    }
	


    void OnDisable()
    {
        FacebookHelper.OnFBLoginResponse -= OnLoginCompleted;
        if (IsCompletePopup)
        {
            // Restarts the episode state machine from episode 0. A boost window is popped only
            // when one of the two tournament boost windows is on top of the stack.
            if (EpisodeScreenManager.instance != null)
            {
                EpisodeScreenManager.instance.EpisodeData._currentEpisodeNumber = 0;
                EpisodeScreenManager.instance.StartCoroutine("StateManager");
                if (GameController.instance.PeekWindow() != null)
                {
                    if (GameController.instance.PeekWindow().name == "LevelTournament_5_Boost" || GameController.instance.PeekWindow().name == "LevelTournament_10_Boost")
                    {
                        GameController.instance.PopWindow();
                    }
                }
            }

            if(!string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentDetails_Repeat",string.Empty)) && !string.IsNullOrEmpty(PlayerPrefs.GetString("LevelTournamentRewardsDetails_Repeat",string.Empty)))
            {
                Singleton<TournamentManager>.Instance.StartRepeatModeTimer();
            }
        }
        // Only the start popup asks the episode screen to check for a tournament popup on close.
        if (!IsCompletePopup && !IsRewardsDisplayPopup) {
            EpisodeScreenManager.instance.CheckForTournamentPopup();
		}
    }

    void Start()
    {
		if(!IsCompletePopup){
			// The start popup records that it has been shown; the completion popup plays its sound
			// instead.
			PlayerPrefs.SetInt("LevelTournamentPopup",1);
		}else{
			if(GameController.instance.isSoundEnabled){
				transform.audio_playOneShot(TournamentCompleteSound);
			}
		}

		// Without current tournament details, nothing is laid out, granted or reported.
		if(Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails != null) {
			rewards = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.rewards;
			CurrentActiveType = Singleton<LevelTournamentManager>.Instance.CurrentTournamentDetails.tournamentType;

			// Six or more rewards scale the container to 0.6, five rewards to 0.78, and four or
			// fewer leave it unchanged.
			if(rewards.Count >= 6) {
				rewardsContainer.transform.localScale = new Vector3(0.6f,0.6f,0.6f);
			}
			else if(rewards.Count > 4){
				rewardsContainer.transform.localScale = new Vector3(.78f,.78f,.78f);
			}
			for(int i=0;i<rewards.Count;i++) {
				// A reward with Id Coin matches a slot named "Coin". InfiniteLife shows its value
				// with " hr", so 2 shows as "2 hr", while other slots show the bare value. Moving
				// each matched slot last puts the slots in reward order.
				int index = PowerContainer.FindIndex(f => f.name == rewards[i].Id.ToString());
				if (index > -1) {
					PowerContainer[index].SetActive(true);
					if(PowerContainer[index].name == "InfiniteLife"){
						PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value + " hr";
					}else{
						PowerContainer[index].transform.Find("Image/Text").gameObject.SetActive(true);
						PowerContainer[index].transform.Find("Image/Text").GetComponent<Text>().text = rewards[i].Value.ToString();
					}
					PowerContainer[index].transform.SetAsLastSibling();
				}
				if(IsCompletePopup){
					// The flights start from the reward's slot, so a reward without one has none.
					if(rewards[i].Id == GameRewardType.Coin && index > -1){
						// Read before UpdateCollectedRewards runs for this reward below.
						totalCoins = GameController.Coins;
						CoinsToAdd = rewards[i].Value;
						// The coroutine starts after the 1 second wait.
						StartCoroutine("StartCoinAnimation",PowerContainer[index]);
					}

					if(rewards[i].Id == GameRewardType.InfiniteLife && index > -1){
						StartCoroutine("StartLifeAnimation",PowerContainer[index]);
					}

					// Every reward is recorded, whether or not it has a slot.
					GameDataManager.instance.UpdateCollectedRewards(rewards[i].Id,rewards[i].Value);
				}
			}
			// + Icon handle
			List<GameObject> plusIcon = new List<GameObject>();
			// An active InfiniteLife slot is moved to the end. The last active child then has its
			// plus sign hidden, so plus signs only appear between rewards.
			if(rewardsContainer.Find("InfiniteLife")!=null){
				if(rewardsContainer.Find("InfiniteLife").gameObject.activeSelf)
					rewardsContainer.Find("InfiniteLife").SetAsLastSibling();
			}
			foreach(Transform child in rewardsContainer){
				if(child.gameObject.activeSelf){
					plusIcon.Add(child.gameObject);
				}
			}
            if (plusIcon[plusIcon.Count - 1] != null)
            {
                GameObject last_icon = plusIcon[plusIcon.Count - 1];
                if (last_icon != null && last_icon.transform.Find("Image-plus") != null)
                {
                    last_icon.transform.Find("Image-plus").gameObject.SetActive(false);
                }
            }
           

			//completed handle
			if(IsCompletePopup){
				PlayerPrefs.SetInt("LevelTournamentCompleted",1);
				// The completion is reported with the stored tournament id, or "0" if none is
				// stored, and the tournament is then stopped.
				if(localRepeatCount == 0){
					DataBaseManager.instance.UpdateLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId","0"),false);
				}else{
					DataBaseManager.instance.UpdateRepeatLevelTournamentCompleteUser(PlayerPrefs.GetString("LevelTournamentId","0"),localRepeatCount);
				}
				Singleton<LevelTournamentManager>.Instance.StopTournament();
			}
		}
    }
    
	//Coin Animation while call in on enable 
    public IEnumerator StartCoinAnimation(GameObject coinObj)
    {

        yield return new WaitForSeconds(1f);

        if (coinObj != null)
        {
            Text cointxt = this.transform.Find("btn-Coins/txt-coins").GetComponent<Text>();
            // At most 10 coins fly, whatever the reward size. For example, 250 coins gives 10
            // flights spaced 0.05 seconds apart.
            for (int i = 1; i <= (CoinsToAdd > 10 ? 10 : CoinsToAdd); i++)
            {
                // A per-iteration copy of i, so each landing callback uses its own step rather
                // than the final loop value.
                int coin = i;


                GameObject g = Instantiate(coinObj.transform.Find("Image").gameObject);
                g.GetComponent<Image>().sprite = img_Coin;
                g.transform.Find("Text").gameObject.SetActive(false);
                g.transform.SetParent(coinObj.transform.parent.parent.transform);
                g.transform.localScale = Vector3.one;
                g.transform.position = coinObj.transform.Find("Image").position;
                g.transform.DOScale(new Vector3(0.5f, 0.5f, 0.5f), 0.3f);
                // Each clone shrinks to half size while it moves to the header coin in 0.5
                // seconds. On arrival it bursts, plays a sound and is destroyed, and it sets the
                // counter to totalCoins plus its step if that doesn't exceed the current coin
                // total.
                g.transform.DOMove(transform.Find("btn-Coins/img-coin").transform.position, 0.5f).OnComplete(() =>
                {
                    GameObject go = Instantiate(coinPaticle.gameObject);
                    go.transform.SetParent(transform);
                    go.transform.position = transform.Find("btn-Coins/img-coin").transform.position;
                    go.gameObject.SetActive(true);
                    if ((totalCoins + coin) <= GameController.Coins)
                        cointxt.text = (totalCoins + coin).ToString();
					if(GameController.instance.isSoundEnabled){
						transform.audio_playOneShot(CoinCollectSound);
					}
                    Destroy(g);
                });
                yield return new WaitForSeconds(0.05f);
            }
            // Once the last flight lands, the counter shows the real total. For example, from 100
            // coins with a 250 reward, the steps show 101 to 110 and then the counter jumps to
            // 350.
            yield return new WaitForSeconds(0.5f);
            cointxt.text = GameController.Coins.ToString();
        }
    }
    /// <summary>
    /// After 1.15 seconds, one life icon flies from the slot text to the energy counter over 2
    /// seconds with sine easing. On arrival it shows ∞, the energy button rechecks infinite energy,
    /// and the infinite energy view replaces the normal one.
    /// </summary>
    IEnumerator StartLifeAnimation(GameObject lifeObj)
    {
        yield return new WaitForSeconds(1.15f);
        Text energyTxt = this.transform.Find("EnergyRoot/img-heart/txt-Energy").GetComponent<Text>();
        GameObject g = Instantiate(LifeAnim.gameObject);
        g.transform.SetParent(transform);
        g.transform.localScale =  Vector3.one;
        g.transform.position = lifeObj.transform.Find("Image/Text").position;
        g.gameObject.SetActive(true);
        g.transform.DOMove(energyTxt.transform.position,2f).OnComplete(() =>
        {
            GameObject go = Instantiate(coinPaticle.gameObject);
            go.transform.SetParent(transform);
            go.transform.position = energyTxt.transform.position;
            go.gameObject.SetActive(true);
            energyTxt.text = "∞";
			if(GameController.instance.isSoundEnabled){
					transform.audio_playOneShot(LifeCollectSound);
			}
            Destroy(g);
			transform.Find("EnergyRoot").GetComponent<s_EnergyButton>().CheckForInfinteEnergy();
			transform.Find("EnergyRoot/InfiteEnergy").gameObject.SetActive(true);
			transform.Find("EnergyRoot/NormalEnergy").gameObject.SetActive(false);
			transform.Find("EnergyRoot/img-heart/infinteEnergyIcon").gameObject.SetActive(true);
			transform.Find("EnergyRoot/img-heart/txt-Energy").gameObject.SetActive(false);
        }).SetEase(Ease.InOutSine);
    }

    private void ShareDialogCalled()
    {
        // Login is checked again because this method is also reached by the 1 second Invoke after
        // a login.
        if (FacebookHelper.instance.isUserLoggedIn())
        {
            string imagePath = FacebookHelper.instance.FBPost_Image_Path + "ahead_all.png";
            string eventName = CurrentActiveType == TournamentTypes.Level_5 ? "Puzzle Palace" : "Treasure Trail";
            FacebookHelper.instance.PostMessageDialog(Constants.FBSTORELINK, "I got some awesome prizes for completing the latest special event in Balloon Paradise. Want some rewards of your own? Come join me!", imagePath, eventName, OnShareCompleted);
        }
    }

    /// <summary>
    /// Spawns the bar only once and starts a 15 second timer that re-enables touch and removes the
    /// bar.
    /// </summary>
    private void StartLoadingIndicator()
    {
        if (LoadingBar == null)
        {
            LoadingBar = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingBar", true, false);
            LoadingBar.transform.parent = transform;
            LoadingBar.transform.position = new Vector3(0f, 0f, -9.5f);
            StartCoroutine("StartThresholdTimer");
        }
    }

    private IEnumerator StartThresholdTimer()
    {
        // Real time since startup, so the 15 seconds still pass while Time.timeScale is 0.
        float pauseTime = Time.realtimeSinceStartup + 15f;
        while (Time.realtimeSinceStartup < pauseTime)
        {
            yield return 0;
        }
        GameController.instance.EnableTouch();
        StopLoadingIndicator();
    }

    private void StopLoadingIndicator()
    {
        if (LoadingBar != null)
        {
            Destroy(LoadingBar);
            LoadingBar = null;
            // Stopping by name works only because the coroutine was started by name.
            StopCoroutine("StartThresholdTimer");
        }
    }

    private void FBLogin()
    {
        // Only a failed login is handled in this callback; OnLoginCompleted handles the successful
        // path.
        FacebookHelper.instance.Login((bool IsUserLogedIn) =>
        {
            if (!IsUserLogedIn)
            {
                StopLoadingIndicator();
            }
        });
    }

    /// <summary>
    /// The first successful share of either kind hides its button and sets isOtherShare, and the
    /// second one closes the popup.
    /// </summary>
    private void OnShareCompleted(bool isDone)
    {
        if (isDone)
        {
            if (isOtherShare)
            {
                OnClose();
            }
            isOtherShare = true;
            FB_Share.SetActive(false);
        }
    }

    public void OnTwShareClick(GameObject button)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(button, true);
            Invoke("TwShare", 0.5f);
        }
    }

    private void TwShare()
    {
        if (FacebookHelper.instance.isInternetAvailable())
        {
            // If the Twitter login fails, nothing further happens.
            if (!FacebookHelper.instance.twitterInstance.isUserLoggin())
            {
                FacebookHelper.instance.twitterInstance.Login((bool IsUserLogedIn) =>
                {
                    if (IsUserLogedIn)
                    {
                        OnSuccessfullyTwittwePost();
                    }
                });
            }
            else
            {
                OnSuccessfullyTwittwePost();
            }
        }
        else
        {
            GameController.instance.ShowMessage("txt_error", "common_msg_1", false);
        }
    }

    private void OnSuccessfullyTwittwePost()
    {
        // The post text is the localized txtTwEvent string, a space, then the Twitter link.
        string localeKey = "txtTwEvent";
        string message = LocaleManager.instance.GetLocaleString(localeKey) + string.Empty;
        FacebookHelper.instance.twitterInstance.PostDialog(message + " " + Constants.TWITTERLINK, (bool isShare) =>
        {
            if (isShare)
            {
                if (isOtherShare)
                {
                    OnClose();
                }
                isOtherShare = true;
                TW_Share.SetActive(false);
            }
        });
    }

}
