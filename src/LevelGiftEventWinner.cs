/*
 * Shows the reward popup for a completed level-gift event and handles optional Facebook and
 * Twitter shares. On enable it asks the controller for the completed reward. With no reward it
 * closes. Otherwise it opens the box for the tier, shows each power item whose object name equals
 * a reward Id, and claims the gift straight away. Each button goes through GameController's touch
 * gate, disables touch for 0.6 s, then runs its action after a short Invoke. A share that needs a
 * login finishes through the login callback or event. isOtherShare counts finished or unavailable
 * channels, so the second successful share closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine.UI;

public class LevelGiftEventWinner : MonoBehaviour
{
	public GameObject Giftbox_1;
	public GameObject Giftbox_2;
	public GameObject Giftbox_3;
	bool isClaimed;
	private GameObject TW_Share;
	private GameObject FB_Share;
	private bool isLoginClick;
	private bool isOtherShare;

	private GameObject LoadingBar;

	[SerializeField]
	private GameObject PowerMainObject;
	public List<GameObject> PowerContainer = new List<GameObject> ();

	/// <summary>
	/// Stays 1 unless a reward tier sets it. It builds the tweet key: Silver gives
	/// "txtRewardTwMsgGift2".
	/// </summary>
	int levelGift = 1;

	void OnEnable ()
	{
		LevelGiftEventRewards RewardDetails = Singleton<LevelGiftEventController>.Instance.GetCompletedLevelRewardDetails ();
		if (RewardDetails != null) {
			// Any tier other than Wood or Silver falls to the third box, so a new tier value
			// would show as the top box.
			if (RewardDetails.GiftType == LevelGiftEventController.GiftboxType.Wood) {
				levelGift = 1;
				Giftbox_1.SetActive (true);
				Giftbox_1.transform.parent.Find ("Image-dhakkan").gameObject.SetActive (true);
			} else if (RewardDetails.GiftType == LevelGiftEventController.GiftboxType.Silver) {
				levelGift = 2;
				Giftbox_2.SetActive (true);
				Giftbox_2.transform.parent.Find ("Image-dhakkan").gameObject.SetActive (true);
			} else {
				levelGift = 3;
				Giftbox_3.SetActive (true);
				Giftbox_3.transform.parent.Find ("Image-dhakkan").gameObject.SetActive (true);
				PowerMainObject.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
			}


			foreach (var rewardsData in RewardDetails.Rewards) {
				// Matching is by object name against the reward Id as text. Rewards with no
				// matching child are skipped silently.
				int idx = PowerContainer.FindIndex (f => f.name == rewardsData.Id.ToString ());
				if (idx > -1) {
					PowerContainer [idx].SetActive (true);
					// Only InfiniteLife gets a unit suffix: a Value of 2 shows as "2 hr".
					if (PowerContainer [idx].name == "InfiniteLife") {
						PowerContainer [idx].transform.Find ("Image/Text").GetComponent<Text> ().text = rewardsData.Value.ToString () + " hr";
					} else {
						PowerContainer [idx].transform.Find ("Image/Text").GetComponent<Text> ().text = rewardsData.Value.ToString ();
					}
				}
			}
				
			if (GameController.instance.isSoundEnabled) {
				GetComponent<AudioSource> ().Play ();
			}

			// The gift is claimed as soon as the popup shows, before the player presses any
			// button.
			isClaimed = true;
			Singleton<LevelGiftEventController>.Instance.ClaimLevelGift ();
		} else {
			OnClose ();
		}
		// Subscribed on both branches, including after OnClose, and removed in OnDisable.
		FacebookHelper.OnFBLoginResponse += OnLoginCompleted;

		TW_Share = transform.Find ("MainContent/Bottom-Panel/btn-TW-share").gameObject;
		FB_Share = transform.Find ("MainContent/Bottom-Panel/btn-share").gameObject;
		// The coin image is hidden only when the child exists, so a share button without it still
		// works.
		if (TW_Share.transform.Find ("container/img-coin") != null) {
			TW_Share.transform.Find ("container/img-coin").gameObject.SetActive (false);
		}

		// With no Twitter, Facebook is the only channel. Marking the other share as done lets one
		// Facebook share close the popup.
		if (!FacebookHelper.instance.isTwitterAvaiable) {
			TW_Share.SetActive (false);
			isOtherShare = true;
		}
	}

	public void OnClaimPressed (Transform clickedButton)
	{		
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			// The 0.3 s delay lets the button effect play. Touch stays blocked for 0.6 s so it
			// cannot be pressed twice.
			Invoke ("OnClaim", 0.3f);
		}


	}

	public void OnClosePressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			OnClose ();
		}

	}

	/// <summary>
	/// Sets the flag, calls ClaimLevelGift on the controller, and then closes through the
	/// back-button path.
	/// </summary>
	void OnClaim ()
	{
		isClaimed = true;
		Singleton<LevelGiftEventController>.Instance.ClaimLevelGift ();
		OnClose ();
	}

	void OnClose ()
	{
		GameController.instance.OnBackButtonPressed (true);
	}

	void OnDisable ()
	{
		FacebookHelper.OnFBLoginResponse -= OnLoginCompleted;
	}

	void OnLoginCompleted ()
	{
		// isLoginClick lets only logins started from the share button open the dialog. It is
		// cleared on every response, including failures.
		if (isLoginClick && FacebookHelper.instance.isUserLoggedIn ()) {
			Invoke ("ShareDialogCalled", 1f);
		}
		isLoginClick = false;
	}

	public void OnShareButtonPressed (Button clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton.transform, true);
			Invoke ("OnShareButton", 0.5f);
		}
	}

	void OnShareButton ()
	{
		// When offline it shows a message and returns without trying to log in.
		if (!GameController.instance.isInternetAvailable ()) {
			GameController.instance.ShowMessage ();
			return;
		}
		if (FacebookHelper.instance.isUserLoggedIn ()) {
			ShareDialogCalled ();
		} else {
			isLoginClick = true;
			FBLogin ();
		}
	}

	void ShareDialogCalled ()
	{
		// Login is checked again because this can run 1 s after the login event, through Invoke.
		if (FacebookHelper.instance.isUserLoggedIn ()) {
			int ID_img = UnityEngine.Random.Range (1, 4);
			string postImageFullPath = FacebookHelper.instance.FBPost_Image_Path + "ahead_all.png";
			string fbShareTitle = LocaleManager.instance.GetLocaleString ("txtRewardFbTitle");

			string fill = LocaleManager.instance.GetLocaleString ("txtRewardFbMsgGift");
				
			FacebookHelper.instance.PostMessageDialog (Constants.FBSTORELINK, fill, postImageFullPath, fbShareTitle, OnShareCompleted);
		}
	}

	void StartLoadingIndicator ()
	{
		// The null check stops a second loading bar. The 15 s threshold timer starts alongside it.
		if (LoadingBar == null) {
			LoadingBar = GameController.instance.SpawnPrefabFromResources ("Prefabs/Popups/LoadingBar");
			LoadingBar.transform.parent = transform;
			LoadingBar.transform.position = new Vector3 (0, 0, -9.5f);
			StartCoroutine ("StartThresholdTimer");
		}
	}

	IEnumerator StartThresholdTimer ()
	{
		// realtimeSinceStartup ignores Time.timeScale, so the 15 s limit holds while the game is
		// paused. After it, touch is re-enabled and the bar is removed.
		float pauseTime = Time.realtimeSinceStartup + 15;
		while (Time.realtimeSinceStartup < pauseTime)
			yield return 0;
		GameController.instance.EnableTouch ();
		StopLoadingIndicator ();
	}

	void StopLoadingIndicator ()
	{
		if (LoadingBar != null) {
			Destroy (LoadingBar);
			LoadingBar = null;
			// Stopped by the same string name used in StartCoroutine, which the string overload
			// needs.
			StopCoroutine ("StartThresholdTimer");
		}
	}

	void FBLogin ()
	{
		// A failed login only hides the indicator. A successful one is handled by OnLoginCompleted
		// through OnFBLoginResponse.
		FacebookHelper.instance.Login (delegate (bool IsUserLogedIn) {
			if (!IsUserLogedIn) {
				StopLoadingIndicator ();
			}
		});
	}

	void OnShareCompleted (bool isDone)
	{
		// When isDone is false the Facebook button stays visible so the player can retry.
		if (isDone) {
			// Example: Twitter shares first and sets isOtherShare, then a Facebook share arrives
			// here with it true and closes the popup.
			if (isOtherShare) {
				OnClose ();
			}
			isOtherShare = true;
			FB_Share.SetActive (false);
		}

	}

	public void OnTwShareClick (Button button)
	{		
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (button.transform, true);
			Invoke ("TwShare", 0.5f);
		}
	}

	private void TwShare ()
	{
		if (FacebookHelper.instance.isInternetAvailable ()) {
			if (!FacebookHelper.instance.twitterInstance.isUserLoggin ()) {
				// The tweet dialog opens only after a successful Twitter login. A failed login
				// does nothing.
				FacebookHelper.instance.twitterInstance.Login (delegate (bool IsUserLogedIn) {
					if (IsUserLogedIn)
						OnSuccessfullyTwittwePost ();
				});
			} else {
				OnSuccessfullyTwittwePost ();
			}
		} else {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.ShowMessage ("txt_note", "common_msg_1");
		}
	}

	void OnSuccessfullyTwittwePost ()
	{
		string levelString = "txtRewardTwMsgGift" + levelGift;
		string fill = LocaleManager.instance.GetLocaleString (levelString) + string.Empty; 
		FacebookHelper.instance.twitterInstance.PostDialog (fill + " " + Constants.TWITTERLINK, (bool isShare) => {
			if (isShare) {
				// Same two-channel rule as OnShareCompleted, but it hides the Twitter button
				// instead.
				if (isOtherShare) {
					OnClose ();
				}
				isOtherShare = true;
				TW_Share.SetActive (false);
			}

		});

	}

}
