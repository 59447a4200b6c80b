/*
 * Keeps a long vertical level map in a ScrollRect, showing only the episode slices near the
 * current scroll offset and painting each level button from saved progress. While enabled, a
 * repeating check turns the scroll offset into unscaled units and switches VirtualEpisodeContent
 * entries on or off by their precomputed ranges. An entry builds its buttons through
 * InitializeEpisodeContent when it is activated after its flag was cleared. SyncMapProgress clears
 * those flags so progress is redrawn, and MoveEpisodeToLevel1 scrolls to a level and then picks
 * the live episodes. Instance must be set before any entry initializes.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class EpisodeScrollManager : MonoBehaviour {

    #region Public Variables
    // Simple Singleton of EpisodeScrollManager
    public static EpisodeScrollManager Instance;

    public GameObject episodeContent;
    public ScrollRect episodeScroll;
    public GameObject levelContainer;
    RectTransform episodeContentRect;
    public List<VirtualEpisodeContent> episodeData;
    public GameObject levelButtonContent;
    [SerializeField] Color CompletedLevelButtonStroke;
    [SerializeField] Color UnlockedLevelButtonStroke;
    [SerializeField] Color HardLevelButtonStroke;
    [SerializeField] Sprite completeLevelSprite;
    [SerializeField] Sprite lastUnlockLevelSprite;
    [SerializeField] Sprite hardLevelSprite;
    /// <summary>
    /// Vertical scale of the content, read in Start; scroll offsets are divided by it so they
    /// compare with the unscaled ranges in episodeData.
    /// </summary>
    [HideInInspector]
    public float episodeScale = 1f;
    /// <summary>
    /// Marker placed on the current level button by copying that button's local position.
    /// </summary>
    public Transform CurrentLevelParticle;
    bool isEpisodeInitialized = false;
    #endregion

    #region Monobehaviour Methods
    /// <summary>
    /// Runs before OnEnable, so Instance and episodeContentRect exist when OnEnable syncs progress.
    /// SetupVelocityRange must come after the Instance assignment, because initializing an active
    /// entry calls back through Instance.
    /// </summary>
    void Awake()
    {
        // setup singleton
        if (Instance == null)
        {
            Instance = this;
        }

        episodeContentRect = episodeContent.GetComponent<RectTransform>();

        SetupVelocityRange();
    }

    void Start()
    {
        episodeScale = episodeContent.transform.localScale.y;
    }

    /// <summary>
    /// Starts polling the scroll every 0.3 s after 0.1 s unless it is already polling, and rebuilds
    /// every episode's buttons without moving. After 0.2 s it jumps to the last unlocked level,
    /// which also chooses the visible episodes.
    /// </summary>
    void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;

        // start observing episode scroll movement
        if (!IsInvoking("ObserveEpisodeScroll"))
        {
            InvokeRepeating("ObserveEpisodeScroll", 0.1f, 0.3f);
        }
        SyncMapProgress(false);
        StartCoroutine(SetScrollPositionAfterDelay(GameController.LastUnlockedLevel, 0.2f));
    }

    /// <summary>
    /// Moving content is halted first so leftover velocity does not fight the reposition that
    /// follows 0.2 s later.
    /// </summary>
    void OnOrientationChanged(ScreenOrientation obj)
    {
        if (Mathf.Abs(episodeScroll.velocity.y) > 0f)
        {
            episodeScroll.StopMovement();
            episodeScroll.velocity = Vector2.zero;
        }

        StartCoroutine(SetScrollPositionAfterDelay(GameController.LastUnlockedLevel, 0.2f));
    }

    /// <summary>
    /// Clearing isInitialized makes each entry rebuild its buttons from current progress the next
    /// time it activates.
    /// </summary>
    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;

        // stop oberving episode scroll
        episodeData.ForEach(o => { o.isInitialized = false; });
        CancelInvoke("ObserveEpisodeScroll");
    }
    #endregion

    #region Public Methods
    /// <summary>
    /// Destroys the FreeGiftBox child of each listed level whose number is at or below
    /// lastunlockedlevel, skipping levels or boxes that are absent. Example: with 11, the boxes on
    /// 4, 6 and 11 go, and those on 18 and 30 stay.
    /// </summary>
    public void CheckForFreeGiftBox(int lastunlockedlevel)
    {
        List<int> levelsWithGiftBox = new List<int> { 4, 6, 11, 18, 30 };
        if (levelContainer != null)
        {
            foreach (int i in levelsWithGiftBox)
            {
                if (levelContainer.transform.Find("Level-" + i) != null)
                {
                    Transform levelTransform = levelContainer.transform.Find("Level-" + i).Find("FreeGiftBox");
                    if (levelTransform != null)
                    {
                        if (lastunlockedlevel >= i)
                        {
                            Destroy(levelTransform.gameObject);
                        }
                    }
                }
            }
        }
    }
    IEnumerator SetScrollPositionAfterDelay(int CurrentLevel, float delay)
    {
        yield return new WaitForSeconds(delay);
        MoveEpisodeToLevel1(CurrentLevel);
    }

    /// <summary>
    /// Once LastUnlockedLevel passes 4, level 4's gift box is removed. Then every episode is
    /// rebuilt at once, not only the visible ones. isActive is cleared too, so the next
    /// GetEpisodeInScrollRange re-enables the objects of episodes in range.
    /// </summary>
    public void SyncMapProgress(bool refreshEpisode = true)
    {
        if (GameController.LastUnlockedLevel > 4)
        {
            Transform levelTransform = Instance.levelContainer.transform.Find("Level-4");
            if (levelTransform != null)
            {
                if (levelTransform.Find("FreeGiftBox") != null)
                {
                    GameObject levelGameObject = levelTransform.Find("FreeGiftBox").gameObject;
                    Destroy(levelGameObject);
                }
            }
        }
        // initialize each episode content
        episodeData.ForEach(o => { o.isInitialized = false; o.isActive = false;  o.InitVirtialEpisode(); });
        if (refreshEpisode)
        {
            MoveEpisodeToLevel1(GameController.LastUnlockedLevel);
        }
    }

    /// <summary>
    /// Runs only while the scroll moves. Example: anchoredPosition.y -900 with episodeScale 0.5
    /// gives 1800, which is matched against each episode's range.
    /// </summary>
    void ObserveEpisodeScroll()
    {
        if (Mathf.Abs(episodeScroll.velocity.y) > 0f)
        {
            GetEpisodeInScrollRange((int)Mathf.Abs(episodeContentRect.anchoredPosition.y / episodeScale));
        }
    }
    #endregion

    #region Private Methods   
    /// <summary>
    /// Each range runs from 3200 below the y of the episode's first background to 6400 above it.
    /// Example: a background at y 10000 gives 6800 to 16400. Neighbouring ranges can overlap, so
    /// several episodes can be live at once. Entries already flagged active are initialized right
    /// away.
    /// </summary>
    void SetupVelocityRange()
    {
        foreach(var o in episodeData)
        {
            var _levelContainer = levelContainer.transform.Find("Level-" + o.startLevel);
            var _levelContainer2 = levelContainer.transform.Find("Level-" + o.endLevel);
            o.velocityStartRange = o.episodeBg[0].transform.localPosition.y - 3200f;
            o.velocityEndRange = o.velocityStartRange + 3200f + 6400f;
            if (o.isActive)
            {
                o.InitVirtialEpisode();
            }
        }
    }

    /// <summary>
    /// Both calls return early when the entry is already in the requested state, so repeating the
    /// same position does no work.
    /// </summary>
    void GetEpisodeInScrollRange(int scrollPosition)
    {
        var currentEpisodes = episodeData.FindAll(o => o.velocityStartRange <= scrollPosition && o.velocityEndRange >= scrollPosition);
        foreach (var item in episodeData)
        {
            if (currentEpisodes.Contains(item)) // if episode is currently in scroll position then activate episode
            {
                item.ActivateEpisode();
            }
            else // otherwise deactivate episode
            {
                item.DeActivateEpisode();
            }
        }

    }    

    /// <summary>
    /// Repaints the buttons of one episode from LevelDetails within startLevel..endLevel, taking
    /// each level number from the button name. Each button ends up current (last unlocked and
    /// unscored: current sprite, stars hidden, marker placed), completed (LevelStar stars), or
    /// locked (disable background, no text). Levels with no data get the locked look.
    /// </summary>
    public void InitializeEpisodeContent(VirtualEpisodeContent content)
    {
        Transform LvlContent = null;
        GameObject LevlContent = null;

        // initialize episode background by level data
        var data = GameDataManager.LevelDetails.FindAll(o => o.LevelNo >= content.startLevel && o.LevelNo <= content.endLevel);

        content.levelButtons.ForEach(o =>
        {
            if (o.transform != null)
            {
                LvlContent = o.transform.Find("Level-Content");
                LevlContent = null;

                // An existing Level-Content child is reused. Otherwise a copy of
                // levelButtonContent is attached at identity scale and zero position and given
                // that name, so later lookups find it.
                if (LvlContent != null)
                {
                    LevlContent = LvlContent.gameObject;
                }
                else
                {
                    LevlContent = Instantiate(levelButtonContent);
                    LevlContent.transform.SetParent(o.transform);
                    LevlContent.transform.localScale = Vector3.one;
                    LevlContent.transform.localPosition = Vector3.zero;
                    LevlContent.SetActive(true);
                    LevlContent.name = "Level-Content";
                }
                
                var levelNo = o.name.Replace("Level-", string.Empty).TryParseInt();
                var levelNoText = LevlContent.transform.Find("txt-level").GetComponent<Text>();
                levelNoText.text = levelNo.ToString();

                var levelStatus = data.Find(o1 => o1.LevelNo == levelNo);
                if (levelStatus != null) //hard level have no data initially so check if not null
                {
                    if (levelStatus.Status == 1) //active levels
                    {
                        var CompletedLevelBackground = LevlContent.transform.Find("disable");
                        var unlockLevelBackground = LevlContent.transform.Find("enable");

                        if (unlockLevelBackground != null)
                        {
                            // While an unlock is pending, the last unlocked level shows its
                            // disable background instead of enable.
                            if (EpisodeScreenManager.instance.EpisodeData._unlockLevel && levelStatus.LevelNo == GameController.LastUnlockedLevel)
                            {
                                CompletedLevelBackground.gameObject.SetActive(true);
                                unlockLevelBackground.gameObject.SetActive(false);
                            }
                            else
                            {
                                CompletedLevelBackground.gameObject.SetActive(false);
                                unlockLevelBackground.gameObject.SetActive(true);
                            }

                            if (o.transform.Find("FreeGiftBox") != null && levelStatus.LevelNo <= GameController.LastUnlockedLevel) 
                                Destroy(o.transform.Find("FreeGiftBox").gameObject);

                            int starCount = levelStatus.LevelStar;

                            // A last level that already has a score falls to the completed branch.
                            if (levelNo == GameController.LastUnlockedLevel && levelStatus.LevelScore <= 0)
                            {
                                unlockLevelBackground.GetComponent<Image>().sprite = lastUnlockLevelSprite;
                                if (levelNoText.GetComponent<Outline>() != null)
                                {
                                    levelNoText.GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
                                }
                                unlockLevelBackground.transform.Find("star").gameObject.SetActive(true);
                                for (int i = 1; i <= 3; i++)
                                {
                                    unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(false);
                                }
                                SetCurrentLevelParticle(o.transform);
                                SetCurrentUnlockLevelImage(levelStatus.LevelNo);
                            }
                            else
                            {
                                unlockLevelBackground.GetComponent<Image>().sprite = completeLevelSprite;
                                if (levelNoText.GetComponent<Outline>() != null)
                                {
                                    levelNoText.GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
                                }
                                unlockLevelBackground.transform.Find("star").gameObject.SetActive(true);
                                // Example: starCount 2 turns stars 1 and 2 on and 3 off; 0 hides
                                // all three.
                                for (int i = 1; i <= 3; i++)
                                {
                                    if (i <= starCount) unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(true);
                                    else unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(false);
                                }
                            }
                        }
                        levelNoText.gameObject.SetActive(true);
                    }
                    else //lock level
                    {
                            var unlockLevelBackground = LevlContent.transform.Find("enable"); // get activated levels background
                            // The lock look is applied only while enable is still active, so an
                            // already locked button is left alone.
                            if (unlockLevelBackground.gameObject.activeSelf)
                            {
                                var CompletedLevelBackground = LevlContent.transform.Find("disable"); // get disable levels background
                                CompletedLevelBackground.gameObject.SetActive(true);
                                if (unlockLevelBackground != null)
                                {
                                    for (int i = 1; i <= 3; i++)
                                    {
                                        unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(false);
                                    }
                                    unlockLevelBackground.gameObject.SetActive(false);
                                }
                                levelNoText.gameObject.SetActive(false);
                            }
                    }
                }
                else
                {
                    var unlockLevelBackground = LevlContent.transform.Find("enable"); // get activated levels background
                    if (unlockLevelBackground.gameObject.activeSelf)
                    {
                        var CompletedLevelBackground = LevlContent.transform.Find("disable"); // get disable levels background
                        CompletedLevelBackground.gameObject.SetActive(true);
                        if (unlockLevelBackground != null)
                        {
                            for (int i = 1; i <= 3; i++)
                            {
                                unlockLevelBackground.transform.Find("star/" + i).gameObject.SetActive(false);
                            }
                            unlockLevelBackground.gameObject.SetActive(false);
                        }
                        levelNoText.gameObject.SetActive(false);
                    }
                }
            }
        });
    }

    /// <summary>
    /// The marker is visible only when no unlock is pending.
    /// </summary>
    void SetCurrentLevelParticle(Transform currentLevel)
    {
        if (CurrentLevelParticle != null && currentLevel != null)
        {
            CurrentLevelParticle.localPosition = new Vector3(currentLevel.localPosition.x, currentLevel.localPosition.y, currentLevel.localPosition.z);
            CurrentLevelParticle.gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
        }
    }

    /// <summary>
    /// Unlike SetCurrentLevelParticle, this shows the marker even while an unlock is pending.
    /// </summary>
    public void SetcurrentUnlockParticle_sync() {
        Transform currentLevel = levelContainer.transform.Find("Level-" + GameController.LastUnlockedLevel);
        if (CurrentLevelParticle != null && currentLevel != null)
        {
            CurrentLevelParticle.localPosition = new Vector3(currentLevel.localPosition.x, currentLevel.localPosition.y, currentLevel.localPosition.z);
            CurrentLevelParticle.gameObject.SetActive(true);
            return;
        }
    }

    /// <summary>
    /// Styles levelNo - 1 as completed and levelNo as current. The previous level's stars up to
    /// LevelStar are enabled, but scaled to zero while an unlock is pending, so they are active yet
    /// invisible. The current level's disable background shows exactly while an unlock is pending.
    /// </summary>
    public void SetCurrentUnlockLevelImage(int levelNo)
    {
        Transform previousLevel = levelContainer.transform.Find("Level-" + (levelNo - 1));
        if (previousLevel != null)
        {
            previousLevel.transform.Find("Level-Content/enable").gameObject.SetActive(true);
            previousLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = completeLevelSprite;
            if (previousLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>() != null)
            {
                previousLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
            }
            var levelData = GameDataManager.LevelDetails.Find(o => o.LevelNo == levelNo - 1);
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
            currentLevel.transform.Find("Level-Content/disable").gameObject.SetActive(EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            currentLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = lastUnlockLevelSprite;
            if (currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>() != null)
            {
                currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
            }
            SetCurrentLevelParticle(currentLevel);
        }
    }

    public void MoveEpisodeToLevel(int CurrentLevel, bool doAnimate = false)
    {
    }

    /// <summary>
    /// Centres the level in the view. Example: epScale 0.5 and level y 3000 give screenSize 2272
    /// and pos_y -((3000 - 1136) * 0.5) = -932. A positive result becomes 0. Otherwise it is capped
    /// at the scaled content height minus 1136: a height of 5000 gives 1364, so -932 stays.
    /// </summary>
    public void MoveEpisodeToLevel1(int CurrentLevel, bool doAnimate = false, float time = 0.5f)
    {
        Transform currentLevelTransform = levelContainer.transform.Find("Level-" + CurrentLevel);
        if (currentLevelTransform != null)
        {
            float epScale = episodeContent.transform.localScale.y;
            int _levelPos = (int)currentLevelTransform.localPosition.y;
            int screenSize = (int)(1136 / epScale);
            int pos_y = (int)(-((_levelPos - (screenSize / 2)) * epScale)); //moving part
            if (pos_y > 0)
            {
                pos_y = 0;
            }
            else
            {
                int tesSize = (int)(episodeContent.GetComponent<RectTransform>().rect.size.y * epScale - 1136);
                 if (Mathf.Abs(pos_y) > tesSize)
                 {
                     pos_y = (int)(Mathf.Sign(pos_y) * tesSize);
                 }
            }

            if (!doAnimate)
            {
                episodeContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, pos_y);
            }
            else
            {
                // The animation is skipped while the content already has a running tween, so
                // overlapping calls do not stack.
                if (!DG.Tweening.DOTween.IsTweening(episodeContent.GetComponent<RectTransform>()))
                    episodeContent.GetComponent<RectTransform>().DOAnchorPosY(pos_y, time);
            }

            // Episodes are picked from the target offset, in ObserveEpisodeScroll's units: -932 /
            // 0.5 gives 1864. During an animated move, the destination's episodes become live at
            // once.
            int velosety = (int)(pos_y / epScale);
            GetEpisodeInScrollRange(Mathf.Abs(velosety));

        }
    }
    
    #endregion
}
