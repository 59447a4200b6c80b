/*
 * Plays the reward popup shown when a level threshold is reached. Level 4 grants 20 coins; levels
 * 6, 11, 18 and 30 set booster titles; any other value does nothing. Both paths start
 * StartPowerAnimation by name, which waits 0.8 s, enables the gift animator, plays the blast sound
 * 0.3 s later, and after another 1.5 s reveals the PowerObjs child named after the reward type.
 * Closing the popup tells EpisodeScreenManager through OnDisable.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FreeGiftRewardPopup : MonoBehaviour {

	public Text title_txt;

	[SerializeField]
	Transform btn_coins;

	[SerializeField]
	Transform img_coin;

	[SerializeField]
	Transform spawnposition_coin;

	[SerializeField]
	Animator giftanimator;

	[SerializeField]
	AudioClip coincollectSound;

	[SerializeField]
	AudioClip giftblastSound;

	[SerializeField]
	Text txt_coins;

	public Text power_title;
	public List<Transform> PowerObjs = new List<Transform> ();

	[HideInInspector]
	public int LevelToCheck=4;    //DEFAULT LEVEL
	int coinsToAdd=20;

	/// <summary>
	/// FOR FREE COINS GIFT
	/// </summary>
	/// <returns>The animation.</returns>
	public void StartAnimation()
	{
		if(LevelToCheck==4)
		{
			// The flag is written, the 20 coins are recorded, and touch is blocked for 4.5 s,
			// which covers the animation delays of about 2.6 s.
			PlayerPrefs.SetInt("FreeCoinsGiven", 2);
			title_txt.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_congratulations");
			GameController.instance.DisableTouchForDelay(4.5f);
			GameDataManager.instance.UpdateCollectedRewards (GameRewardType.Coin, coinsToAdd);//Update Reward in Collective Earned Rewards
			// Because it is started by name, the coroutine can also be stopped by that name.
			StartCoroutine ("StartPowerAnimation", GameRewardType.Coin);
		}else{
			switch (LevelToCheck) {
			case 6:
				StartCoroutine ("StartPowerAnimation", GameRewardType.Bombstripe);
				power_title.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txtBoostPowerStripeBomb");
				title_txt.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_BoosterUnlocked");
				break;
			case 11:
				StartCoroutine ("StartPowerAnimation", GameRewardType.OnFire);
				power_title.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_shopExtraTime");
				title_txt.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_BoosterUnlocked");
				break;
			case 18:
				StartCoroutine ("StartPowerAnimation", GameRewardType.Movesplus);
				power_title.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txtFreeRescue");
				title_txt.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_BoosterUnlocked");
				break;
			case 30:
				StartCoroutine ("StartPowerAnimation", GameRewardType.Plusbomb);
				power_title.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("helpPowerTriggerTitle");
				title_txt.GetComponent<LocaleText_UGUI> ().SetLocaleTextID ("txt_BoosterUnlocked");
				break;
			default:
				break;
			}	
		}
	}
	/// <summary>
	/// Does nothing while touch is unavailable; otherwise it blocks touch for 0.6 s and goes back.
	/// </summary>
	public void OnOkPressed(Transform clickedButton)
	{
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(clickedButton, true);
			GameController.instance.OnBackButtonPressed (true);
		}

	}


	//Used while claiming freecoins for the first time
	public IEnumerator StartCoinAnimation()
	{
		yield return new WaitForSeconds(0.8f);
		giftanimator.enabled = true;
		yield return new WaitForSeconds (.3f);
		transform.audio_playOneShot (giftblastSound);
		yield return new WaitForSeconds(1.5f);
		int currentbalance=GameController.Coins;

		Text cointxt=transform.Find("btn-Coins/txt-coins").GetComponent<Text>();
		// Example: a balance of 100 gives i = 100, 102 and so on up to 120, which is 11 coins 0.05
		// s apart; the balance itself is not changed here.
		for (int i = currentbalance; i <= currentbalance+coinsToAdd; i+=2) {
			GameObject coin=GameObject.Instantiate(img_coin.gameObject);
			coin.transform.SetParent(img_coin.parent);
			coin.transform.localScale=Vector3.one;
			coin.transform.position=spawnposition_coin.position;
			coin.gameObject.SetActive(true);
			// Each coin flies for 0.5 s to the coin icon, then plays the collect sound and
			// destroys itself.
			coin.transform.DOMove( btn_coins.Find("img-coin").transform.position ,0.5f).OnComplete(()=>{
				transform.audio_playOneShot (coincollectSound);
				Destroy(coin);
			});
			yield return new WaitForSeconds(.05f);

		}

	}

	public IEnumerator StartPowerAnimation(GameRewardType powerName)
	{
		// The last unlocked level is saved before the first wait, so it is stored even if the
		// popup closes early.
		PlayerPrefs.SetInt("BoostIntroGiven",GameController.LastUnlockedLevel);
		yield return new WaitForSeconds(0.8f);
		giftanimator.enabled = true;
		yield return new WaitForSeconds (.3f);
		transform.audio_playOneShot (giftblastSound);
		yield return new WaitForSeconds(1.5f);
		// The match compares the object name with the enum name, such as "Coin"; with no match,
		// nothing is revealed.
		Transform powerObj=PowerObjs.Find (delegate(Transform o) {
			return o.name==powerName.ToString();
		});
		if (powerObj != null) {
			powerObj.gameObject.SetActive (true);
			// The power object slides up to anchored y 200 over 0.5 s, and 0.2 s later its canvas,
			// if it has one, is sorted at 6.
			powerObj.GetComponent<RectTransform> ().DOAnchorPosY (200,0.5f);
			yield return new WaitForSeconds (.2f);
			if (powerObj.GetComponent<Canvas> () != null) {
				powerObj.GetComponent<Canvas> ().sortingOrder = 6;
			}
		}

	}

	void OnDisable()
	{
		EpisodeScreenManager.instance.OnFreeCoinsPopupClose();

	}
}
