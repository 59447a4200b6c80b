/*
 * Runs the map screen for regular, themed special and level-tournament episodes, plus a debug
 * level picker drawn with IMGUI in editor builds. OnEnable subscribes to the event, offer and
 * tournament callbacks and starts StateManager. StateManager loads level data, builds or swaps the
 * episode container, animates the frame to the unlocked level, places gift boxes and then picks at
 * most one popup chain. OnDisable removes the same subscriptions and resets calledFromEnable, so
 * each enable gets a fresh popup pass. Most popups check that this screen is on top of
 * GameController's stack with no window open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DG.Tweening;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeScreenManager : MonoBehaviour
{
	/// <summary>
	/// Stays true from enable until DoShowAnyPopupFromOnEnable reaches its end without opening a
	/// popup. OnDisable sets it back to true.
	/// </summary>
	private bool calledFromEnable = true;

	/// <summary>
	/// Holds the level-gift boxes from the last SetLevelGiftboxes pass, so the next pass can
	/// destroy them before placing new ones.
	/// </summary>
	private List<GameObject> levelGiftBoxes = new List<GameObject>();

	/// <summary>
	/// Carries the flags that StateManager acts on: special episode, unlock level or episode, boost
	/// screen call and the current episode number. Awake replaces it with a new instance, and
	/// LoadEpisodeDataIfNull may replace it again.
	/// </summary>
	public EpisodeLevelData EpisodeData;

	/// <summary>
	/// Awake sets this only while it is null, so the first manager to wake keeps it and later ones
	/// do not replace it.
	/// </summary>
	public static EpisodeScreenManager instance;

	[HideInInspector]
	public Transform _container_episodeLevel;

	[HideInInspector]
	public Transform _container_episodeContent;

	[HideInInspector]
	public EpisodeScreenFrameMove _movingObject;

	public EpisodeScreen_Buttons AllButtons;

	/// <summary>
	/// Set by Resetdata and cleared at the start of StateManager. Nothing in this class reads it.
	/// </summary>
	private bool MoveFrameToPosition;

	/// <summary>
	/// The ScrollRect that drives the current episode. On event maps it sits one level deeper,
	/// under "EpisodeContainer".
	/// </summary>
	private ScrollRect currentScrollrect;

	/// <summary>
	/// The transform that scroll tweens move. OnDisable kills any tween on it, and
	/// EventEpisodeScroll waits for one to finish.
	/// </summary>
	private Transform CurrentScrollContent;

	/// <summary>
	/// Keeps the regular episode container hidden while a special or event container is shown, so
	/// SwapEpisodes can show it again instead of loading it anew.
	/// </summary>
	private GameObject RegularEpisode;

	public GameObject heartParticleAdd;

	public Transform BottomButtons;

	public Transform CommonElements;

	private bool isSaleDisplay;

	public static string SpecialMode_extension = "_special";

	public static int CurrentSpecialMode = 1;

	public static bool ShowSpotBanner;

	public static bool CallAfterFbSync;

	[HideInInspector]
	public bool isFromWatchVideo;

	[HideInInspector]
	public bool isFromLevelComplete;

	public Transform btn_5LevelTournament;

	public Transform btn_10LevelTournament;

	public Transform BlastTournamentContainer;

	/// <summary>
	/// Debug window rectangle in the 320x480 reference space that OnGUI scales to the screen.
	/// </summary>
	private Rect windowRect = new Rect(80f, 50f, 160f, 130f);

	/// <summary>
	/// The type-selector window spans the full 320-unit reference width below the level selector.
	/// </summary>
	private Rect windowRectLevelType = new Rect(0f, 190f, 320f, 45f);

	private bool toggleLevelType;

	private bool levelTypeSPL;

	private bool levelTypeReguler = true;

	private bool levelType1;

	private bool isGiftAnimationRunning;

	[HideInInspector]
	public List<int> BoostPowerUnlockLevel = new List<int> { 6, 11, 18, 30 };

	public bool isEventLevel;

	/// <summary>
	/// The number of event levels to step back through in ResetLevelProgressForEvent. Above zero,
	/// StateManager takes the reset path; AfterResetLevelProgress sets it back to 0.
	/// </summary>
	public int ResetEventProgress;

	public AudioClip LifeAnimStartSound;

	public AudioClip LifeAnimEndSound;

	[SerializeField]
	private AudioClip FreeCoinBoxSound;

	/// <summary>
	/// Stops EventEpisodeScroll from starting a second scroll. OnEventSAcrollComplete clears it one
	/// second after the tween starts.
	/// </summary>
	private bool ScrollCalled;

	public GameObject LoadingObj;

	/// <summary>
	/// Draws the debug selector only when the creator flag is set and the game has returned to the
	/// episode screen. The matrix scales a 320x480 layout to the real screen size. A small button
	/// opens the window, and the type selector appears only while both toggles are on.
	/// </summary>
	private void OnGUI()
	{
		if (GameEditor.withCreator && Constants.isReturnedToEpisode)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(1f, 1f, 1f)), new Vector3(Screen.width / 320f, Screen.height / 480f, 1f));
			if (Constants.toggle)
			{
				windowRect = GUI.Window(0, windowRect, DoMyWindow, "Level Selector");
			}
			else if (GUI.Button(new Rect(150f, 50f, 20f, 20f), string.Empty))
			{
				Constants.toggle = !Constants.toggle;
			}
			if (toggleLevelType && Constants.toggle)
			{
				windowRectLevelType = GUI.Window(1, windowRectLevelType, DoMyWindowLevelType, "Type Selector");
			}
		}
	}

	/// <summary>
	/// Level-selector window body. Pre and Next read the number before the first underscore of
	/// Constants.levelName, so "12_x" becomes 12, and write it back without a suffix. Pre stops at
	/// 1, while Next has no upper bound. int.Parse throws if the text field holds something that is
	/// not a number before the underscore.
	/// </summary>
	private void DoMyWindow(int windowID)
	{
		if (!GameEditor.withCreator)
		{
			return;
		}
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(1f, 1f, 1f)), new Vector3(Screen.width / 320f, Screen.height / 480f, 1f));
		if (GUI.Button(new Rect(130f, 5f, 20f, 20f), "X"))
		{
			toggleLevelType = false;
			Constants.toggle = !Constants.toggle;
		}
		if (GUI.Button(new Rect(5f, 30f, 50f, 20f), "Pre"))
		{
			int levelNo = int.Parse(Constants.levelName.Split('_')[0]);
			if (levelNo > 1)
			{
				levelNo--;
			}
			Constants.levelName = levelNo.ToString();
			Constants.LevelNo = Constants.levelName.Split('_')[0];
		}
		if (GUI.Button(new Rect(100f, 30f, 50f, 20f), "Next"))
		{
			int levelNo = int.Parse(Constants.levelName.Split('_')[0]);
			levelNo++;
			Constants.levelName = levelNo.ToString();
			Constants.LevelNo = Constants.levelName.Split('_')[0];
		}
		// The text field is drawn after the buttons, so a Pre or Next press in this pass shows up
		// in the field on the next GUI pass.
		Constants.levelName = GUI.TextField(new Rect(60f, 30f, 35f, 20f), Constants.levelName, 20);
		if (GUI.Button(new Rect(5f, 55f, 70f, 20f), "Edit") && GameEditor.withCreator)
		{
			Application.LoadLevel("GameEditor");
		}
		// Play copies the level number into Constants.LevelNo before starting the editor gameplay
		// loader, which reads the level from Constants rather than from its argument.
		if (GUI.Button(new Rect(80f, 55f, 70f, 20f), "Play"))
		{
			Constants.LevelNo = Constants.levelName.Split('_')[0];
			StartCoroutine(StartGameplayFromEditor(Constants.levelName));
		}
		GUI.Label(new Rect(5f, 80f, 80f, 20f), "Level Type");
		Constants.LevelType = GUI.TextField(new Rect(80f, 80f, 60f, 20f), Constants.LevelType, 20);
		// Change only opens the type selector; the type text field above can also be edited
		// directly.
		if (GUI.Button(new Rect(80f, 105f, 70f, 20f), "Change"))
		{
			toggleLevelType = true;
		}
	}

	/// <summary>
	/// Three mutually exclusive toggles. Each GUI.Toggle result is assigned and then tested. Any
	/// toggle found on sets Constants.LevelType and clears the other two, so the last one on in a
	/// pass wins and at most one stays set.
	/// </summary>
	private void DoMyWindowLevelType(int windowID)
	{
		if (!GameEditor.withCreator)
		{
			return;
		}
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(1f, 1f, 1f)), new Vector3(Screen.width / 320f, Screen.height / 480f, 1f));
		if (levelTypeReguler = GUI.Toggle(new Rect(0f, 20f, 60f, 20f), levelTypeReguler, "Reguler"))
		{
			levelTypeReguler = true;
			Constants.LevelType = "Reguler";
			levelTypeSPL = false;
			levelType1 = false;
		}
		if (levelTypeSPL = GUI.Toggle(new Rect(65f, 20f, 60f, 20f), levelTypeSPL, "_SPL"))
		{
			levelTypeSPL = true;
			Constants.LevelType = "_SPL";
			levelTypeReguler = false;
			levelType1 = false;
		}
		if (levelType1 = GUI.Toggle(new Rect(130f, 20f, 60f, 20f), levelType1, "_1"))
		{
			levelType1 = true;
			Constants.LevelType = "_1";
			levelTypeReguler = false;
			levelTypeSPL = false;
		}
		if (GUI.Button(new Rect(300f, 0f, 20f, 20f), "X"))
		{
			toggleLevelType = false;
		}
	}

	/// <summary>
	/// Sets the static instance and a fresh EpisodeLevelData. It also caches the buttons component
	/// that StateManager uses to enable or theme the buttons.
	/// </summary>
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		EpisodeData = new EpisodeLevelData();
		AllButtons = GetComponent<EpisodeScreen_Buttons>();
	}

	/// <summary>
	/// Shows the loading object for one second. OnDisable turns the same object on, so it is
	/// visible from disable until this coroutine hides it after the next enable.
	/// </summary>
	private IEnumerator ShowLoading()
	{
		LoadingObj.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		LoadingObj.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs on every enable. The isEventLevel checks here still see the value from the previous
	/// StateManager run, or false on first use, because StateManager refreshes it only after it
	/// starts at the end of this method. Each += here is matched by a -= in OnDisable; OnDisable
	/// also removes the spot-ad handler, so a subscription added without its match would fire once
	/// for every enable.
	/// </summary>
	private void OnEnable()
	{
		// Brings the debug toggles in line with the level type chosen before the last scene
		// change.
		if (GameEditor.withCreator)
		{
			if (Constants.LevelType == "Reguler")
			{
				levelTypeReguler = true;
				levelTypeSPL = false;
				levelType1 = false;
			}
			else if (Constants.LevelType == "_SPL")
			{
				levelTypeSPL = true;
				levelTypeReguler = false;
				levelType1 = false;
			}
			else if (Constants.LevelType == "_1")
			{
				levelType1 = true;
				levelTypeReguler = false;
				levelTypeSPL = false;
			}
		}
		StartCoroutine(ShowLoading());
		isGiftAnimationRunning = false;
		if (GameController.LastUnlockedLevel > 2)
		{
			DataBaseManager.OnUpdateAvailable -= DataBaseManager_OnUpdateAvailable;
		}
		InAppoffersManager.InAppOfferStatus += inappOfferStatus;
		InAppoffersManager.instance.CheckOffers(false);
		LevelTournamentManager.OnTournamentStartEvent += LevelTournamentManager_OnTournamentStartEvent;
		LevelGiftEventController.OnLevelGiftEventStarted += LevelGiftEventController_OnLevelGiftEventStarted;
		LevelGiftEventController.OnLevelGiftEventCompleted += HandleOnLevelGiftEventCompleted;
		TournamentController.OnTournamentScreenStatus += TournamentController_OnTournamentScreenStatus;
		TournamentController.OnTournamentDataFetched += TournamentController_OnTournamentDataFetched;
		EnableStuff();
		isFromWatchVideo = false;
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		GameDataManager.OnSpotAdBannerDownloaded += OnSpotAdBannerDownloaded;
		// When both tournament types are active, the 5-level button wins. If the list holds
		// neither, both buttons keep their current state.
		if (TournamentManager.Instance.CurrentActiveTournaments.Count > 0 && LevelTournamentTimer.Instance.RemainingTime > 0.0 && !EpisodeData._isSpecialEpisode && !isEventLevel)
		{
			if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				btn_5LevelTournament.gameObject.SetActive(true);
				btn_10LevelTournament.gameObject.SetActive(false);
			}
			else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
			{
				btn_5LevelTournament.gameObject.SetActive(false);
				btn_10LevelTournament.gameObject.SetActive(true);
			}
		}
		else
		{
			btn_5LevelTournament.gameObject.SetActive(false);
			btn_10LevelTournament.gameObject.SetActive(false);
		}
		if (TournamentTimerController.Instance.TournamentRemainingTime > 0.0 && !isEventLevel)
		{
			BlastTournamentContainer.gameObject.SetActive(true);
		}
		else
		{
			BlastTournamentContainer.gameObject.SetActive(false);
		}
		// Started by name, so StopCoroutine("StateManager") could end it. SpawnRematchUIScreen
		// also restarts it this way.
		StartCoroutine("StateManager");
	}

	private void HandleOnLevelGiftEventCompleted()
	{
		// Event popups open only when this screen is on top with no window, outside events and
		// with no boost screen pending. The ended event is cleared (its queue flag too) so the
		// popup does not show again, and its boxes leave the map.
		if (GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && !isEventLevel && !EpisodeData._callBoostScreen && GameController.instance.PeekWindow() == null)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			LevelGiftEventController.Instance.CallOnGiftTimerComplete();
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventClose", false, false);
			GameController.instance.PushWindow(inst);
			SetLevelGiftboxes(0f);
		}
	}

	/// <summary>
	/// Opens the gift-event start popup only under the same screen and window gate as the
	/// completion handler. It clears doShowStartScreen so the popup does not open again from the
	/// enable path.
	/// </summary>
	private void LevelGiftEventController_OnLevelGiftEventStarted()
	{
		if (GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && !isEventLevel && !EpisodeData._callBoostScreen && GameController.instance.PeekWindow() == null)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			LevelGiftEventController.Instance.doShowStartScreen = false;
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventStart", false, false);
			GameController.instance.PushWindow(inst);
		}
	}

	/// <summary>
	/// Shows the spot-ad button only after the banner has loaded. IsDisplaySpotAd then decides
	/// whether it is visible.
	/// </summary>
	private void OnSpotAdBannerDownloaded()
	{
		if (GameDataManager.instance.IsBannerDownloaded && base.transform.GetComponent<EpisodeScreen_Buttons>().spotAdButton != null)
		{
			base.transform.GetComponent<EpisodeScreen_Buttons>().spotAdButton.SetActive(GameDataManager.instance.IsDisplaySpotAd());
		}
	}

	/// <summary>
	/// Sets the shared left and right columns each time the screen is enabled. Child paths such as
	/// "rightColumn/btn-Sale" must exist under CommonElements, or Find returns null and the call
	/// throws.
	/// </summary>
	public void EnableStuff()
	{
		GameController.instance.ChangeBGSound(false);
		if (heartParticleAdd != null && heartParticleAdd.gameObject.activeSelf)
		{
			heartParticleAdd.gameObject.SetActive(false);
		}
		if (Constants.IsSpecialModeEnabled)
		{
			CommonElements.Find("leftColumn/btn-Christmas").gameObject.SetActive(true);
		}
		else
		{
			CommonElements.Find("leftColumn/btn-Christmas").gameObject.SetActive(false);
		}
		CommonElements.gameObject.SetActive(true);
		BottomButtons.gameObject.SetActive(true);
		// The sale button hides on event maps, when special mode is off, or once the stored
		// purchase count for this category reaches GameController.saleOfferPurchaseLimit.
		if (isEventLevel || !Constants.IsSpecialModeEnabled || PlayerPrefs.GetInt("ChristmasCookieSale_" + GameDataManager.instance.DefaultSpecialModecategory, 0) >= GameController.saleOfferPurchaseLimit)
		{
			CommonElements.Find("rightColumn/btn-Sale").gameObject.SetActive(false);
		}
		else
		{
			CommonElements.Find("rightColumn/btn-Sale").gameObject.SetActive(true);
		}
		// The mega-bonus button is only ever hidden here, never shown again.
		if (PlayerPrefs.GetInt("isDoneRetention3", 0) != 0)
		{
			CommonElements.Find("rightColumn/btn-MegaBonus").gameObject.SetActive(false);
		}
		if (GameController.LastUnlockedLevel < 1)
		{
			CommonElements.Find("leftColumn/EnergyRoot").gameObject.SetActive(false);
		}
		else
		{
			CommonElements.Find("leftColumn/EnergyRoot").gameObject.SetActive(true);
		}
		// Any offer id other than 0 counts as an active offer. The inappOfferStatus callback later
		// keeps the button in step.
		int activeOfferId = InAppoffersManager.instance.IsOfferActive();
		if (activeOfferId != 0)
		{
			CommonElements.Find("rightColumn/btn-specialOffer").gameObject.SetActive(true);
		}
		else
		{
			CommonElements.Find("rightColumn/btn-specialOffer").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Shows the spot-ad button when getSpotAdGame returns a non-empty code, and its comment text
	/// only in the English locale. Special and event maps hide it in the end no matter what the
	/// first check found.
	/// </summary>
	private void CheckForSpotAd()
	{
		if (getSpotAdGame() != string.Empty)
		{
			BottomButtons.Find("btn-spotad").gameObject.SetActive(true);
			if (LocaleManager.instance.currentLocale != LocaleManager.Locales.EN)
			{
				BottomButtons.Find("btn-spotad/comment").gameObject.SetActive(false);
			}
			else
			{
				BottomButtons.Find("btn-spotad/comment").gameObject.SetActive(true);
			}
		}
		else
		{
			BottomButtons.Find("btn-spotad").gameObject.SetActive(false);
		}
		if (EpisodeData._isSpecialEpisode || isEventLevel)
		{
			BottomButtons.Find("btn-spotad").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Without internet this returns an empty string, which hides the spot-ad button. Online, it
	/// picks the code of the first listed package found not installed. If all four are installed,
	/// it falls back to the first code, so the result is never empty while online. The result is
	/// also stored in Constants.instance.spotAdGame.
	/// </summary>
	private string getSpotAdGame()
	{
		if (GameController.instance.isInternetAvailable())
		{
			if (!spotAdmanager.instance.CheckForAppInstalled("com.example.appone"))
			{
				Constants.instance.spotAdGame = "FCB";
			}
			else if (!spotAdmanager.instance.CheckForAppInstalled("com.example.apptwo"))
			{
				Constants.instance.spotAdGame = "CHK";
			}
			else if (!spotAdmanager.instance.CheckForAppInstalled("com.example.appthree"))
			{
				Constants.instance.spotAdGame = "ICP";
			}
			else if (!spotAdmanager.instance.CheckForAppInstalled("com.example.appfour"))
			{
				Constants.instance.spotAdGame = "GMP";
			}
			else
			{
				Constants.instance.spotAdGame = "FCB";
			}
		}
		else
		{
			Constants.instance.spotAdGame = string.Empty;
		}
		return Constants.instance.spotAdGame;
	}

	/// <summary>
	/// True while any of the three milestone rewards for the current special category has the
	/// stored value 1. CallSpecialGiftBox writes 2 once a reward popup is shown, so this stops
	/// blocking popups after that.
	/// </summary>
	private bool IsRewardShowing()
	{
		if (PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_First", 0) == 1 || PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Second", 0) == 1 || PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Third", 0) == 1)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Picks at most one popup after the screen is enabled, in a fixed order: gift winner, gift
	/// start, gift close, tournament reward, start and close, then update, mega bonus, special-mode
	/// news, super sale, regular sale, startup offer and spot ad. Only the branches from the update
	/// popup on return true; the others still reach the end and clear calledFromEnable.
	/// </summary>
	private bool DoShowAnyPopupFromOnEnable()
	{
		if (calledFromEnable && GameController.instance.PeekWindow() == null && GameController.instance.PeekScreen() == base.transform.name)
		{
			if (LevelGiftEventController.Instance.doShowRewardScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.doShowRewardScreen = false;
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventWinner", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (LevelGiftEventController.Instance.doShowStartScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.doShowStartScreen = false;
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventStart", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (LevelGiftEventController.Instance.doShowCloseScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.CallOnGiftTimerComplete();
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventClose", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
			{
				ShowTournamentCompleteScreen();
			}
			else if (TournamentController.Instance.doShowStartScreen)
			{
				ShowTournamentStartScreen();
			}
			else if (TournamentController.Instance.doShowCloseScreen)
			{
				ShowTournamentCloseScreen();
			}
			else
			{
				// The update prompt is skipped while a milestone reward is pending or the device
				// is offline.
				if (!IsRewardShowing() && GameDataManager.instance.doShowUpdateScreen && GameController.instance.isInternetAvailable())
				{
					GameController.instance.DisableTouchForDelay(0.6f);
					GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_UpdateAvailable", false, false);
					GameController.instance.PushWindow(inst);
					return true;
				}
				// A mega-bonus result of 1 only blocks touch for a moment and skips all the sale
				// and offer popups below.
				if (GameController.instance.CheckForMegaBonus() == 1)
				{
					GameController.instance.DisableTouchForDelay(0.6f);
				}
				else
				{
					// The key holds the category and the app version, so this popup shows once per
					// category for each app version.
					if (Constants.IsSpecialModeEnabled && PlayerPrefs.GetInt("AppUpdated_" + GameDataManager.instance.DefaultSpecialModecategory + "_" + Constants.AppVersion, 0) == 0)
					{
						PlayerPrefs.SetInt("AppUpdated_" + GameDataManager.instance.DefaultSpecialModecategory + "_" + Constants.AppVersion, 1);
						GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Christmaspopup", false, false);
						GameController.instance.PushWindow(inst);
						return true;
					}
					// The super-sale popup shows once ever, and only while Daysleft reports days
					// remaining.
					if (PlayerPrefs.GetInt("AppUpdatedForSale", 0) == 0 && GameDataManager.instance.Daysleft() > 0 && !isEventLevel)
					{
						PlayerPrefs.SetInt("AppUpdatedForSale", 1);
						GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Sale_super", false, false);
						GameController.instance.PushWindow(inst);
						return true;
					}
					if (CheckForSale())
					{
						return true;
					}
					// Showing the startup offer clears SessionReset, so the spot-ad screen below
					// cannot also open later in the same session.
					if (!IsRewardShowing() && StartupOfferController.instance.doShowOnEpisodeScreen && StartupOfferController.instance.isStartupOfferAvailable && StartupOfferController.instance.doShowPopup)
					{
						spotAdmanager.instance.SessionReset = false;
						StartupOfferController.instance.ShowStartupOffer(true);
						return true;
					}
					if (!IsRewardShowing() && GameController.instance.isInternetAvailable() && spotAdmanager.instance.SessionReset && GameDataManager.instance.IsBannerDownloaded && !EpisodeData._isSpecialEpisode && !isEventLevel && GameDataManager.instance.IsDisplaySpotAd())
					{
						spotAdmanager.instance.SessionReset = false;
						GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/TryOtherGameScreenLC", false, false);
						GameController.instance.PushWindow(inst);
						return true;
					}
				}
			}
		}
		calledFromEnable = false;
		return false;
	}

	/// <summary>
	/// Waits 0.4 seconds after the touch effect before opening the tournament popup, and only if no
	/// window has opened in the meantime.
	/// </summary>
	public void OnTournamentPressed(Transform clickedButton)
	{
		if (GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(clickedButton, true);
			Invoke("OnTournament", 0.4f);
		}
	}

	private void OnTournament()
	{
		if (GameController.instance.PeekWindow() == null)
		{
			GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/Tournament", false, true);
		}
	}

	/// <summary>
	/// When the sale chain applies, touch is turned off with no time limit and the sale popup opens
	/// two seconds later. Special mode is tested twice in the condition, so the result is the same
	/// as testing it once.
	/// </summary>
	private bool CheckForSale()
	{
		if (!isEventLevel && GameController.isCalledFromLevelCompleted && !IsRewardShowing() && Constants.IsSpecialModeEnabled && GameController.TotalDisplaySaleCount > GameController.displaySaleCount && PlayerPrefs.GetInt("ChristmasCookieSale_" + GameDataManager.instance.DefaultSpecialModecategory, 0) < GameController.saleOfferPurchaseLimit && Constants.IsSpecialModeEnabled)
		{
			GameController.instance.DisableTouch();
			spotAdmanager.instance.SessionReset = false;
			Invoke("displaySale", 2f);
			return true;
		}
		return false;
	}

	/// <summary>
	/// The delayed sale popup. If a window, the daily bonus, or a total sale count of 1 or less
	/// blocks it, nothing opens and displaySaleCount stays the same.
	/// </summary>
	private void displaySale()
	{
		GameController.instance.DisableTouchForDelay(0.6f);
		if (GameController.instance.PeekWindow() == null && !s_Energy.instance.ShowDailyBonus && GameController.TotalDisplaySaleCount > 1)
		{
			// Counting the shows lets CheckForSale stop once displaySaleCount reaches
			// TotalDisplaySaleCount.
			GameController.displaySaleCount++;
			// Random.Range with int bounds excludes the upper bound, so saleVariant is 1 or 2 and each
			// sale variant is equally likely.
			int saleVariant = UnityEngine.Random.Range(1, 3);
			if (saleVariant == 1)
			{
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Sale", false, false);
				GameController.instance.PushWindow(inst);
			}
			else
			{
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_Sale_2", false, false);
				GameController.instance.PushWindow(inst);
			}
			// Sets SessionReset back to true, so the spot-ad screen can show again on a later
			// pass.
			spotAdmanager.instance.SessionReset = true;
		}
	}

	/// <summary>
	/// Maps a global level number to its position inside a 15-level episode. For example, 17 gives
	/// 17 - (ceil(17/15) - 1) * 15 = 17 - 15 = 2, and 30 gives 15. Level 0 gives 15, because
	/// ceil(0) is 0.
	/// </summary>
	public static int getLevelNumber(int LevelNumber)
	{
		return LevelNumber - (Mathf.CeilToInt((LevelNumber) / 15f) - 1) * 15;
	}

	/// <summary>
	/// Special-mode levels are numbered straight through, so the number is returned unchanged.
	/// </summary>
	public static int getLevelNumber_SpecialMode(int LevelNumber)
	{
		return LevelNumber;
	}

	/// <summary>
	/// Callback from InAppoffersManager that keeps the special-offer button in step with the offer
	/// state.
	/// </summary>
	private void inappOfferStatus(bool isActive, int offerId)
	{
		if (!isActive)
		{
			CommonElements.Find("rightColumn/btn-specialOffer").gameObject.SetActive(false);
		}
		else
		{
			CommonElements.Find("rightColumn/btn-specialOffer").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// After a reward is claimed, this hides the mega-bonus button if the retention flag is now set
	/// and asks the energy button to check for infinite energy again.
	/// </summary>
	public void OnClaimButtonPressed()
	{
		if (PlayerPrefs.GetInt("isDoneRetention3", 0) != 0)
		{
			CommonElements.Find("rightColumn/btn-MegaBonus").gameObject.SetActive(false);
		}
		CommonElements.Find("leftColumn/EnergyRoot").GetComponent<s_EnergyButton>().CheckForInfinteEnergy();
	}

	/// <summary>
	/// Opens the update popup only when the top screen name is exactly "EpisodeScreen", the device
	/// is online, touch is available, and the player is on a regular map.
	/// </summary>
	private void DataBaseManager_OnUpdateAvailable()
	{
		if (GameController.instance.PeekWindow() == null && GameController.instance.PeekScreen() == "EpisodeScreen" && GameController.instance.isInternetAvailable() && !isEventLevel && !EpisodeData._isSpecialEpisode && GameController.instance.isTouchAvailable())
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_UpdateAvailable", false, false);
			GameController.instance.PushWindow(inst);
		}
	}

	/// <summary>
	/// Waits 0.2 seconds after a rotation before re-centring, so the layout can settle first. Only
	/// event maps re-scroll.
	/// </summary>
	private void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
	{
		Invoke("CheckOrientation", 0.2f);
	}

	private void CheckOrientation()
	{
		if (isEventLevel)
		{
			StartCoroutine("EventEpisodeScroll");
		}
	}

	/// <summary>
	/// Undoes the work of OnEnable. It sets the camera near clip back to the value used off this
	/// screen, since SetRefrencesForEpsiodeContainer sets 0.03. It removes each subscription and
	/// kills any running scroll tween so it cannot move a hidden container.
	/// </summary>
	private void OnDisable()
	{
		if (Camera.main != null)
		{
			Camera.main.nearClipPlane = -100f;
		}
		ShowSpotBanner = false;
		if (GameController.LastUnlockedLevel > 2)
		{
			DataBaseManager.OnUpdateAvailable -= DataBaseManager_OnUpdateAvailable;
		}
		GameDataManager.OnSpotAdBannerDownloaded -= OnSpotAdBannerDownloaded;
		InAppoffersManager.InAppOfferStatus -= inappOfferStatus;
		LevelTournamentManager.OnTournamentStartEvent -= LevelTournamentManager_OnTournamentStartEvent;
		LevelGiftEventController.OnLevelGiftEventStarted -= LevelGiftEventController_OnLevelGiftEventStarted;
		LevelGiftEventController.OnLevelGiftEventCompleted -= HandleOnLevelGiftEventCompleted;
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
		TournamentController.OnTournamentScreenStatus -= TournamentController_OnTournamentScreenStatus;
		TournamentController.OnTournamentDataFetched -= TournamentController_OnTournamentDataFetched;
		if (CurrentScrollContent != null && DOTween.IsTweening(CurrentScrollContent))
		{
			DOTween.Kill(CurrentScrollContent);
		}
		// Resetting this lets the next enable run the popup pass in DoShowAnyPopupFromOnEnable
		// again.
		calledFromEnable = true;
		if (_container_episodeContent != null)
		{
			_container_episodeContent.gameObject.SetActive(false);
		}
		LoadingObj.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shows the blast-tournament container only while a tournament is running and the map is not
	/// an event map.
	/// </summary>
	private void TournamentController_OnTournamentDataFetched(bool isRunning)
	{
		if (isRunning && !isEventLevel)
		{
			BlastTournamentContainer.gameObject.SetActive(true);
		}
		else
		{
			BlastTournamentContainer.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Opens tournament screens only while no gift drop animation is running, no boost screen is
	/// waiting and this screen has no open window. Start shows the container; Close and Win hide
	/// it.
	/// </summary>
	private void TournamentController_OnTournamentScreenStatus(TournamentController.TournamentScreen screen)
	{
		if (!isEventLevel && !EpisodeData._callBoostScreen && !isGiftAnimationRunning && GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null)
		{
			if (screen == TournamentController.TournamentScreen.Start)
			{
				BlastTournamentContainer.gameObject.SetActive(true);
				ShowTournamentStartScreen();
			}
			else if (screen == TournamentController.TournamentScreen.Close)
			{
				BlastTournamentContainer.gameObject.SetActive(false);
				ShowTournamentCloseScreen();
			}
			else if (screen == TournamentController.TournamentScreen.Win)
			{
				BlastTournamentContainer.gameObject.SetActive(false);
				ShowTournamentCompleteScreen();
			}
		}
	}

	/// <summary>
	/// Clearing isRewardpopupViewed stops the enable and boost paths from showing the winner popup
	/// again, since they need it true.
	/// </summary>
	private void ShowTournamentCompleteScreen()
	{
		if (!EpisodeData._unlockEpisode && !isEventLevel && GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null)
		{
			TournamentController.Instance.isRewardpopupViewed = false;
			GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/Tournament_Winner", false, true);
		}
	}

	/// <summary>
	/// Like the other tournament popups, this is held back while an episode unlock is pending.
	/// </summary>
	public void ShowTournamentStartScreen()
	{
		if (!EpisodeData._unlockEpisode && !isEventLevel && GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null)
		{
			GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/TournamentStartScreen", false, true);
		}
	}

	public void ShowTournamentCloseScreen()
	{
		if (!EpisodeData._unlockEpisode && !isEventLevel && GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null)
		{
			TournamentController.Instance.isRewardpopupViewed = false;
			GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/TournamentClosedScreen", false, true);
		}
	}

	/// <summary>
	/// Keeps the 5- and 10-level tournament buttons in step with the start event. Then it opens the
	/// start popup once, only while no "LevelTournamentPopup" key exists. StateManager sets that
	/// key when an event map is entered.
	/// </summary>
	public void LevelTournamentManager_OnTournamentStartEvent(TournamentTypes arg1, bool status)
	{
		if (TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && !EpisodeData._isSpecialEpisode && !isEventLevel)
		{
			if (status)
			{
				if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
				{
					btn_5LevelTournament.gameObject.SetActive(true);
					btn_10LevelTournament.gameObject.SetActive(false);
				}
				else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
				{
					btn_5LevelTournament.gameObject.SetActive(false);
					btn_10LevelTournament.gameObject.SetActive(true);
				}
			}
			else
			{
				btn_5LevelTournament.gameObject.SetActive(false);
				btn_10LevelTournament.gameObject.SetActive(false);
			}
		}
		else
		{
			btn_5LevelTournament.gameObject.SetActive(false);
			btn_10LevelTournament.gameObject.SetActive(false);
		}
		if (!checkForAnyPopupOnScreen() && !isEventLevel && !EpisodeData._isSpecialEpisode && !PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && LevelTournamentTimer.Instance.RemainingTime > 0.0)
		{
			GameController.instance.DisableTouchForDelay(1f);
			if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Start", false, true);
			}
			else
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Start", false, true);
			}
		}
	}

	/// <summary>
	/// Returns false only when this screen is on top, no window is open and touch is available. Any
	/// other state counts as a popup being in the way.
	/// </summary>
	private bool checkForAnyPopupOnScreen()
	{
		if (GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null && GameController.instance.isTouchAvailable())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Main set-up sequence, started from OnEnable or a rematch. It reads the event flag, blocks
	/// touch behind a two-second loading screen, loads data, sets buttons, builds the container,
	/// then either runs the unlock flow or the event reset. It ends by placing gift and boost
	/// boxes. Later steps use the container references set by SetEpisodeEnvironment.
	/// </summary>
	private IEnumerator StateManager()
	{
		isEventLevel = TournamentManager.Instance.IsTournamentLevelRunning;
		if (isEventLevel)
		{
			// Entering an event map marks the level-tournament start popup as already seen, so it
			// will not open later on the regular map.
			PlayerPrefs.SetInt("LevelTournamentPopup", 1);
		}
		MoveFrameToPosition = false;
		GameController.instance.DisableTouch();
		GameController.instance.ShowLoadingScreen(2f);
		GameController.instance.UnloadUnusedData();
		yield return StartCoroutine("LoadEpisodeDataIfNull");
		if (EpisodeData._isSpecialEpisode)
		{
			AllButtons.DisableButtonForTheme(GameDataManager.instance.DefaultSpecialModecategory);
		}
		else if (isEventLevel)
		{
			AllButtons.DisableButtonForTheme(GameDataManager.instance.GetCurrentRunningSpecialTheme());
		}
		else
		{
			AllButtons.EnableButtons();
		}
		if (TournamentManager.Instance.CurrentActiveTournaments.Count > 0 && LevelTournamentTimer.Instance.RemainingTime > 0.0 && !isEventLevel && !EpisodeData._isSpecialEpisode)
		{
			if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				btn_5LevelTournament.gameObject.SetActive(true);
				btn_10LevelTournament.gameObject.SetActive(false);
			}
			else if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_10))
			{
				btn_5LevelTournament.gameObject.SetActive(false);
				btn_10LevelTournament.gameObject.SetActive(true);
			}
		}
		else
		{
			btn_5LevelTournament.gameObject.SetActive(false);
			btn_10LevelTournament.gameObject.SetActive(false);
		}
		if (TournamentTimerController.Instance.TournamentRemainingTime > 0.0 && !isEventLevel)
		{
			BlastTournamentContainer.gameObject.SetActive(true);
		}
		else
		{
			BlastTournamentContainer.gameObject.SetActive(false);
		}
		// An event counts as complete when both the last unlocked event level and the number of
		// passed levels with a score in the running theme reach totalLevels. Completion clears the
		// unlock and boost flags, so no unlock animation or boost popup runs.
		bool TournamentCompleted = false;
		if (GameDataManager.instance.GetCurrentRunningSpecialTheme() != string.Empty)
		{
			int passedLevels = GameDataManager.EventlevelDetails.FindAll((LevelData o) => o.Status == 1 && o.LevelScore > 0 && o.Category == GameDataManager.instance.GetCurrentRunningSpecialTheme()).Count;
			int totalLevels = LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels;
			if (GameController.Event_LastUnlokedLevel >= totalLevels && passedLevels >= totalLevels)
			{
				TournamentCompleted = true;
				EpisodeData._unlockLevel = false;
				EpisodeData._unlockEpisode = false;
				EpisodeData._callBoostScreen = false;
			}
		}
		yield return StartCoroutine("SetEpisodeEnvironment", EpisodeData._currentEpisodeNumber);
		// An event map with time left, or a completed event, goes through the normal flow. An
		// event map whose timer has expired falls to the branch below, which shows the closed
		// popup instead.
		if (!isEventLevel || (isEventLevel && LevelTournamentTimer.Instance.RemainingTime > 0.0) || TournamentCompleted)
		{
			if (!isEventLevel || (isEventLevel && ResetEventProgress <= 0))
			{
				if (!isEventLevel)
				{
					// Only regular maps scroll to the last unlocked level here. Event maps scroll
					// from LevelUnlockAnimation through EventEpisodeScroll.
					EpisodeScrollManager.Instance.MoveEpisodeToLevel(GameController.LastUnlockedLevel, EpisodeData._unlockLevel);
				}
				if (!EpisodeData._unlockEpisode)
				{
					if (!isEventLevel && !EpisodeData._isSpecialEpisode)
					{
						Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-4");
						// The two-second pause lets the first-time gift and boost intros start
						// after the map has settled.
						if (PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 1 || PlayerPrefs.GetInt("FreeBoost_Intro", 0) < 1)
						{
							yield return new WaitForSeconds(2f);
						}
						if (levelobj != null && GameController.LastUnlockedLevel < 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && !PlayerPrefs.HasKey("IsNewUser") && levelobj.Find("FreeGiftBox") == null)
						{
							yield return StartCoroutine("checkForGiftBox");
						}
						// Places a boost box on each listed level not yet reached. During the
						// first intro each box scrolls into view and waits, which happens in
						// checkForFreeBoostBox.
						foreach (int boostLevel in BoostPowerUnlockLevel)
						{
							Transform levelGiftobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + boostLevel);
							if (levelGiftobj != null && GameController.LastUnlockedLevel < boostLevel && PlayerPrefs.GetInt("FreeBoost_Intro", 0) < 2 && levelGiftobj.Find("FreeGiftBox") == null)
							{
								yield return StartCoroutine("checkForFreeBoostBox", boostLevel);
							}
						}
						// After the first intro pass, the map scrolls back to the player's level.
						// The flag is set to 1 so the intro scrolling does not repeat.
						if (PlayerPrefs.GetInt("FreeBoost_Intro", 0) == 0)
						{
							EpisodeScrollManager.Instance.MoveEpisodeToLevel1(GameController.LastUnlockedLevel, true, 1f);
							PlayerPrefs.SetInt("FreeBoost_Intro", 1);
						}
					}
					yield return StartCoroutine("LevelUnlockAnimation");
					// Special-episode milestones at levels 10, 20 and 30 open the reward popup
					// while their stored value is still 0 or 1. Level 30 also needs the category's
					// completed flag to be 1.
					if (EpisodeData._isSpecialEpisode && ((GameController.SpecialModeLastUnlockedLevel == 10 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_First", 0) <= 1) || (GameController.SpecialModeLastUnlockedLevel == 20 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Second", 0) <= 1) || (GameController.SpecialModeLastUnlockedLevel == 30 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Completed") == 1 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Third", 0) <= 1)))
					{
						CallSpecialGiftBox();
					}
					else if (!TournamentCompleted)
					{
						// Reaching level 4 before the free coins are fully given opens the gift
						// popup and removes the map box. New users, marked by "IsNewUser", never
						// get it.
						if (GameController.LastUnlockedLevel == 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && !PlayerPrefs.HasKey("IsNewUser") && !isEventLevel)
						{
							Transform giftLevel = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-4");
							GameObject popup = GameController.instance.SpawnPrefabFromResources("FreeGiftRewardPopup", false, true);
							popup.GetComponent<FreeGiftRewardPopup>().LevelToCheck = 4;
							popup.GetComponent<FreeGiftRewardPopup>().StartAnimation();
							if (giftLevel != null && giftLevel.Find("FreeGiftBox") != null)
							{
								UnityEngine.Object.Destroy(giftLevel.Find("FreeGiftBox").gameObject);
							}
						}
						else if (BoostPowerUnlockLevel.Contains(GameController.LastUnlockedLevel) && PlayerPrefs.GetInt("BoostIntroGiven", 0) < GameController.LastUnlockedLevel && !isEventLevel)
						{
							Transform giftLevel = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + GameController.LastUnlockedLevel);
							GameObject popup = GameController.instance.SpawnPrefabFromResources("FreeGiftRewardPopup", false, true);
							popup.GetComponent<FreeGiftRewardPopup>().LevelToCheck = GameController.LastUnlockedLevel;
							popup.GetComponent<FreeGiftRewardPopup>().StartAnimation();
							if (giftLevel != null && giftLevel.Find("FreeGiftBox") != null)
							{
								UnityEngine.Object.Destroy(giftLevel.Find("FreeGiftBox").gameObject);
							}
						}
						else if (EpisodeData._callBoostScreen)
						{
							OnCallBoostEnable();
						}
						else
						{
							OtherPopupCode();
							Resetdata();
						}
					}
					else
					{
						// A completed event skips the normal popups and shows the completion popup
						// after the frame animation.
						StartCoroutine("CallLevelTournamentCompletePopup");
					}
				}
				else
				{
					GameController.instance.EnableTouch();
				}
				if (!isEventLevel)
				{
					// Friends' progress is shown only on the regular map here; after an event
					// reset it is shown by AfterResetLevelProgress.
					GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
				}
			}
			else if (isEventLevel)
			{
				// The event reset needs fresh container references, because
				// ResetLevelProgressForEvent walks the level objects under
				// _container_episodeLevel.
				yield return SetRefrencesForEpsiodeContainer(true);
				yield return StartCoroutine("ResetLevelProgressForEvent");
				StartCoroutine("AfterResetLevelProgress", TournamentCompleted);
			}
		}
		else if (isEventLevel && LevelTournamentTimer.Instance.RemainingTime <= 0.0)
		{
			if (_container_episodeContent != null)
			{
				_container_episodeContent.gameObject.SetActive(true);
			}
			GameController.instance.DisableTouchForDelay(1f);
			GameController.instance.SpawnPrefabFromResources("LevelTournament_Closed", false, true);
		}
		// Gift-event boxes go only on the regular map, with a half-second delay.
		if (!isEventLevel && !EpisodeData._isSpecialEpisode)
		{
			SetLevelGiftboxes(0.5f);
		}
		// This second pass places any level-4 and boost boxes that the unlock branch skipped.
		// Levels that already have a "FreeGiftBox" are left alone, so no duplicates are made.
		if (GameController.LastUnlockedLevel < 4 && PlayerPrefs.GetInt("FreeCoinsGiven", 0) < 2 && !PlayerPrefs.HasKey("IsNewUser"))
		{
			StartCoroutine(checkForGiftBox());
		}
		foreach (int boostLevel in BoostPowerUnlockLevel)
		{
			Transform levelGiftobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + boostLevel);
			if (levelGiftobj != null && GameController.LastUnlockedLevel < boostLevel && PlayerPrefs.GetInt("FreeBoost_Intro", 0) < 2 && levelGiftobj.Find("FreeGiftBox") == null)
			{
				yield return StartCoroutine("checkForFreeBoostBox", boostLevel);
			}
		}
		// Makes sure the intro flag is set even when the unlock branch did not run, so a later
		// StateManager run does not play the intro scroll.
		if (PlayerPrefs.GetInt("FreeBoost_Intro", 0) == 0)
		{
			PlayerPrefs.SetInt("FreeBoost_Intro", 1);
		}
		if (EpisodeData._isSpecialEpisode)
		{
			CheckforThemeGiftBoxes();
		}
	}

	/// <summary>
	/// Removes the milestone level's gift button, marks that reward as shown with the value 2, and
	/// opens the reward popup flagged for the matching milestone. A level that is not a milestone
	/// still opens the popup, with no reward flag set.
	/// </summary>
	public void CallSpecialGiftBox()
	{
		Transform milestoneLevel = EpisodeScrollManager_Theme.Instance.levelContainer.transform.Find("Level-" + GameController.SpecialModeLastUnlockedLevel);
		if (milestoneLevel != null && milestoneLevel.Find("btnGiftReward") != null)
		{
			UnityEngine.Object.Destroy(milestoneLevel.Find("btnGiftReward").gameObject);
		}
		if (GameController.SpecialModeLastUnlockedLevel == 10)
		{
			PlayerPrefs.SetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_First", 2);
		}
		else if (GameController.SpecialModeLastUnlockedLevel == 20)
		{
			PlayerPrefs.SetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Second", 2);
		}
		else if (GameController.SpecialModeLastUnlockedLevel == 30 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Completed") == 1)
		{
			PlayerPrefs.SetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Third", 2);
		}
		GameController.instance.DisableTouchForDelay(3f);
		GameObject rewardPopup = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_ChristmasRewardNew", false, false);
		GameController.instance.PushWindow(rewardPopup);
		if (GameController.SpecialModeLastUnlockedLevel == 10)
		{
			rewardPopup.GetComponent<s_ChristmasRewardPopup>().FirstReward = true;
		}
		else if (GameController.SpecialModeLastUnlockedLevel == 20)
		{
			rewardPopup.GetComponent<s_ChristmasRewardPopup>().SecondReward = true;
		}
		else if (GameController.SpecialModeLastUnlockedLevel == 30 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Completed") == 1)
		{
			rewardPopup.GetComponent<s_ChristmasRewardPopup>().ThirdReward = true;
		}
		GameController.instance.EnableTouch();
	}

	/// <summary>
	/// Removes the gift buttons for milestones already passed, so they do not show again when the
	/// map is rebuilt. The level-30 button sits directly under levelContainer rather than under
	/// "Level-30", and goes only after its reward is marked as shown (2).
	/// </summary>
	public void CheckforThemeGiftBoxes()
	{
		if (GameController.SpecialModeLastUnlockedLevel >= 10)
		{
			Transform milestoneLevel = EpisodeScrollManager_Theme.Instance.levelContainer.transform.Find("Level-" + 10);
			if (milestoneLevel != null && milestoneLevel.Find("btnGiftReward") != null)
			{
				UnityEngine.Object.Destroy(milestoneLevel.Find("btnGiftReward").gameObject);
			}
		}
		if (GameController.SpecialModeLastUnlockedLevel >= 20)
		{
			Transform milestoneLevel = EpisodeScrollManager_Theme.Instance.levelContainer.transform.Find("Level-" + 20);
			if (milestoneLevel != null && milestoneLevel.Find("btnGiftReward") != null)
			{
				UnityEngine.Object.Destroy(milestoneLevel.Find("btnGiftReward").gameObject);
			}
		}
		if (GameController.SpecialModeLastUnlockedLevel >= 30 && PlayerPrefs.GetInt(string.Empty + GameDataManager.instance.DefaultSpecialModecategory + "_Reward_Third", 0) == 2 && EpisodeScrollManager_Theme.Instance.levelContainer.transform.Find("btnGiftReward") != null)
		{
			UnityEngine.Object.Destroy(EpisodeScrollManager_Theme.Instance.levelContainer.transform.Find("btnGiftReward").gameObject);
		}
	}

	/// <summary>
	/// A zero delay places the boxes in the next steps of the coroutine. doAnimateBoxes makes each
	/// box drop in while the map scrolls to it.
	/// </summary>
	public void SetLevelGiftboxes(float delay, bool doAnimateBoxes = false)
	{
		// Destroys the boxes from the last placement so repeated calls do not stack them, and
		// empties the list.
		if (levelGiftBoxes.Count > 0)
		{
			foreach (GameObject levelGiftBox in levelGiftBoxes)
			{
				UnityEngine.Object.Destroy(levelGiftBox);
			}
			levelGiftBoxes.Clear();
		}
		StartCoroutine(SetLevelGiftboxesWithDelay(delay, doAnimateBoxes));
	}

	/// <summary>
	/// Places one box per gift entry on the regular map, unless the gift start popup is still
	/// pending. Touch is blocked and isGiftAnimationRunning is set for the duration, so tournament
	/// screen callbacks wait. CheckForTournamentPopup runs at the end whether boxes were placed or
	/// not.
	/// </summary>
	public IEnumerator SetLevelGiftboxesWithDelay(float delay, bool doAnimateBoxes)
	{
		yield return new WaitForSeconds(delay);
		if (!isEventLevel && LevelGiftEventController.Instance.lstLevelGiftDetails.Count > 0 && !LevelGiftEventController.Instance.doShowStartScreen && !EpisodeData._isSpecialEpisode && _container_episodeLevel != null)
		{
			GameController.instance.DisableTouch();
			isGiftAnimationRunning = true;
			if (doAnimateBoxes)
			{
				// With animation, user scrolling is turned off so it cannot fight the
				// scroll-to-box tweens. It is turned back on after the loop.
				_container_episodeContent.GetComponent<ScrollRect>().enabled = false;
			}
			foreach (LevelGiftEventRewards data in LevelGiftEventController.Instance.lstLevelGiftDetails)
			{
				int LevelCont = 1;
				// Levels past 1485 are shifted back by 15 for each earlier episode. For example,
				// level 1490 in episode 100 gives 1490 - 15 * 99 = 5. The box then goes on child
				// "Level-" + (LevelCont + 1), here "Level-6". Entries without a matching child get
				// no box.
				if (data.Level > 1485)
				{
					LevelCont = data.Level - 15 * (EpisodeData._currentEpisodeNumber - 1);
				}
				else
				{
					LevelCont = data.Level;
				}
				if (_container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)) != null)
				{
					GameObject giftBox = GameController.instance.LoadPrefabFromResource("Prefabs/Popups/LevelGiftBox_" + data.GiftType);
					// The level number is added to the clone name, so each box keeps its level in
					// its name.
					giftBox.name = giftBox.name + "-" + data.Level;
					giftBox.transform.SetParent(_container_episodeLevel.transform.Find("Level-" + (LevelCont + 1)));
					giftBox.transform.localScale = new Vector3(1f, 1f, 1f);
					Vector3 pos = new Vector3(0f, 0f, 0f);
					giftBox.GetComponent<RectTransform>().anchoredPosition3D = pos;
					if (doAnimateBoxes)
					{
						// From() makes the box start 2500 units above its place and fall to it in
						// 0.5 seconds, after a 0.1-second delay. Its button is told once the fall
						// ends.
						giftBox.transform.DOLocalMoveY(pos.y + 2500f, 0.5f).OnComplete(delegate
						{
							giftBox.GetComponent<LevelGiftButton>().OnFallDownComplete();
						}).SetDelay(0.1f)
							.From<Tweener>();
						EpisodeScrollManager.Instance.MoveEpisodeToLevel1(LevelCont + 1, true, 0.5f);
						// One second per box keeps the drops one after another, so three boxes
						// take about three seconds.
						yield return new WaitForSeconds(1f);
					}
					else
					{
						giftBox.GetComponent<LevelGiftButton>().SetIdleAnimation();
					}
					levelGiftBoxes.Add(giftBox);
					giftBox = null;
				}
			}
			if (doAnimateBoxes)
			{
				_container_episodeContent.GetComponent<ScrollRect>().enabled = true;
			}
			if (doAnimateBoxes)
			{
				EpisodeScrollManager.Instance.MoveEpisodeToLevel1(GameController.LastUnlockedLevel, true, 0.5f);
			}
			GameController.instance.EnableTouch();
			isGiftAnimationRunning = false;
			// Moving the frame to the last sibling draws it above the new boxes.
			_movingObject.transform.SetAsLastSibling();
		}
		CheckForTournamentPopup();
	}

	/// <summary>
	/// Blocks touch for 1.5 seconds and, when the screen is clear, opens the first pending item:
	/// gift start, tournament start, then the one-time level-tournament popup.
	/// </summary>
	public void CheckForTournamentPopup()
	{
		GameController.instance.DisableTouchForDelay(1.5f);
		if (GameController.instance.PeekScreen() != null && GameController.instance.PeekScreen() == base.transform.name && GameController.instance.PeekWindow() == null)
		{
			if (LevelGiftEventController.Instance.doShowStartScreen && !isEventLevel)
			{
				LevelGiftEventController.Instance.doShowStartScreen = false;
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventStart", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (TournamentController.Instance.doShowStartScreen && !isEventLevel)
			{
				ShowTournamentStartScreen();
			}
			else if (!isEventLevel && !EpisodeData._isSpecialEpisode && !PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && LevelTournamentTimer.Instance.RemainingTime > 0.0)
			{
				if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
				{
					GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Start", false, true);
				}
				else
				{
					GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Start", false, true);
				}
			}
		}
	}

	/// <summary>
	/// Places the free-coins box on level 4 if it is not there yet, at 40x scale and 55 units below
	/// the level. The first placement raises "FreeCoinsGiven" from 0 to 1 and plays the box sound;
	/// later calls place the box with no sound.
	/// </summary>
	public IEnumerator checkForGiftBox()
	{
		Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-4");
		if (levelobj != null && levelobj.Find("FreeGiftBox") == null)
		{
			GameObject FreeGiftBox = GameController.instance.LoadPrefabFromResource("FreeGiftBox");
			FreeGiftBox.name = "FreeGiftBox";
			// The box is parented and positioned while inactive, then turned on, so it never shows
			// at the prefab's default place.
			FreeGiftBox.gameObject.SetActive(false);
			FreeGiftBox.GetComponent<FreeCoinsGift_Box>().LevelToCheck = 4;
			FreeGiftBox.transform.SetParent(levelobj);
			FreeGiftBox.transform.localScale = Vector3.one * 40f;
			FreeGiftBox.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -55f, 0f);
			FreeGiftBox.transform.SetAsLastSibling();
			FreeGiftBox.SetActive(true);
			if (PlayerPrefs.GetInt("FreeCoinsGiven", 0) == 0)
			{
				PlayerPrefs.SetInt("FreeCoinsGiven", 1);
				if (FreeCoinBoxSound != null)
				{
					base.transform.audio_playOneShot(FreeCoinBoxSound);
				}
			}
			yield return new WaitForSeconds(0f);
		}
	}

	/// <summary>
	/// Places a boost box on the given level if it has none. During the first intro, when
	/// "FreeBoost_Intro" is 0, it scrolls to the level, waits 0.5 seconds and plays the sound
	/// before the box appears, then waits again. After the intro, boxes appear at once.
	/// </summary>
	public IEnumerator checkForFreeBoostBox(int Level)
	{
		Transform levelobj = EpisodeScrollManager.Instance.levelContainer.transform.Find("Level-" + Level);
		if (levelobj != null && levelobj.Find("FreeGiftBox") == null)
		{
			bool IntroDone = ((PlayerPrefs.GetInt("FreeBoost_Intro", 0) == 0) ? false : true);
			if (!IntroDone)
			{
				EpisodeScrollManager.Instance.MoveEpisodeToLevel1(Level, true, 0.5f);
				yield return new WaitForSeconds(0.5f);
				if (FreeCoinBoxSound != null)
				{
					base.transform.audio_playOneShot(FreeCoinBoxSound);
				}
			}
			GameObject FreeGiftBox = GameController.instance.LoadPrefabFromResource("FreeGiftBox");
			FreeGiftBox.name = "FreeGiftBox";
			FreeGiftBox.GetComponent<FreeCoinsGift_Box>().LevelToCheck = Level;
			FreeGiftBox.gameObject.SetActive(false);
			FreeGiftBox.transform.SetParent(levelobj);
			FreeGiftBox.transform.localScale = Vector3.one * 40f;
			FreeGiftBox.transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0f, -55f, 0f);
			FreeGiftBox.transform.SetAsLastSibling();
			FreeGiftBox.SetActive(true);
			if (!IntroDone)
			{
				yield return new WaitForSeconds(0.5f);
			}
		}
	}

	/// <summary>
	/// Called when the free-coins popup closes. It goes on with the same boost-or-popups choice
	/// that StateManager makes.
	/// </summary>
	public void OnFreeCoinsPopupClose()
	{
		if (EpisodeData._callBoostScreen)
		{
			OnCallBoostEnable();
		}
		else
		{
			OtherPopupCode();
			Resetdata();
		}
	}

	/// <summary>
	/// Loads level data only for the map kind that is empty, then sets the episode number. For the
	/// regular map it is worked out from LastUnlockedLevel and capped at 99. If it is still 0, the
	/// fallback is ceil(LastUnlockedLevel / 15); for example, 31 gives 3.
	/// </summary>
	private IEnumerator LoadEpisodeDataIfNull()
	{
		if (isEventLevel)
		{
			if (GameDataManager.EventlevelDetails == null || GameDataManager.EventlevelDetails.Count <= 0)
			{
				yield return GameDataManager.instance.GetEventLevelDetails(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType.ToString());
				EpisodeData._currentEpisodeNumber = 1;
			}
		}
		else if (EpisodeData._isSpecialEpisode)
		{
			if (GameDataManager.SpeciallevelDetails == null || GameDataManager.SpeciallevelDetails.Count <= 0)
			{
				yield return GameDataManager.instance.GetThemeLevelDetails();
				EpisodeData._currentEpisodeNumber = 1;
			}
		}
		else
		{
			if (GameDataManager.LevelDetails.Count == 0)
			{
				yield return new WaitForSeconds(0.1f);
				yield return GameDataManager.instance.GetLevelDetails();
				// The new EpisodeLevelData clears any unlock or boost flags set before the load.
				instance.EpisodeData = new EpisodeLevelData();
				instance.EpisodeData._currentEpisodeNumber = GameDataManager.instance.GetEpisodeNumberFromLevelNumber(GameController.LastUnlockedLevel);
				if (EpisodeData._currentEpisodeNumber > 99)
				{
					EpisodeData._currentEpisodeNumber = 99;
				}
			}
			// Runs the first-launch set-up while "FirstLevelOnLaunch" is 0 or 1, then stores 2, so
			// it runs once.
			if (PlayerPrefs.GetInt("FirstLevelOnLaunch", 0) <= 1)
			{
				PlayerPrefs.SetInt("FirstLevelOnLaunch", 2);
				SetReferencesForEpisodeOnFirstLaunch();
			}
			if (EpisodeData == null || EpisodeData._currentEpisodeNumber == 0)
			{
				EpisodeData = new EpisodeLevelData();
				EpisodeData._currentEpisodeNumber = Mathf.CeilToInt((GameController.LastUnlockedLevel) / 15f);
			}
		}
	}

	/// <summary>
	/// Decides the container to use. With none yet, it loads the regular or event copy. It swaps
	/// when the current one is special but the episode is not, or the reverse, or when a tournament
	/// copy is left over on a non-event map. It also swaps when an event map shows a copy for
	/// another tournament type. Otherwise it only refreshes the references.
	/// </summary>
	private IEnumerator SetEpisodeEnvironment(int EpisodeNumber)
	{
		if (isEventLevel)
		{
			if (_container_episodeContent == null)
			{
				_container_episodeContent = LoadEpisodeObject(EpisodeNumber).transform;
				yield return SetRefrencesForEpsiodeContainer(true);
			}
			else if (!_container_episodeContent.name.EndsWith(LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType.ToString()))
			{
				yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, 1));
			}
		}
		else if (_container_episodeContent == null)
		{
			_container_episodeContent = LoadEpisodeObject(1).transform;
			yield return SetRefrencesForEpsiodeContainer(true);
		}
		else if (_container_episodeContent.name.Contains("-SPL") && !EpisodeData._isSpecialEpisode)
		{
			yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, EpisodeNumber));
		}
		else if (!_container_episodeContent.name.Contains("-SPL") && EpisodeData._isSpecialEpisode)
		{
			yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, EpisodeNumber));
		}
		else if (_container_episodeContent.name.EndsWith(TournamentTypes.Level_5.ToString()) || _container_episodeContent.name.EndsWith(TournamentTypes.Level_10.ToString()))
		{
			yield return StartCoroutine(SwapEpisodes(_container_episodeContent.gameObject, EpisodeNumber));
		}
		else
		{
			yield return SetRefrencesForEpsiodeContainer(false);
		}
	}

	/// <summary>
	/// Wires the current container to the main camera, puts it behind sibling UI, and finds its
	/// ScrollRect, content, level container and frame. It clamps the vertical scroll into 0 to 1
	/// and zeroes the horizontal one. It returns true, so a coroutine that yields the result only
	/// waits one frame.
	/// </summary>
	public bool SetRefrencesForEpsiodeContainer(bool Changedimensions = false)
	{
		_container_episodeContent.GetComponent<Canvas>().worldCamera = Camera.main;
		Camera.main.nearClipPlane = 0.03f;
		// As the first sibling, the map renders behind the screen's buttons and popups.
		_container_episodeContent.SetAsFirstSibling();
		if (isEventLevel)
		{
			currentScrollrect = _container_episodeContent.Find("EpisodeContainer").GetComponent<ScrollRect>();
			CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer/EpisodeContent");
		}
		else
		{
			currentScrollrect = _container_episodeContent.GetComponent<ScrollRect>();
			CurrentScrollContent = _container_episodeContent.Find("EpisodeContainer");
		}
		// Content and container are turned on before the scroll position is read. OnDisable turns
		// the container off.
		CurrentScrollContent.gameObject.SetActive(true);
		_container_episodeContent.gameObject.SetActive(true);
		if ((currentScrollrect != null && currentScrollrect.normalizedPosition.y > 0.99f) || currentScrollrect.normalizedPosition.y < 0.01f || currentScrollrect.normalizedPosition.x != 0f)
		{
			float scrollY = currentScrollrect.normalizedPosition.y;
			// For example, a y of 1.2 becomes 1, a y of -0.1 becomes 0, and a y of 0.5 stays 0.5.
			// x is always set to 0.
			currentScrollrect.normalizedPosition = new Vector2(0f, (scrollY <= 1f) ? ((scrollY >= 0f) ? scrollY : 0f) : 1f);
		}
		_container_episodeLevel = _container_episodeContent.Find("EpisodeContainer").Find("LevelContainer");
		_movingObject = _container_episodeLevel.Find("MovingObject").GetComponent<EpisodeScreenFrameMove>();
		CurrentScrollContent.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, CurrentScrollContent.transform.GetComponent<RectTransform>().anchoredPosition.y);
		currentScrollrect.GetComponent<ScrollRect>().enabled = true;
		return true;
	}

	/// <summary>
	/// On first launch, the unlock animation runs only when the stored current level is below
	/// LastUnlockedLevel and LastUnlockedLevel is in 2..1485. The other flags are cleared so no
	/// boost screen or episode swap follows.
	/// </summary>
	private void SetReferencesForEpisodeOnFirstLaunch()
	{
		EpisodeData._currentEpisodeNumber = 1;
		if (GameController.LastUnlockedLevel > 1 && GameController.LastUnlockedLevel <= 1485)
		{
			if (ExtenstionMethods.TryParseInt(GameDataManager.instance.CurrentLevelNumber, 1) < GameController.LastUnlockedLevel)
			{
				EpisodeData._unlockLevel = true;
			}
			else
			{
				EpisodeData._unlockLevel = false;
			}
			EpisodeData._callBoostScreen = false;
			EpisodeData._swapEpisode = false;
			EpisodeData._unlockEpisode = false;
		}
	}

	/// <summary>
	/// Follows a pending boost request. It runs the same popup order as CallOtherPopups, and the
	/// level-tournament start clears _callBoostScreen. If nothing is pending, it clears all flags
	/// and opens the boost screen for Constants.levelName, when that number is 1485 or less.
	/// </summary>
	private void OnCallBoostEnable()
	{
		if (LevelGiftEventController.Instance.doShowRewardScreen)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			LevelGiftEventController.Instance.doShowRewardScreen = false;
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventWinner", false, false);
			GameController.instance.PushWindow(inst);
		}
		else if (LevelGiftEventController.Instance.doShowStartScreen)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			LevelGiftEventController.Instance.doShowStartScreen = false;
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventStart", false, false);
			GameController.instance.PushWindow(inst);
		}
		else if (LevelGiftEventController.Instance.doShowCloseScreen)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			LevelGiftEventController.Instance.CallOnGiftTimerComplete();
			GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventClose", false, false);
			GameController.instance.PushWindow(inst);
		}
		else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
		{
			ShowTournamentCompleteScreen();
		}
		else if (TournamentController.Instance.doShowStartScreen)
		{
			ShowTournamentStartScreen();
		}
		else if (TournamentController.Instance.doShowCloseScreen)
		{
			ShowTournamentCloseScreen();
		}
		else if (!isEventLevel && !EpisodeData._isSpecialEpisode && !PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && LevelTournamentTimer.Instance.RemainingTime > 0.0)
		{
			GameController.instance.DisableTouchForDelay(1f);
			EpisodeData._callBoostScreen = false;
			if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Start", false, true);
			}
			else
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Start", false, true);
			}
		}
		else
		{
			Resetdata();
			if (ExtenstionMethods.TryParseInt(Constants.levelName, 1) <= 1485)
			{
				StartCoroutine(OpenBoostScreen(ExtenstionMethods.TryParseInt(Constants.levelName, 1)));
			}
		}
	}

	/// <summary>
	/// Reads the level from the button name by dropping its first six characters, so "Level-12"
	/// gives 12. A parse failure leaves 0. On event maps, only the button for the current progress
	/// level responds.
	/// </summary>
	public void OnlevelButtonPressed(Transform ClickedButton)
	{
		int res = 0;
		int.TryParse(ClickedButton.name.Remove(0, 6).ToString(), out res);
		if (GameController.instance.isTouchAvailable() && (!isEventLevel || (isEventLevel && res == LevelTournamentManager.Instance.CurrentLevelProgress)))
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			GameController.instance.AddButtonTouchEffect(ClickedButton, true);
			StartCoroutine(OpenBoostScreen(res));
		}
	}

	public void OnlevelButtonPressedForEditor(string _levelNo)
	{
		int res = 0;
		int.TryParse(_levelNo, out res);
		StartCoroutine(OpenBoostScreen(res));
	}

	/// <summary>
	/// Waits half a second outside the creator build, then starts the level if it is unlocked for
	/// the current map kind. Without infinite energy, play needs Energy of at least
	/// EnergyDecuctionSlot, or the no-life popup opens. Touch is turned back on at the end in every
	/// case.
	/// </summary>
	public IEnumerator OpenBoostScreen(int LevelNumber)
	{
		if (!GameEditor.withCreator)
		{
			yield return new WaitForSeconds(0.5f);
		}
		int LevelUnlocked = GameController.LastUnlockedLevel;
		if (EpisodeData._isSpecialEpisode)
		{
			LevelUnlocked = GameController.SpecialModeLastUnlockedLevel;
		}
		else if (isEventLevel)
		{
			LevelUnlocked = GameController.Event_LastUnlokedLevel;
		}
		if (LevelNumber <= LevelUnlocked || GameEditor.withCreator)
		{
			// Levels below 1 skip the energy check and go to the infinite-energy branch.
			if (!GameController.instance.CheckForInfiniteEnergy() && LevelNumber >= 1)
			{
				if (s_Energy.Energy >= s_Energy.EnergyDecuctionSlot)
				{
					StartCoroutine("StartGameplay", LevelNumber);
				}
				else
				{
					GameController.instance.DisableTouchForDelay(0.6f);
					CallNoEnergyPopup();
				}
			}
			else
			{
				// closeFromBoost blocks one start and is then cleared, so the next press starts
				// normally.
				if (!Constants.closeFromBoost)
				{
					StartCoroutine("StartGameplay", LevelNumber);
				}
				Constants.closeFromBoost = false;
			}
		}
		else
		{
			GameController.instance.DisableTouchForDelay(0.6f);
		}
		GameController.instance.EnableTouch();
	}

	/// <summary>
	/// Offers the ad version of the no-life popup when a life-screen video ad is ready and the
	/// device is online.
	/// </summary>
	private void CallNoEnergyPopup()
	{
		GameObject inst;
		if (AdMobController.Instance.IsAdAvailable(AdMobController.AdPlacement.LifeScreen, AdMobController.AdType.Video) && GameController.instance.isInternetAvailable())
		{
			inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_NoLifeLeft_ad", false, false);
		}
		else
		{
			inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/p_NoLifeLeft", false, false);
		}
		GameController.instance.PushWindow(inst);
		inst = null;
	}

	/// <summary>
	/// Starts editor play by showing the boost loading popup. The level number comes from
	/// Constants, which the Play button has already set, not from the argument.
	/// </summary>
	private IEnumerator StartGameplayFromEditor(string levelNo)
	{
		GameController.instance.DisableTouchForDelay(0.6f);
		GameObject loading = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingTips/Loading_indicator_boost", false, false);
		loading.GetComponent<LoadingIndicator>().LoadingDelay = 0.1f;
		GameController.instance.PushWindow(loading);
		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Writes the level into the Constants fields for the map kind, then opens the matching boost
	/// or loading popup with a 0.1-second delay. Event maps choose the 5- or 10-level boost prefab
	/// by comparing the running theme name with Level_5.
	/// </summary>
	private IEnumerator StartGameplay(int levelNo)
	{
		GameController.instance.DisableTouchForDelay(0.6f);
		if (!isEventLevel)
		{
			if (EpisodeData._isSpecialEpisode)
			{
				Constants.CurrentSpecialLevelNo = levelNo.ToString();
				Constants.LevelNo = levelNo.ToString();
			}
			else
			{
				Constants.levelName = levelNo.ToString();
				Constants.LevelNo = levelNo.ToString();
			}
			GameObject loading = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingTips/Loading_indicator_boost", false, false);
			loading.GetComponent<LoadingIndicator>().LoadingDelay = 0.1f;
			GameController.instance.PushWindow(loading);
		}
		else
		{
			Constants.levelName = levelNo.ToString();
			Constants.CurrentEventLevelNo = levelNo.ToString();
			Constants.LevelNo = levelNo.ToString();
			if (GameDataManager.instance.GetCurrentRunningSpecialTheme() == TournamentTypes.Level_5.ToString())
			{
				GameObject loading = GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Boost", false, false);
				loading.GetComponent<LevelTournament_Boost>().LoadingDelay = 0.1f;
				GameController.instance.PushWindow(loading);
			}
			else
			{
				GameObject loading = GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Boost", false, false);
				loading.GetComponent<LevelTournament_Boost>().LoadingDelay = 0.1f;
				GameController.instance.PushWindow(loading);
			}
		}
		Resources.UnloadUnusedAssets();
		yield return new WaitForSeconds(0f);
	}

	/// <summary>
	/// Creator builds skip all popups. Touch is blocked for one second either way.
	/// </summary>
	private void OtherPopupCode()
	{
		if (!GameEditor.withCreator)
		{
			if (DoShowAnyPopupFromOnEnable())
			{
				return;
			}
			CallOtherPopups();
		}
		GameController.instance.DisableTouchForDelay(1f);
	}

	/// <summary>
	/// The same priority chain as OnCallBoostEnable, but it runs only when no window is open and
	/// never opens the boost screen.
	/// </summary>
	private void CallOtherPopups()
	{
		if (GameController.instance.PeekWindow() == null)
		{
			if (LevelGiftEventController.Instance.doShowRewardScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.doShowRewardScreen = false;
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventWinner", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (LevelGiftEventController.Instance.doShowStartScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.doShowStartScreen = false;
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventStart", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (LevelGiftEventController.Instance.doShowCloseScreen)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				LevelGiftEventController.Instance.CallOnGiftTimerComplete();
				GameObject inst = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LevelGiftEventClose", false, false);
				GameController.instance.PushWindow(inst);
			}
			else if (TournamentController.Instance.doShowRewardScreen && TournamentController.Instance.isRewardpopupViewed)
			{
				ShowTournamentCompleteScreen();
			}
			else if (TournamentController.Instance.doShowStartScreen)
			{
				ShowTournamentStartScreen();
			}
			else if (TournamentController.Instance.doShowCloseScreen)
			{
				ShowTournamentCloseScreen();
			}
			else if (!isEventLevel && !EpisodeData._isSpecialEpisode && !PlayerPrefs.HasKey("LevelTournamentPopup") && TournamentManager.Instance.GetCurrentRunningLevelTournamentName() != string.Empty && LevelTournamentTimer.Instance.RemainingTime > 0.0)
			{
				if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
				{
					GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Start", false, true);
				}
				else
				{
					GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Start", false, true);
				}
			}
		}
	}

	/// <summary>
	/// Moves the frame to the last unlocked level for the current map kind, capped at 1485. Levels
	/// of 0 or below stop right after the references are refreshed. When a level is being unlocked,
	/// its button is shown locked while the frame travels and unlocked after.
	/// </summary>
	private IEnumerator LevelUnlockAnimation()
	{
		if (isEventLevel)
		{
			// Started without waiting for it, so the event scroll runs alongside the frame move.
			StartCoroutine("EventEpisodeScroll");
		}
		int previousLevels = 0;
		int currentUnlockedLevelNumber = GameController.LastUnlockedLevel - previousLevels;
		if (EpisodeData._isSpecialEpisode)
		{
			currentUnlockedLevelNumber = GameController.SpecialModeLastUnlockedLevel;
		}
		else if (isEventLevel)
		{
			currentUnlockedLevelNumber = GameController.Event_LastUnlokedLevel;
		}
		yield return SetRefrencesForEpsiodeContainer(false);
		if (currentUnlockedLevelNumber <= 0)
		{
			yield break;
		}
		if (currentUnlockedLevelNumber > 1485)
		{
			currentUnlockedLevelNumber = 1485;
		}
		Transform currentUnlockedLevel = _container_episodeLevel.Find("Level-" + currentUnlockedLevelNumber + "/Level-Content");
		if (currentUnlockedLevel != null)
		{
			_movingObject.gameObject.SetActive(true);
			if (EpisodeData._unlockLevel)
			{
				currentUnlockedLevel.Find("disable").gameObject.SetActive(true);
				currentUnlockedLevel.Find("enable").gameObject.SetActive(false);
				currentUnlockedLevel.Find("txt-level").gameObject.SetActive(false);
				int FramePositionLevel = currentUnlockedLevelNumber;
				// Level 1 has no earlier level to travel from, so the frame is placed instead of
				// moved along the path.
				if (currentUnlockedLevelNumber == 1)
				{
					yield return _movingObject.StartCoroutine("SetPositionForFrame", FramePositionLevel);
				}
				else
				{
					yield return _movingObject.StartCoroutine("MoveToPath", currentUnlockedLevelNumber);
				}
				// Checked again because the level object may be destroyed during the frame move.
				if (currentUnlockedLevel != null)
				{
					currentUnlockedLevel.Find("txt-level").gameObject.SetActive(true);
					currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
					currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
				}
			}
			else
			{
				int FramePositionLevel = GameController.LastUnlockedLevel;
				if (EpisodeData._isSpecialEpisode)
				{
					FramePositionLevel = GameController.SpecialModeLastUnlockedLevel;
				}
				else if (isEventLevel)
				{
					FramePositionLevel = GameController.Event_LastUnlokedLevel;
				}
				yield return _movingObject.StartCoroutine("SetPositionForFrame", FramePositionLevel);
				if (currentUnlockedLevel != null)
				{
					currentUnlockedLevel.Find("disable").gameObject.SetActive(false);
					currentUnlockedLevel.Find("txt-level").gameObject.SetActive(true);
					currentUnlockedLevel.Find("enable").gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Special and event maps hide the current container, keep it in RegularEpisode and load a new
	/// one. Going back to regular destroys a special or tournament copy, found by its exact name,
	/// and shows the kept regular container if there is one.
	/// </summary>
	private IEnumerator SwapEpisodes(GameObject LastContainer, int NewEpisodeNumber, bool ShowLoading = true)
	{
		if (isEventLevel)
		{
			RegularEpisode = _container_episodeContent.gameObject;
			_container_episodeContent.gameObject.SetActive(false);
			_container_episodeContent = LoadEpisodeObject(NewEpisodeNumber).transform;
			yield return SetRefrencesForEpsiodeContainer(true);
		}
		else if (EpisodeData._isSpecialEpisode)
		{
			RegularEpisode = _container_episodeContent.gameObject;
			_container_episodeContent.gameObject.SetActive(false);
			_container_episodeContent = LoadEpisodeObject(NewEpisodeNumber).transform;
			yield return SetRefrencesForEpsiodeContainer(true);
		}
		else
		{
			bool ChangeEpisode = ((_container_episodeContent.name == "EpisodeScreen-Content-1-Level_10" || _container_episodeContent.name == "EpisodeScreen-Content-1-Level_5" || _container_episodeContent.name == "EpisodeScreen-Content-1-SPL") ? true : false);
			if (ChangeEpisode)
			{
				EpisodeData._currentEpisodeNumber = NewEpisodeNumber;
				UnityEngine.Object.Destroy(_container_episodeContent.gameObject);
				if (RegularEpisode != null)
				{
					_container_episodeContent = RegularEpisode.transform;
					_container_episodeContent.gameObject.SetActive(true);
				}
				yield return SetRefrencesForEpsiodeContainer(true);
			}
		}
	}

	/// <summary>
	/// With more than one second left in the repeat window, it shows the rematch popup for the
	/// active type. Otherwise it restarts the tournament levels and runs StateManager again on the
	/// static instance.
	/// </summary>
	public void SpawnRematchUIScreen()
	{
		if (LevelTournamentTimer_Repeat.Instance.RemainingTime_Repeat > 1.0)
		{
			if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Rematch", false, true);
			}
			else
			{
				GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Rematch", false, true);
			}
		}
		else
		{
			LevelTournamentManager.Instance.StartTournamentLevels();
			instance.StartCoroutine("StateManager");
		}
	}

	/// <summary>
	/// Clears every pending unlock, swap and boost flag, so the next StateManager run treats the
	/// map as already settled.
	/// </summary>
	public void Resetdata()
	{
		EpisodeData._callBoostScreen = false;
		EpisodeData._swapEpisode = false;
		EpisodeData._unlockEpisode = false;
		EpisodeData._unlockLevel = false;
		MoveFrameToPosition = true;
	}

	/// <summary>
	/// Loads "EpisodeScreen-Content-1" with a suffix of "-SPL", none, or "-" plus the tournament
	/// type, for example "EpisodeScreen-Content-1-Level_5". "(Clone)" is removed from the name so
	/// the name checks in SetEpisodeEnvironment and SwapEpisodes match.
	/// </summary>
	private GameObject LoadEpisodeObject(int NewEpisodeNumber)
	{
		string suffix = (EpisodeData._isSpecialEpisode ? "-SPL" : ((!isEventLevel) ? string.Empty : ("-" + LevelTournamentManager.Instance.CurrentTournamentDetails.tournamentType)));
		GameObject episodeContent = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("EpisodeScreen-Content-1" + suffix));
		episodeContent.name = episodeContent.name.Replace("(Clone)", string.Empty);
		return episodeContent;
	}

	/// <summary>
	/// Shows a "+1 life" object flying to the heart icon. When it arrives, energy goes up by one
	/// after a watched video, or to full otherwise. isFromWatchVideo is then cleared.
	/// </summary>
	private IEnumerator addThreeMoves()
	{
		GameController.instance.DisableTouchForDelay(4f);
		yield return new WaitForSeconds(1f);
		GameObject plusOneLife = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("plus-one_life"));
		plusOneLife.transform.SetParent(base.transform);
		plusOneLife.transform.localScale = Vector3.one;
		plusOneLife.transform.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		plusOneLife.gameObject.SetActive(true);
		if (LifeAnimStartSound != null)
		{
			base.transform.audio_playOneShot(LifeAnimStartSound);
		}
		plusOneLife.transform.DOMove(base.transform.Find("EpisodeContainer/common_elements/leftColumn/EnergyRoot/img-heart").position, 0.5f).OnComplete(delegate
		{
			StartCoroutine(RemoveLifeAnimation(plusOneLife));
			if (isFromWatchVideo)
			{
				s_Energy.Energy++;
			}
			else
			{
				s_Energy.Energy = s_Energy.Full_Energy;
			}
			GameController.instance.UpdateEnergy();
			isFromWatchVideo = false;
		}).SetDelay(0.5f);
	}

	/// <summary>
	/// Plays the end sound 0.3 seconds after arrival and destroys the life animation one second
	/// later.
	/// </summary>
	private IEnumerator RemoveLifeAnimation(GameObject anim)
	{
		yield return new WaitForSeconds(0.3f);
		if (LifeAnimEndSound != null)
		{
			base.transform.audio_playOneShot(LifeAnimEndSound);
		}
		yield return new WaitForSeconds(1f);
		UnityEngine.Object.Destroy(anim);
	}

	public void OnFbSyncComplete()
	{
		PlayerPrefs.SetInt("isCloudVisible", 0);
	}

	/// <summary>
	/// Sums the "ratings" attribute of levels whose id falls in the episode's 15-level range. For
	/// example, episode 2 covers ids 16 to 30. An id or rating that is not a number makes int.Parse
	/// throw.
	/// </summary>
	public int GetTotalStarsOfEpisode(int EpisodeNumber)
	{
		int result = 0;
		int StartLevel = (EpisodeNumber - 1) * 15 + 1;
		result = (from d in (from x in GameDataManager.xdoc_levelData.Descendants("level")
				where (int.Parse(x.Attribute("id").Value) >= StartLevel) && (int.Parse(x.Attribute("id").Value) < StartLevel +15)
				select x)
			select int.Parse(d.Attribute("ratings").Value)).Sum();
		return result;
	}

	/// <summary>
	/// After a one-second pause it waits for the frame's completion animation, then opens the
	/// completion popup for the active type. If the popup has a status component, it is flagged as
	/// the complete variant.
	/// </summary>
	private IEnumerator CallLevelTournamentCompletePopup()
	{
		yield return new WaitForSeconds(1f);
		yield return _movingObject.StartCoroutine("OnEventComplete", LevelTournamentManager.Instance.CurrentTournamentDetails.totalLevels);
		GameController.instance.DisableTouchForDelay(0.6f);
		GameObject TournamentCompletedScreen = null;
		if (TournamentManager.Instance.CurrentActiveTournaments.Contains(TournamentTypes.Level_5))
		{
			TournamentCompletedScreen = GameController.instance.SpawnPrefabFromResources("LevelTournament_5_Complete", false, true);
		}
		else
		{
			TournamentCompletedScreen = GameController.instance.SpawnPrefabFromResources("LevelTournament_10_Complete", false, true);
		}
		if (TournamentCompletedScreen.GetComponent<LevelTournament_Status>() != null)
		{
			TournamentCompletedScreen.GetComponent<LevelTournament_Status>().IsCompletePopup = true;
		}
	}

	/// <summary>
	/// Steps the event map back from level ResetEventProgress to level 1. Each level above 1 is
	/// greyed out, its stars are hidden, a particle is shown on it, and the frame moves down one
	/// level, one second per step. For example, 3 gives two steps, then level 1 is marked as
	/// current. It ends by counting one more retry.
	/// </summary>
	private IEnumerator ResetLevelProgressForEvent()
	{
		yield return new WaitForSeconds(1.5f);
		float delay = 1f;
		StartCoroutine("EventEpisodeScroll");
		_movingObject.gameObject.SetActive(true);
		_movingObject.GetComponent<EpisodeFrameCurve>().delay = delay;
		RectTransform deactivePaticle = (RectTransform)_container_episodeLevel.Find("level_disactive");
		EpisodeScrollManager_Tournament.Instance.CurrentLevelParticle.gameObject.SetActive(false);
		for (int i = ResetEventProgress; i >= 1; i--)
		{
			Transform LevelObject = _container_episodeLevel.Find("Level-" + i);
			if (i != 1)
			{
				if (deactivePaticle != null)
				{
					deactivePaticle.gameObject.SetActive(false);
					deactivePaticle.SetParent(LevelObject);
					deactivePaticle.anchoredPosition = Vector2.zero;
					deactivePaticle.gameObject.SetActive(true);
				}
				LevelObject.Find("Level-Content/disable").gameObject.SetActive(true);
				LevelObject.Find("Level-Content/enable").gameObject.SetActive(false);
				LevelObject.Find("Level-Content/enable/star/1").gameObject.SetActive(false);
				LevelObject.Find("Level-Content/enable/star/2").gameObject.SetActive(false);
				LevelObject.Find("Level-Content/enable/star/3").gameObject.SetActive(false);
				// Grey outline for a locked level.
				LevelObject.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = new Color(95f / 255f, 95f / 255f, 95f / 255f);
				Transform NextLevelObject = _container_episodeLevel.Find("Level-" + (i - 1));
				_movingObject.TransitObject(NextLevelObject.gameObject);
				if (GameController.instance.isSoundEnabled && _container_episodeContent.GetComponent<AudioSource>() != null)
				{
					_container_episodeContent.transform.audio_playOneShot(_container_episodeContent.GetComponent<AudioSource>().clip);
				}
				yield return new WaitForSeconds(delay);
				continue;
			}
			LevelObject.Find("Level-Content/enable/star/1").gameObject.SetActive(false);
			LevelObject.Find("Level-Content/enable/star/2").gameObject.SetActive(false);
			LevelObject.Find("Level-Content/enable/star/3").gameObject.SetActive(false);
			LevelObject.Find("Level-Content/enable").GetComponent<Image>().sprite = EpisodeScrollManager_Tournament.Instance.GetlastUnlockLevelSprite;
			// Green outline for the current level.
			LevelObject.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = new Color(57f / 255f, 103f / 255f, 0f / 255f);
			EpisodeScrollManager_Tournament.Instance.SetCurrentLevelParticle(LevelObject);
		}
		Constants.CurrentEventLevelNo = "1";
		if (deactivePaticle != null)
		{
			deactivePaticle.SetParent(_container_episodeLevel);
			deactivePaticle.gameObject.SetActive(false);
		}
		_movingObject.GetComponent<EpisodeFrameCurve>().delay = 1.5f;
		// Retries are counted under one key for the first run. Repeat runs use a key made of the
		// tournament name and repeat count.
		if (TournamentManager.Instance.RepeatModeCount == 0)
		{
			int retries = PlayerPrefs.GetInt("TournamentRetries", 0);
			retries++;
			PlayerPrefs.SetInt("TournamentRetries", retries);
		}
		else
		{
			int retries = PlayerPrefs.GetInt(TournamentManager.Instance.GetCurrentRunningLevelTournamentName() + "_Repeat_" + TournamentManager.Instance.RepeatModeCount + "_Retries", 0);
			retries++;
			PlayerPrefs.SetInt(TournamentManager.Instance.GetCurrentRunningLevelTournamentName() + "_Repeat_" + TournamentManager.Instance.RepeatModeCount + "_Retries", retries);
		}
		DataBaseManager.instance.UpdateUserTournamentRetries();
		yield return null;
	}

	/// <summary>
	/// Clears ResetEventProgress so a later StateManager run will not repeat the reset. It waits
	/// one frame, sets every event level record to 1, and then goes on like the normal flow.
	/// </summary>
	private IEnumerator AfterResetLevelProgress(bool TournamentCompleted)
	{
		ResetEventProgress = 0;
		yield return 0;
		Constants.CurrentEventLevelNo = "1";
		Constants.levelName = "1";
		LevelTournamentManager.Instance.CurrentLevelProgress = 1;
		GameController.SetEventLastUnlokedLevel(1);
		if (!EpisodeData._unlockEpisode)
		{
			if (EpisodeData._callBoostScreen)
			{
				OnCallBoostEnable();
			}
			else
			{
				OtherPopupCode();
				Resetdata();
			}
		}
		else
		{
			GameController.instance.DisableTouchForDelay(0.6f);
		}
		GetComponent<FacebookEpisodeFriendsData>().ShowFriendsData();
	}

	/// <summary>
	/// Only in LandscapeLeft, it scrolls the event map so the last unlocked level sits at world y
	/// 0. It waits for any running tween first. Any other orientation stops tweens and scroll
	/// movement.
	/// </summary>
	private IEnumerator EventEpisodeScroll()
	{
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			yield return new WaitForSeconds(0.5f);
			if (_container_episodeLevel != null && _container_episodeLevel.Find("Level-" + GameController.Event_LastUnlokedLevel) != null && !ScrollCalled)
			{
				ScrollCalled = true;
				if (DOTween.IsTweening(CurrentScrollContent))
				{
					yield return new WaitWhile(() => DOTween.IsTweening(CurrentScrollContent));
				}
				Vector3 objPos = CurrentScrollContent.position;
				Transform levelObj = _container_episodeLevel.Find("Level-" + GameController.Event_LastUnlokedLevel);
				// The direction records which scroll bound the tween could cross, so OnUpdate
				// clamps only on that side.
				float direction = ((objPos.y > objPos.y - levelObj.transform.position.y) ? 1 : (-1));
				objPos.y -= levelObj.transform.position.y;
				CurrentScrollContent.DOMove(objPos, 0.5f).OnUpdate(delegate
				{
					// Stops the tween once the scroll goes past 0 or 1 and clamps the position
					// back into that range.
					if ((direction == -1f && currentScrollrect.normalizedPosition.y < 0f) || (direction == 1f && currentScrollrect.normalizedPosition.y > 1f))
					{
						DOTween.Kill(CurrentScrollContent);
						currentScrollrect.normalizedPosition = new Vector2(currentScrollrect.normalizedPosition.x, (currentScrollrect.normalizedPosition.y < 0f) ? 0f : ((currentScrollrect.normalizedPosition.y >= 1f) ? 1f : currentScrollrect.normalizedPosition.y));
					}
				}).OnComplete(delegate
				{
					currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
				});
				Invoke("OnEventSAcrollComplete", 1f);
			}
		}
		else
		{
			if (DOTween.IsTweening(CurrentScrollContent))
			{
				DOTween.Kill(CurrentScrollContent);
			}
			currentScrollrect.StopMovement();
		}
	}

	/// <summary>
	/// Zeroes the horizontal offset after the scroll and clears ScrollCalled, so the next
	/// orientation change can scroll again.
	/// </summary>
	private void OnEventSAcrollComplete()
	{
		currentScrollrect.content.anchoredPosition = new Vector2(0f, currentScrollrect.content.anchoredPosition.y);
		ScrollCalled = false;
	}
}
