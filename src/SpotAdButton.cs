/*
 * Shows the icon of the promoted game picked by GameDataManager's DisplaySpotAdIndex, and
 * refreshes it whenever GameDataManager raises OnSpotAdsUpdate. On enable it reloads the banner
 * sprites if the loaded image count differs from the expected download count, subscribes to
 * spot-ad and locale events, and shows the game-name label only for English. OnDisable removes
 * both subscriptions. A press opens the try-other-game popup after a short delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SpotAdButton : MonoBehaviour
{
	private int NavigateURLIndex;
	private bool animationCalledFromEnable;
	[SerializeField]
	private Transform GameName;
	[SerializeField]
	private GameObject ButtonShine;
	public  bool isCallMainScreen = true;
	void OnEnable()
	{
		//To Avoid download issue
		if (DataBaseManager.instance != null && GameDataManager.instance != null)
		{
			// Counts images across all entries, e.g. three entries of two images give 6; if 8 are
			// expected, the sprites are reloaded.
			int totalIconImage = GameDataManager.instance.spotAdSpriteList.Sum(f => f.ImageList.Count);
			if (totalIconImage != DataBaseManager.instance.numberOfImagesToDownload)
				GameDataManager.instance.LoadSpotAdSprites("Banners");
		}

		isCallMainScreen = false;
		if(!isCallMainScreen){
            GameDataManager.instance.DisplayIndexinScreen(false);
			GameDataManager.OnSpotAdsUpdate += SpotAdsManager_OnSpotAdsUpdate;
			ChangeSpotAds ();
		}
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;

		GameName.gameObject.SetActive (false);
		if(LocaleManager.instance.currentLocale == LocaleManager.Locales.EN) {
			GameName.gameObject.SetActive (true);
		}
        animationCalledFromEnable = true;
    }

	IEnumerator AnimateButton()
	{
		// Waits 2 s when the enable flag is set, else 4 s, then plays circle_out on the button and
		// 0.3 s later on the label.
		if (animationCalledFromEnable) {
			yield return new WaitForSeconds(2f);
		}
		else{
			yield return new WaitForSeconds(4f);
		}
	
		transform.GetComponent<Animator>().Play("circle_out");
		yield return new WaitForSeconds(0.3f);
		GameName.GetComponent<Animator>().Play("circle_out");

	}

	IEnumerator HightlightSpotAdButton()
	{
		// Each cycle runs 1 + 2 + 2 + 4 = 9 s before restarting itself.
		yield return new WaitForSeconds(1f);
		ButtonShine.SetActive(true);
		GameName.GetComponent<Animator>().Play("circle_popup");

		yield return new WaitForSeconds(2f);
		ButtonShine.SetActive(false);
		yield return new WaitForSeconds(2f);
		GameName.GetComponent<Animator>().Play("Default");
		yield return new WaitForSeconds(4f);
		StartCoroutine("HightlightSpotAdButton");
	}


	public void CallinMainScreen()
	{
		GameDataManager.instance.DisplayIndexinScreen(false);
		ChangeSpotAds();
	}

	void SpotAdsManager_OnSpotAdsUpdate()
	{
		ChangeSpotAds();
	}
	void OnDisable()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
		GameDataManager.OnSpotAdsUpdate -= SpotAdsManager_OnSpotAdsUpdate;
	}
	void OnLocaleChanged(LocaleManager.Locales locale)
	{
		GameName.gameObject.SetActive (false);
		if(locale == LocaleManager.Locales.EN) {
			GameName.gameObject.SetActive (true);
		}
	}

	void ChangeSpotAds()
	{

		// Returns without touching the sprite in creator mode, with no manager, or before banners
		// finish downloading.
		if (GameEditor.withCreator || GameDataManager.instance == null || !GameDataManager.instance.IsBannerDownloaded)
		{
			return;
		}

		NavigateURLIndex = GameDataManager.instance.DisplaySpotAdIndex;
		if (NavigateURLIndex <= -1)
		{
			// Deactivating the object also runs OnDisable, so it stops listening for spot-ad
			// updates.
			gameObject.SetActive(false);
			return;
		}

		var icons = GameDataManager.instance.spotAdSpriteList.FindAll(f => f.ImageType == "Icon");
		// An index past the icon list leaves the button and its current sprite unchanged.
		if (icons == null || icons.Count <= NavigateURLIndex)
		{
			return;
		}

		// Matches the icon by game name rather than by position, so the order of icons need not
		// follow the display list. A game with no icon entry hides the button like an empty one.
		if ((icons.Find(f => f.GameName == GameDataManager.instance.lstSpotAdsDisplay[NavigateURLIndex].ApplicationName)?.ImageList.Count ?? 0) <= 0)
		{
			gameObject.SetActive(false);
			return;
		}
		// Cannot be null here because the check above found a non-empty entry; the first image is
		// used.
		Sprite m_sprIcon = icons.Find(f => f.GameName == GameDataManager.instance.lstSpotAdsDisplay[NavigateURLIndex].ApplicationName).ImageList[0];

		if (m_sprIcon != null)
		{
			// Needs a child named "msg" holding an Image.
			transform.Find("msg").GetComponent<Image>().sprite = m_sprIcon;
		}
	}


	public void OnDownloadPressed(Button btn)
	{
		if (GameController.instance.isTouchAvailable())
		{
			// The 1 s touch lock covers the 0.5 s wait before NavigateToURL runs.
			GameController.instance.DisableTouchForDelay(1f);
			GameController.instance.AddButtonTouchEffect(btn.transform, true);
			Invoke("NavigateToURL", 0.5f);
		}
	}

	private void NavigateToURL()
	{
		var tryGamePopup = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/TryOtherGameScreen", false, false);
		GameController.instance.PushWindow(tryGamePopup);
		GameController.instance.DisableTouchForDelay(0.6f);
	}
}
