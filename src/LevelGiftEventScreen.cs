/*
 * Shows the reward popup for one gift box. On Start it records the button click and looks up the
 * box for levelNo, or the pending reward when levelNo is empty. It then turns on the matching box
 * art and reward icons, and closes itself if no box is found.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelGiftEventScreen : MonoBehaviour
{
	public GameObject Giftbox_1;
	public GameObject Giftbox_2;
	public GameObject Giftbox_3;
	public string levelNo;

	public List<GameObject> PowerContainer = new List<GameObject> ();
    [SerializeField]
    GameObject PowerMainObject;
	bool doClose = false;
	
	void OnEnable ()
	{
		LevelGiftEventController.OnLevelGiftTimerStopped += HandleOnLevelGiftTimerStopped;
	}

	void HandleOnLevelGiftTimerStopped ()
	{
		OnClose ();
	}

	void OnDisable ()
	{
		LevelGiftEventController.OnLevelGiftTimerStopped -= HandleOnLevelGiftTimerStopped;
	}
	
	void Start ()
	{
		DataBaseManager.instance.UpdateGiftButtonClick (PlayerPrefs.GetString ("GiftEventId", "0"));

		LevelGiftEventRewards rewardDetails = Singleton<LevelGiftEventController>.Instance.GetCompletedLevelRewardDetails (levelNo);

		if (rewardDetails != null) {
			if (rewardDetails.GiftType == LevelGiftEventController.GiftboxType.Wood)
				Giftbox_1.SetActive (true);
			else if (rewardDetails.GiftType == LevelGiftEventController.GiftboxType.Silver)
				Giftbox_2.SetActive (true);
			else {
				Giftbox_3.SetActive (true);
                // The gold box also shrinks the reward row to 80%.
                PowerMainObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }



			foreach (var rewardsData in rewardDetails.Rewards) {
				// A PowerContainer child is shown only if its name equals the reward type's enum
				// name; InfiniteLife values are shown as hours.
				int index = PowerContainer.FindIndex (f => f.name == rewardsData.Id.ToString ());
				if (index > -1) {
					PowerContainer [index].SetActive (true);
					if (PowerContainer [index].name == "InfiniteLife")
						PowerContainer [index].transform.Find ("Image/Text").GetComponent<Text> ().text = rewardsData.Value + " hr";
					else
						PowerContainer [index].transform.Find ("Image/Text").GetComponent<Text> ().text = rewardsData.Value.ToString ();
				}
			}
		}
		else {
			OnClose ();
		}
	}

	public void OnOkPressed (Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable ()) {
			GameController.instance.DisableTouchForDelay (0.6f);
			GameController.instance.AddButtonTouchEffect (clickedButton, true);
			OnClose ();
		}
	}

	void OnClose ()
	{
		// Both the OK button and the timer-stopped event can close the popup; doClose lets only
		// the first call reach OnBackButtonPressed.
		if(!doClose)
		{
			doClose = true;
			GameController.instance.OnBackButtonPressed (true);
		}
	}
}
