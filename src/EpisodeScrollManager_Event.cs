/*
 * Paints the level buttons of a single event map from the saved event progress for the theme now
 * running, and scrolls that map to a given level. Start initializes all buttons once, and
 * VirtualEpisodeContent_Event can repeat that through the static Instance. Only levels with Status
 * 1 are repainted; other buttons keep their current look. The current-level marker is reparented
 * onto the current button.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class EpisodeScrollManager_Event : MonoBehaviour {

    #region Public Variables
    // Simple Singleton of EpisodeScrollManager
    public static EpisodeScrollManager_Event Instance;

    public GameObject episodeContent;
    public ScrollRect episodeScroll;
    public GameObject levelContainer;
    RectTransform episodeContentRect;
    /// <summary>
    /// One entry holding every event level button; the event map is not split into ranged slices.
    /// </summary>
    [SerializeField] VirtualEpisodeContent_Event episodeData;
    [SerializeField] GameObject levelButtonContent;
    [SerializeField] Color CompletedLevelButtonStroke;
    [SerializeField] Color UnlockedLevelButtonStroke;
    [SerializeField] Color LockedLevelButtonStroke;
    [SerializeField] Sprite completeLevelSprite;
    [SerializeField] Sprite lastUnlockLevelSprite;
    [SerializeField] Sprite lockedlevelSprite;
    [HideInInspector]
    public float episodeScale = 1f;
    public Transform CurrentLevelParticle;
    #endregion

    #region Private Variables
    bool isScrolling = false;
    #endregion

    #region Monobehaviour Methods
    /// <summary>
    /// Only the first instance to wake is kept as Instance.
    /// </summary>
    void Awake()
    {
        // setup singleton
        if (Instance == null)
        {
            Instance = this;
        }

        episodeContentRect = episodeContent.GetComponent<RectTransform>();
    }
    #endregion

    #region Public Variables
    /// <summary>
    /// Read access to the sprite used for the current level.
    /// </summary>
    public Sprite GetlastUnlockLevelSprite
    {
        get
        {
            return lastUnlockLevelSprite;
        }
    }
    #endregion

    #region Monobehaviour Methods
    void Start()
    {
        episodeScale = episodeContent.transform.localScale.y;
        InitializeEpisodeContent();
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Filters EventlevelDetails to the running theme. For each button, it takes the level number
    /// from the name and finds the content under EpisodeScreenManager's level container, not under
    /// this class's levelContainer. A Status 1 level shows as current when it equals
    /// Event_LastUnlokedLevel and as completed otherwise.
    /// </summary>
    public void InitializeEpisodeContent()
    {
        string theme = GameDataManager.instance.GetCurrentRunningSpecialTheme();

        // initialize episode background by level data
        var data = GameDataManager.EventlevelDetails.FindAll(o => o.Category == theme);

        episodeData.levelButtons.ForEach(o =>
        {
            if (o.transform != null)
            {
                var levelNo = o.name.Replace("Level-", string.Empty).TryParseInt();
                var LevlContent = EpisodeScreenManager.instance._container_episodeLevel.Find("Level-" + levelNo + "/Level-Content");
                var levelData = data.Find(o1 => o1.LevelNo == levelNo);
                var levelNoText = LevlContent.transform.Find("txt-level").GetComponent<Text>();

                levelNoText.text = levelNo.ToString();

                if (levelData != null && levelData.Status == 1) //active levels
                {
                    var CompletedLevelBackground = LevlContent.transform.Find("disable");
                    var unlockLevelBackground = LevlContent.transform.Find("enable");

                    if (unlockLevelBackground != null)
                    {
                        // While an unlock is pending, the last unlocked level sits on its disable
                        // background.
                        if (EpisodeScreenManager.instance.EpisodeData._unlockLevel && levelData.LevelNo == GameController.Event_LastUnlokedLevel)
                        {
                            CompletedLevelBackground.gameObject.SetActive(true);
                            unlockLevelBackground.gameObject.SetActive(false);
                        }
                        else
                        {
                            CompletedLevelBackground.gameObject.SetActive(false);
                            unlockLevelBackground.gameObject.SetActive(true);
                        }

                        int starCount = levelData.LevelStar;

                        if (levelNo == GameController.Event_LastUnlokedLevel)
                        {
                            unlockLevelBackground.GetComponent<Image>().sprite = lastUnlockLevelSprite;
                            levelNoText.GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
                            SetCurrentLevelParticle(o.transform);
                            SetCurrentUnlockLevelImage(levelData.LevelNo);
                        }
                        else
                        {
                            unlockLevelBackground.GetComponent<Image>().sprite = completeLevelSprite;
                            levelNoText.GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
                            // Stars above LevelStar are not switched off here. Example: LevelStar
                            // 2 enables stars 1 and 2 and leaves 3 as it was.
                            for (int i = 1; i <= starCount; i++)
                            {
                                unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(true);
                            }
                        }
                    }
                    levelNoText.text = levelNo.ToString();
                    levelNoText.gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// The marker becomes a child of the level at its origin, so it follows the button. It is shown
    /// whether or not an unlock is pending.
    /// </summary>
    public void SetCurrentLevelParticle(Transform currentLevel)
    {
        if (CurrentLevelParticle != null && currentLevel != null)
        {
            CurrentLevelParticle.SetParent(currentLevel);
            CurrentLevelParticle.localPosition = Vector3.zero;
            CurrentLevelParticle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// levelNo - 1 gets the completed sprite and its stars for the running theme, scaled to zero
    /// while an unlock is pending. levelNo gets the current sprite and the marker.
    /// </summary>
    public void SetCurrentUnlockLevelImage(int levelNo)
    {
        Transform previousLevel = levelContainer.transform.Find("Level-" + (levelNo - 1));
        if (previousLevel != null)
        {
            previousLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = completeLevelSprite;
            previousLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
            var levelData = GameDataManager.EventlevelDetails.Find(o => o.LevelNo == levelNo - 1 && o.Category == GameDataManager.instance.GetCurrentRunningSpecialTheme());
            if (levelData != null)
            {
                for (int i = 1; i <= levelData.LevelStar; i++)
                {
                    var star = previousLevel.transform.Find("Level-Content/enable/star/" + i);
                    if(EpisodeScreenManager.instance.EpisodeData._unlockLevel)
                        star.localScale = Vector3.zero;
                    else
                        star.localScale = Vector3.one;
                    star.gameObject.SetActive(true);
                }
            }
        }

        Transform currentLevel = levelContainer.transform.Find("Level-" + levelNo);
        if (currentLevel != null)
        {
            currentLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = lastUnlockLevelSprite;
            currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
            SetCurrentLevelParticle(currentLevel);
        }
    }

    /// <summary>
    /// Uses the main map's centring formula: epScale 0.5 and level y 3000 give -932. Only a
    /// positive offset is corrected, to 0. No episodes are switched. The animated path always
    /// tweens over one second.
    /// </summary>
    public void MoveEpisodeToLevel(int CurrentLevel, bool doAnimate = false)
    {
        Transform currentLevelTransform = levelContainer.transform.Find("Level-" + CurrentLevel);
        if (currentLevelTransform != null)
        {
            isScrolling = true;
            float epScale = episodeContent.transform.localScale.y;
            int LevelVal_Y = (int)currentLevelTransform.localPosition.y;
            int ScreenSize = (int)(1136 / epScale);
            int Pos_y = (int)(-((LevelVal_Y - (ScreenSize / 2)) * epScale));
            if (Pos_y > 0)
            {
                Pos_y = 0;
            }
            if (!doAnimate)
            {
                episodeContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, Pos_y);
            }
            else
            {
                episodeContent.GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, Pos_y), 1f);
            }
        }
    }
    #endregion
}
