/*
 * Drives the buttons and slide-out settings panel of the episode screen. Most press handlers
 * follow one pattern: they return unless GameController reports touch available, block touch for a
 * short delay, play the button touch effect, and then defer the real work through Invoke or a
 * coroutine. That work either spawns a popup prefab from Resources and pushes it as a window, or
 * restarts EpisodeScreenManager's StateManager coroutine after changing shared episode state.
 * DisableButtonForTheme and EnableButtons form a pair around the DisabledButtons dictionary: the
 * first records each button's state and hides it, the second restores those states and clears the
 * record. isSlidePanelOpen holds the panel state, which OnSliderTap toggles and OnEnable resets to
 * closed.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class EpisodeScreen_Buttons : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it points to the most recently awoken instance.
	/// </summary>
	public static EpisodeScreen_Buttons instance;
	[System.NonSerialized]
	public bool isTrophyBtnPressed;
	public RectTransform SliderObject;
	public UnityEngine.UI.Image disableBGForSetting;
	public UnityEngine.UI.Image icon_settings;
	public UnityEngine.UI.Image settings_BlackBG;
	public UnityEngine.UI.Image Help_BlackBG;
	[System.NonSerialized]
	public bool  isSlidePanelOpen;
	public GameObject spotAdButton;
	
	/// <summary>
	/// Set to true when the theme button succeeds in entering the special episode.
	/// </summary>
	private bool ClickedChristmasButton;
	/// <summary>
	/// Buttons that DisableButtonForTheme hides and records; the code recognises particular buttons
	/// only by their GameObject name.
	/// </summary>
	public List<GameObject> ButtonsToDisplay = new List<GameObject>();
	/// <summary>
	/// Maps each hidden button to the active state EnableButtons will give it; a key being present
	/// means the button was already handled since the last restore.
	/// </summary>
	Dictionary<GameObject,bool> DisabledButtons = new Dictionary<GameObject,bool>();
	
	/// <summary>
	/// Hides every listed button not yet recorded, storing its current activeSelf so EnableButtons
	/// can restore it. When Theme equals the default special-mode category, btn-SpecialExit and
	/// btn-Sale are instead shown at once, with restore values of false and true. For example, an
	/// active btn-Shop is stored as true and hidden, while btn-SpecialExit becomes visible now and
	/// is turned off again on restore. A second call before EnableButtons leaves recorded buttons
	/// alone, keeping the state stored by the first call.
	/// </summary>
	public void DisableButtonForTheme(string Theme)
	{
		foreach(GameObject Button in ButtonsToDisplay)
		{
			bool CanRun = true;
			if(Theme == GameDataManager.instance.DefaultSpecialModecategory)
			{
				if(Button.name != "btn-Sale" && Button.name != "btn-Shop")
				{
					CanRun = true;
				}
				if(Button.name == "btn-SpecialExit" && !DisabledButtons.ContainsKey(Button))
				{
					CanRun = false;
					Button.gameObject.SetActive(true);
					DisabledButtons.Add(Button,false);
				}
				if(Button.name == "btn-Sale" && !DisabledButtons.ContainsKey(Button))
				{
					CanRun = false;
					Button.gameObject.SetActive(true);
					DisabledButtons.Add(Button,true);
				}
			}
			
			// The ContainsKey guard keeps the first stored state and avoids Dictionary.Add
			// throwing on a duplicate key.
			if(!DisabledButtons.ContainsKey(Button) && CanRun)
			{
				DisabledButtons.Add(Button,Button.activeSelf);
				Button.gameObject.SetActive(false);
				
			}
			
		}
		
		// FindIndex returns -1 when no button has that name, which skips this step.
		int index = ButtonsToDisplay.FindIndex(o => o.name  == "btn-Christmas");
		
		if(index != -1)
		{
			// In a special episode or event level the Christmas button is hidden regardless of
			// theme, and its restore value is forced to true, overwriting anything stored above.
			if(EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode || EpisodeScreenManager.instance.isEventLevel)
			{
				ButtonsToDisplay[index].gameObject.SetActive(false);
				if(DisabledButtons.ContainsKey(ButtonsToDisplay[index]))
				{
					DisabledButtons[ButtonsToDisplay[index]] = true;
				}
				else
				{
					DisabledButtons.Add(ButtonsToDisplay[index],true);
				}
				
			}
		}
		
	}
	
	
	/// <summary>
	/// Restores the states recorded by DisableButtonForTheme, then empties the record so the next
	/// hide pass stores fresh states. The spot-ad button is shown only when the banner has been
	/// downloaded and IsDisplaySpotAd returns true.
	/// </summary>
	public void EnableButtons(){
		
		
		
		if(GameDataManager.instance.IsBannerDownloaded)
		{
			spotAdButton.SetActive(GameDataManager.instance.IsDisplaySpotAd());
		}
		else
		{
			spotAdButton.SetActive(false);
		}
		
		
		if(DisabledButtons!= null && DisabledButtons.Count > 0)
		{
			
			foreach(KeyValuePair<GameObject, bool> Button in DisabledButtons)
			{
				// Unity's equality check treats destroyed objects as null, so buttons destroyed
				// since being recorded are skipped.
				if(Button.Key != null)
				{
					// During an event level or special episode, btn-Christmas and both event
					// containers stay hidden whatever was stored; btn-Sale stays hidden only
					// during an event level.
					if(EpisodeScreenManager.instance.isEventLevel ||EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode)
					{
						if(Button.Key.name == "btn-Christmas" || Button.Key.name == "Level5Event-container" || Button.Key.name == "Level10Event-container" || (Button.Key.name == "btn-Sale" && EpisodeScreenManager.instance.isEventLevel))
						{
							Button.Key.SetActive(false);
						}
						else
						{
							Button.Key.SetActive(Button.Value);
						}
					}
					else
					{
						Button.Key.SetActive(Button.Value );
					}
					
				}
			}
		}
		DisabledButtons.Clear();
		
	}
	
	
	void Awake()
	{
		instance = this;
	}
	
	/// <summary>
	/// Puts the panel into the same closed state that OnSliderTap's close branch ends in, so the
	/// next tap always opens it. The overlays are transparent, the icon rotation is zeroed and the
	/// slider is inactive, one full height below its anchor.
	/// </summary>
	void OnEnable()
	{
		isSlidePanelOpen=false;
		disableBGForSetting.color=new Color(1,1,1,0);
		icon_settings.transform.localEulerAngles=new Vector3(0,0,0);
		settings_BlackBG.color=new Color(1,1,1,0);
		settings_BlackBG.gameObject.SetActive(false);
		SliderObject.gameObject.SetActive(false);
		SliderObject.anchoredPosition=new Vector2(0,-1*SliderObject.rect.height);
	}
	
	
	/// <summary>
	/// OnSliderTap runs at 0.5 s to toggle the panel, and the settings popup opens after
	/// GameController's Invokedelay. Invoke looks methods up by name string, so renaming a target
	/// breaks the call without a compile error.
	/// </summary>
	public void OnSettingPressed(Transform ClickedButton)
	{
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSliderTap",0.5f);
			Invoke("OnSettingsClick",GameController.instance.Invokedelay);
		}
	}
	
	/// <summary>
	/// Toggles the panel with 0.5 s tweens, and the 0.8 s touch block outlasts them. Opening
	/// activates the slider and black background before the tweens so they animate in. Closing
	/// deactivates both only in OnComplete, so they stay visible while sliding out.
	/// </summary>
	void OnSliderTap(){
		
		// Disable touches for a while.
		GameController.instance.DisableTouchForDelay(0.8f);
		
		//Playing sound if sound enabled
		if(GameController.instance.isSoundEnabled){
			this.GetComponent<AudioSource>().Play();
		}
		
		if(!isSlidePanelOpen){ isSlidePanelOpen=true;
			SliderObject.gameObject.SetActive(true);
			SliderObject.DOAnchorPosY(0,0.5f);
			disableBGForSetting.DOFade(1,0.5f);
			// DOBlendableLocalRotateBy rotates relative to the current angle, so the -90 here and
			// the +90 on close cancel and return the icon to its starting angle.
			icon_settings.transform.DOBlendableLocalRotateBy(new Vector3(0,0,-90),0.5f);
			settings_BlackBG.gameObject.SetActive(true);
			settings_BlackBG.DOFade(0.823f,0.5f);
		}
		else{
			isSlidePanelOpen=false;
			
			disableBGForSetting.DOFade(0,0.5f);
			icon_settings.transform.DOBlendableLocalRotateBy(new Vector3(0,0,90),0.5f);
			settings_BlackBG.DOFade(0,0.5f);
			SliderObject.DOAnchorPosY(-1*SliderObject.rect.height,0.5f).OnComplete(()=>
			                                                                       {
				SliderObject.gameObject.SetActive(false);
				settings_BlackBG.gameObject.SetActive(false);
			}
			                                                                       );
		}
	}
	
	void OnSettingsClick(){
		string tempSettingPrefab ="Settings";
		// This assignment replaces the first one, so the loaded path is
		// Prefabs/Popups/Settings_google.
		tempSettingPrefab ="Settings_google";
		
		GameObject GO_Setting = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/"+tempSettingPrefab+"",false,false);
		
		// The spawned instance is named Settings whichever prefab was loaded.
		GO_Setting.name = "Settings";
		GameController.instance.PushWindow(GO_Setting);
	}
	
	
	public void OnSliderPressed(bool ignoreTouch = false){
		
		// ignoreTouch lets a caller toggle the panel even while touch is blocked.
		if(GameController.instance.isTouchAvailable() || ignoreTouch){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			OnSliderTap();
		}
	}
	
	
	/// <summary>
	/// Here we Handle Home Button Actions.
	/// </summary>
	/// <param name="ClickedButton">Clicked button.</param>
	/// 
	public void OnHomeButtonPressed(Transform ClickedButton)
	{
		// The panel toggle starts at 0.1 s and its 0.5 s tween ends at 0.6 s, before OnHomeClick
		// runs at 0.7 s.
		if(GameController.instance.isTouchAvailable()){
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSliderTap",0.1f);
			Invoke("OnHomeClick",0.7f);
		}
	}
	
	
	void OnHomeClick(){
		GameController.instance.OnCloseButtonPressed(true);
	}
	public void OnLanguageButtonPressed(Transform ClickedButton){
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSliderTap",0.5f);
			Invoke("OnLanguagePressed",0.5f);}
	}
	
	void OnLanguagePressed(){
		
		// GameObject.Find only finds active objects, so a second language popup is not opened
		// while one is active.
		if(GameObject.Find("p_selectlanguage")==null){
			GameController.instance.LogFlurryEvent("Localization","2_Tap_To_Select_Language_From_Setting_Screen","1");
			GameObject GO = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_selectlanguage",false,false);
			GameController.instance.PushWindow(GO);
			GameController.instance.DisableTouchForDelay(0.6f);
		}
	}
	public void OnShopButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);

			bool FromShopButton = true;
			
			// A press on btn-Coins opens the shop with LastOpenedScreen set to coinTabClick; any
			// other button sets shopButtonClick.
			if(ClickedButton.name == "btn-Coins")
			{
				FromShopButton = false;
			}

			StartCoroutine(OnShopButtonPressed(FromShopButton));
		}
	} 
	
	/// <summary>
	/// Waits 0.5 s so the touch effect plays before the shop screen is spawned and pushed.
	/// </summary>
	IEnumerator OnShopButtonPressed(bool FromShopButton = true)
	{
		yield return new WaitForSeconds(0.5f);
		
		GameObject shopScreen = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/ShopScreen",false,false);	
		
		if(FromShopButton)
		{
			shopScreen.GetComponent<s_ShopScreen>().LastOpenedScreen = "shopButtonClick";
		}
		else
		{
			shopScreen.GetComponent<s_ShopScreen>().LastOpenedScreen = "coinTabClick";
		}
		
		GameController.instance.PushWindow(shopScreen);
	}
	
	public void OnHelpButtonPressed(Transform ClickedButton){
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnHelpButtonPressed",0.5f);
		}
	}
	
	/// <summary>
	/// Closes or opens the panel, then adds a HelpAll component to the object named Cameras and
	/// shows the help background. Each call adds another HelpAll component.
	/// </summary>
	void OnHelpButtonPressed(){
		OnSliderTap();
		GameObject myCamera = GameObject.Find("Cameras");
		HelpAll helpAll= myCamera.AddComponent<HelpAll>();
		Help_BlackBG.gameObject.SetActive(true);
	}
	public void OnMegaBonusButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnMegaBonusClick",GameController.instance.Invokedelay);
		}
		
	}
	
	void OnMegaBonusClick()
	{
		GameObject MegaBonusScreen = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_RetentionReward",false,false);
		GameController.instance.PushWindow(MegaBonusScreen);
	}
	
	public void OnMoreAppsButtonPressed(Transform ClickedButton){
		//Touch protection added
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnMoreAppsButtonPressed",GameController.instance.Invokedelay);
		}
	}
	
	void OnMoreAppsButtonPressed(){
		GameController.instance.OpenMoreApplicationsPage();
	}
	
	public void OnNextButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			// StartCoroutine with a name runs StateManager on the manager's own object, so its
			// lifetime follows that manager, not this component.
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
		}
		
	}
	
	public void OnPreviousButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			if(EpisodeScreenManager.instance.isEventLevel)
			{
				// In an event level the tournament-running flag is cleared before StateManager
				// runs, so it reads the new state.
				Singleton<TournamentManager>.Instance.IsTournamentLevelRunning = false;
			}
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
		}
	}
	
	public void OnSpecialEpisodeExitPressed(Transform ClickedButton)
	{
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("onSpecialModeExit",0.5f);
			
		}
	}
	
	
	/// <summary>
	/// The special-episode flag is cleared before StateManager restarts, so the restart reads the
	/// normal-mode state. This method is public and skips the touch check.
	/// </summary>
	public void onSpecialModeExit()
	{
		EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode = false;
		GameController.instance.ChangeBGSound(false);
		EpisodeScreenManager.instance.StartCoroutine("StateManager");
	}
	
	
	public void OnMusicButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			StartCoroutine(OnMusicClick(ClickedButton));
		}
		
	}
	
	public void OnSoundButtonPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			StartCoroutine(OnSoundClick(ClickedButton));
		}
		
	}
	
	/// <summary>
	/// Waits 0.5 s for the touch effect, flips the sound setting, logs the new value and updates
	/// the button's icon to match.
	/// </summary>
	IEnumerator OnSoundClick(Transform btn)
	{
		yield return new WaitForSeconds(0.5f);
		GameController.instance.SwitchSoundStatus();
		if(GameController.instance.isSoundEnabled){
			GameController.instance.LogFlurryEvent("Setting_Screen","1_Sound","On");
		}
		else{
			GameController.instance.LogFlurryEvent("Setting_Screen","1_Sound","Off");
		}
		
		UpdateAudioStatus(btn);
	}
	
	/// <summary>
	/// Works like OnSoundClick, but for the music setting.
	/// </summary>
	IEnumerator OnMusicClick (Transform btn)
	{
		yield return new WaitForSeconds(0.5f);
		GameController.instance.SwitchMusicStatus();
		
		if(GameController.instance.isMusicEnabled){
			GameController.instance.LogFlurryEvent("Setting_Screen","2_Music","On");
		}
		else{
			GameController.instance.LogFlurryEvent("Setting_Screen","2_Music","Off");
		}
		UpdateAudioStatus(btn);
		
	}
	
	/// <summary>
	/// Child index 1 is shown while that audio is off and hidden while on, which requires at least
	/// two children on the button. Names other than btn-sound and btn-music change nothing.
	/// </summary>
	private void UpdateAudioStatus(Transform btn)
	{
		if(btn.name == "btn-sound"){ btn.transform.GetChild(1).gameObject.SetActive(GameController.instance.isSoundEnabled? false: true);}
		if(btn.name == "btn-music") { btn.transform.GetChild(1).gameObject.SetActive(GameController.instance.isMusicEnabled? false: true);}
	}
	
	public void OnThemeButtonPressed(Transform ClickedButton)
	{
		if(GameController.instance.isTouchAvailable()){
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			
			Invoke("OnChristmasClick", 0.5f);
		}
	}
	
	/// <summary>
	/// Requires LastUnlockedLevel strictly above the unlock threshold. With a threshold of 20,
	/// level 21 enters the special episode but level 20 gets the locked popup.
	/// </summary>
	void OnChristmasClick()
	{
		if(GameController.LastUnlockedLevel > Constants.instance.SpecialEventUnlockLevels)
		{
			ClickedChristmasButton = true;
			EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode =true;
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
			
			
			
			// The intro popup shows on each entry while the stored flag is 0. The flag is only set
			// once SpecialModeLastUnlockedLevel exceeds 1, so the popup repeats until the player
			// has gone past the first special level.
			if(PlayerPrefs.GetInt("ChristmasPopupShow",0) == 0)
			{
				if(GameController.SpecialModeLastUnlockedLevel > 1)
				{
					PlayerPrefs.SetInt("ChristmasPopupShow",1);
				}
				
				GameObject popupScreen = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Christmaspopup",false,false);
				GameController.instance.PushWindow(popupScreen);
			}
		}
		else
		{
			GameObject popupScreen = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_ChristmasLockedpopup",false,false);
			GameController.instance.PushWindow(popupScreen);
		}
		
	}
	/// <summary>
	/// Enters the special episode like OnChristmasClick, but with no unlock-level check and no
	/// popup.
	/// </summary>
	public void AfterChristmasPopup()
	{
		EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode =true;
		EpisodeScreenManager.instance.StartCoroutine("StateManager");
	}
	
	
	//Facebook Msg
	public void OnFBMsgButtonPressed(Transform ClickedButton)
	{
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnFBMessageClick",GameController.instance.Invokedelay);
		}
		
	}
	
	/// <summary>
	/// Offline players get a common message. Online players see the message box if logged in to
	/// Facebook, or the login popup otherwise.
	/// </summary>
	void OnFBMessageClick()
	{
		if(GameController.instance.isInternetAvailable()){
			
			if(FacebookHelper.instance.isUserLoggedIn())
			{
				
				GameObject GO_FBMsg=GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_FBMessageBox",false,false);
				GameController.instance.PushWindow(GO_FBMsg);
			}
			else
			{
				GameObject GO_FBMsg=GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_FB_Login",false,false);
				GameController.instance.PushWindow(GO_FBMsg);
			}
		}
		else
		{
			GameController.instance.ShowMessage("txt_note","common_msg_1",false);
		}
	}
	
	//Spot adBanner click
	public void OnSpotAdPressed(Transform ClickedButton)
	{
		// Stopping iTween first halts any animation on the button. The coroutine starts by name
		// with the button as argument, which lets StopCoroutine("OnSpotAdClick") cancel it.
		if(GameController.instance.isTouchAvailable()){
			GameController.instance.DisableTouchForDelay(0.6f);
			iTween.Stop(ClickedButton.gameObject);
			
			StartCoroutine("OnSpotAdClick",ClickedButton);
		}
	}
	
	IEnumerator OnSpotAdClick(Transform Button)
	{
		yield return new WaitForSeconds(0.1f);
		// The scale is reset to one because the stopped tween may have left the button at another
		// scale before the touch effect plays.
		Button.localScale = Vector3.one;
		GameController.instance.AddButtonTouchEffect(Button,true);
		yield return new WaitForSeconds(0.3f);
		GameObject SpotWindow = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_SpotBannerClicked",false,false);
		GameController.instance.PushWindow(SpotWindow);
	}
	
	//Sale click on episode screen
	public void OnSaleButtonPressed(Transform ClickedButton)
	{
		if(GameController.instance.isTouchAvailable()){
			
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSaleClick",0.5f);
		}
	}
	
	void OnSaleClick()
	{
		if(GameController.instance.isInternetAvailable()){
			// The purchase count is stored per special-mode category under the key
			// ChristmasCookieSale_ followed by the category. For example, with a limit of 1 and a
			// count of 1, the popup is skipped and the Sale button is hidden.
			if(PlayerPrefs.GetInt("ChristmasCookieSale"+ "_"+ GameDataManager.instance.DefaultSpecialModecategory,0) < GameController.saleOfferPurchaseLimit)
			{
				GameObject GO_Sale=GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Sale_super",false,false);
				GameController.instance.PushWindow(GO_Sale);
			}
			else
			{
				
				
				EpisodeScreenManager.instance.CommonElements.Find("rightColumn/btn-Sale").gameObject.SetActive(false);
			}
		}
		else
		{
			GameController.instance.ShowMessage("txt_note","common_msg_1",false);
		}
	}
	
	public void OnSuperSalePressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			// Shares OnSaleClick with the sale button, so both follow the same purchase-limit
			// check.
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSaleClick",0.5f);
			
		}
	}
	public void OnSpecialOfferPressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			Invoke("OnSpecialOfferClick",0.5f);
		}
	}
	
	void OnSpecialOfferClick()
	{
		GameController.instance.LogFlurryEvent("SpecialOffer_BannerClick","Place","Episode");
		
		GameObject RewardGo = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_specialoffer",false,false);
		GameController.instance.PushWindow(RewardGo);
	}
	
	//Gift click Episode screens
	public void OnGift10Pressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			
			// to display popup
			GameObject RewardGo = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_ChristmasRewardClick",false,false);
			
			// The three gift handlers spawn the same popup and differ only in which flag they set:
			// isRewardFirst here, isRewardSecond and isRewardThird in the others. They act at
			// once, with no delay.
			RewardGo.GetComponent<ChristmasRewardClicked>().isRewardFirst = true;
			GameController.instance.PushWindow(RewardGo);
			// StateManager restarts after the reward popup is pushed, so the episode screen
			// refreshes behind it.
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
			
		}
	}
	public void OnGift20Pressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			
			// to display popup
			GameObject RewardGo = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_ChristmasRewardClick",false,false);
			
			RewardGo.GetComponent<ChristmasRewardClicked>().isRewardSecond = true;
			GameController.instance.PushWindow(RewardGo);
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
			
		}
	}
	
	public void OnGift30Pressed(Transform ClickedButton)
	{
		//Touch protection added
		if(GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton,true);
			
			// to display popup	
			GameObject RewardGo = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_ChristmasRewardClick",false,false);
			
			RewardGo.GetComponent<ChristmasRewardClicked>().isRewardThird = true;
			GameController.instance.PushWindow(RewardGo);
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
			
		}
	}

	public void OnLevelTournamentPressed(Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable())
		{
			// With time left on the tournament timer and a stored repeat entry, the rematch screen
			// opens at once; otherwise the tournament starts after 0.4 s.
			if (Singleton<LevelTournamentTimer>.Instance.RemainingTime > 0 && PlayerPrefs.HasKey("LevelTournamentDetails_Repeat"))
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				GameController.instance.AddButtonTouchEffect(clickedButton, true);
				EpisodeScreenManager.instance.SpawnRematchUIScreen();
			}
			else
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				GameController.instance.AddButtonTouchEffect(clickedButton, true);
				Invoke("OnLevelTournament", 0.4f);
			}
		}
	}
	
	void OnLevelTournament()
	{
		// Proceeds only if this object's name matches the top screen and no window is open, so a
		// popup pushed during the 0.4 s delay cancels the start. The click is recorded under the
		// stored tournament id, which defaults to "0". Data is reset before StateManager restarts.
		if (GameController.instance.PeekScreen() == transform.name && GameController.instance.PeekWindow() == null)
		{
			DataBaseManager.instance.UpdateLevelTournamenrtButtonClick(PlayerPrefs.GetString("LevelTournamentId", "0"));
			Singleton<LevelTournamentManager>.Instance.StartTournamentLevels();
			EpisodeScreenManager.instance.Resetdata();
			EpisodeScreenManager.instance.StartCoroutine("StateManager");
		}
	}
}
