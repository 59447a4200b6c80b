/*
 * Drives a vertically scrolling level map for a special mode: it moves the scroll content to the
 * last unlocked level, works out which virtual episode blocks lie around the current scroll
 * offset, and styles each level button from the saved level details. On enable it subscribes to
 * orientation changes, starts a repeating poll of scroll velocity, resets every episode, and after
 * a short delay scrolls to GameController.SpecialModeLastUnlockedLevel. Both MoveEpisodeToLevel1
 * and ObserveEpisodeScroll turn the content offset into unscaled map units and pass it to
 * GetEpisodeInScrollRange, which switches episodes on or off. Level buttons are looked up by the
 * name "Level-N" under levelContainer, and InitializeEpisodeContent builds or reuses a
 * "Level-Content" child inside each one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeScrollManager_Theme : MonoBehaviour {
    //Episode Scroll Area
    public static EpisodeScrollManager_Theme Instance;
    public GameObject episodeContent;
    public ScrollRect episodeScroll;
    public GameObject levelContainer;
    /// <summary>
    /// Cached in Awake so the scroll poll can read the anchored position without another
    /// GetComponent call.
    /// </summary>
    RectTransform episodeContentRect;
    public List<VirtualEpisodeContent_Theme> episodeData;
    public GameObject levelButtonContent;

    //Sprites
    [SerializeField] Color CompletedLevelButtonStroke, UnlockedLevelButtonStroke, HardLevelButtonStroke;
    [SerializeField] Sprite completeLevelSprite, lastUnlockLevelSprite, hardLevelSprite;
    public Transform CurrentLevelParticle;
    /// <summary>
    /// Read from the content's y scale in Start. It divides the anchored position back into the
    /// unscaled units used by the episode ranges.
    /// </summary>
    [HideInInspector] public float episodeScale = 1f;
    /// <summary>
    /// While this is true, the scroll poll stops recalculating which episodes are active.
    /// </summary>
    bool isEpisodeInitialized = false;


    void Awake() {
        if (Instance == null) {
            Instance = this;
        }
        episodeContentRect = episodeContent.GetComponent<RectTransform>();
        // Relies on episodeData and levelContainer being assigned in the inspector before Awake
        // runs.
        SetupVelocityRange();
    }
    void Start() {
        episodeScale = episodeContent.transform.localScale.y;

    }
    void OnEnable() {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
        // Prevents a second repeating poll from being scheduled if one is still running when the
        // object is enabled again.
        if (!IsInvoking("ObserveEpisodeScroll")) {
            InvokeRepeating("ObserveEpisodeScroll", 0.1f, 0.3f);
        }
        // Passing false only resets the episodes; the jump to the current level is left to the
        // delayed coroutine below.
        SyncMapProgress(false);
        StartCoroutine(SetScrollPositionAfterDelay(GameController.SpecialModeLastUnlockedLevel, 0.2f));
    }

    void OnOrientationChanged(ScreenOrientation obj) {
        // Leftover inertia is cleared so it cannot drag the content away from the position set
        // after the delay.
        if (episodeScroll.velocity.y != 0) {
            episodeScroll.StopMovement();
            episodeScroll.velocity = Vector2.zero;
        }
        StartCoroutine(SetScrollPositionAfterDelay(GameController.SpecialModeLastUnlockedLevel, 0.2f));
    }

    void OnDisable() {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
        // Marks every episode as uninitialized so that the next enable rebuilds them.
        episodeData.ForEach(o => o.isInitialized = false);
        // Matches the InvokeRepeating call in OnEnable.
        CancelInvoke("ObserveEpisodeScroll");
    }

    IEnumerator SetScrollPositionAfterDelay(int CurrentLevel, float delay) {
        // WaitForSeconds runs on scaled time, so the wait depends on Time.timeScale.
        yield return new WaitForSeconds(delay);
        MoveEpisodeToLevel1(CurrentLevel);
    }

    /// <summary>
    /// Clears both flags on every episode and calls its InitVirtialEpisode. It jumps to the last
    /// unlocked level only when refreshEpisode is true.
    /// </summary>
    public void SyncMapProgress(bool refreshEpisode = true) {
        episodeData.ForEach(o => {
            o.isInitialized = false;
            o.isActive = false;
            o.InitVirtialEpisode();
        });
        if (refreshEpisode) {
            MoveEpisodeToLevel1(GameController.SpecialModeLastUnlockedLevel);
        }
    }

    void ObserveEpisodeScroll() {
        // Runs every 0.3 s, starting 0.1 s after enable, and does work only while the content is
        // moving vertically. For example, an anchored y of -4000 at scale 0.5 gives an unscaled
        // position of 8000.
        if ((Mathf.Abs(episodeScroll.velocity.y) > 0) && !isEpisodeInitialized) {
            GetEpisodeInScrollRange((int)Mathf.Abs(episodeContentRect.anchoredPosition.y / episodeScale));
        }
    }
    void SetupVelocityRange() {
        foreach (var episode in episodeData) {
            var startLevel = levelContainer.transform.Find("Level-" + episode.startLevel);
            var endLevel = levelContainer.transform.Find("Level-" + episode.endLevel);
            // Each episode's range starts 3200 units below the local y of its first background and
            // is 9600 units long. For example, a background at y 10000 gives the range 6800 to
            // 16400.
            episode.velocityStartRange = (episode.episodeBg[0].transform.localPosition.y - 3200);
            episode.velocityEndRange = episode.velocityStartRange + 3200 + 6400;
            // Only episodes already flagged active are initialized here.
            if (episode.isActive) {
                episode.InitVirtialEpisode();
            }
        }
    }
    void GetEpisodeInScrollRange(int scrollPosition) {
        // Matching is inclusive at both ends. Every episode whose range contains the position is
        // activated and all others are deactivated, so every episode is turned off when none
        // match.
        var currentEpisodes = episodeData.FindAll(o => o.velocityStartRange <= scrollPosition && o.velocityEndRange >= scrollPosition);
        foreach (var episode in episodeData) {
            if (currentEpisodes.Contains(episode)) {
                episode.ActivateEpisode();
            }
            else {
                episode.DeActivateEpisode();
            }
        }
    }
    public void InitializeEpisodeContent(VirtualEpisodeContent_Theme content) {
        Transform leveltransform = null;
        GameObject levelContent = null;
        // Keeps only the level records that fall inside this episode's start and end level,
        // inclusive.
        var data = GameDataManager.SpeciallevelDetails.FindAll(o => o.LevelNo >= content.startLevel && o.LevelNo <= content.endLevel);
        content.levelButtons.ForEach(o => {
            if (o.transform != null) {
                leveltransform = o.transform.Find("Level-Content");
                levelContent = null;
                if (leveltransform != null) {
                    levelContent = leveltransform.gameObject;
                }
                else {
                    // On the first pass the template is cloned, parented to the button, scaled to
                    // 0.9 and centred. It is moved to the first sibling so it draws behind the
                    // button's other children. Its name lets later calls find and reuse it.
                    levelContent = Instantiate(levelButtonContent);
                    levelContent.transform.SetParent(o.transform);
                    levelContent.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                    levelContent.transform.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
                    levelContent.SetActive(true);
                    levelContent.name = "Level-Content";
                    levelContent.transform.SetAsFirstSibling();
                }
                // The level number comes from the button name, so "Level-12" gives 12.
                var levelNo = o.name.Replace("Level-", string.Empty).TryParseInt();
                var levelNoText = levelContent.transform.Find("txt-level").GetComponent<Text>();
                levelNoText.text = levelNo.ToString();
                var levelStatus = data.Find(o1 => o1.LevelNo == levelNo);
                var IsHardLevel = false;
                if (levelStatus != null) {
                    // A status of 1 counts as unlocked. Any other status, and any level with no
                    // record, is shown as locked.
                    if (levelStatus.Status == 1) {
                        var disable = levelContent.transform.Find("disable");
                        var enable = levelContent.transform.Find("enable");
                        if (enable != null) {
                            // While EpisodeData._unlockLevel is set, the last unlocked level keeps
                            // its disabled look.
                            if (EpisodeScreenManager.instance.EpisodeData._unlockLevel && levelStatus.LevelNo == GameController.SpecialModeLastUnlockedLevel) {
                                disable.gameObject.SetActive(true);
                                enable.gameObject.SetActive(false);
                            }
                            else {
                                disable.gameObject.SetActive(false);
                                enable.gameObject.SetActive(true);
                            }
                            var starCount = levelStatus.LevelStar;
                            // The last unlocked level with no score yet gets the unlocked sprite
                            // and no stars, and the particle is placed on it. Every other unlocked
                            // level gets the completed sprite and its earned stars.
                            if (levelNo == GameController.SpecialModeLastUnlockedLevel && levelStatus.LevelScore <= 0) {
                                enable.GetComponent<Image>().sprite = lastUnlockLevelSprite;
                                if (levelNoText.GetComponent<Outline>() != null)
                                    levelNoText.GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
                                enable.transform.Find("star").gameObject.SetActive(true);
                                for (var i = 1; i <= 3; i++) {
                                    enable.transform.Find("star/" + i).gameObject.SetActive(false);
                                }
                                SetCurrentLevelParticle(o.transform);
                                SetCurrentUnlockLevelImage(levelStatus.LevelNo);
                            }
                            else {
                                enable.GetComponent<Image>().sprite = completeLevelSprite;
                                if (levelNoText.GetComponent<Outline>() != null)
                                    levelNoText.GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
                                enable.transform.Find("star").gameObject.SetActive(true);
                                for (var i = 1; i <= 3; i++) {
                                    // For example, a LevelStar of 2 shows stars 1 and 2 and hides
                                    // star 3. All three stars are reset to full scale.
                                    if (i <= starCount) {
                                        enable.transform.Find("star/" + i).gameObject.SetActive(true);
                                        enable.transform.Find("star/" + i).localScale = Vector3.one;
                                    }
                                    else {
                                        enable.transform.Find("star/" + i).gameObject.SetActive(false);
                                        enable.transform.Find("star/" + i).localScale = Vector3.one;
                                    }
                                }
                            }
                        }
                        levelNoText.gameObject.SetActive(true);
                    }
                    else {
                        var enable = levelContent.transform.Find("enable");
                        // A button is changed only when its enabled face is showing, so buttons
                        // that are already locked are left as they are.
                        if (enable.gameObject.activeSelf) {
                            var disable = levelContent.transform.Find("disable");
                            disable.gameObject.SetActive(true);
                            if (enable != null) {
                                for (int i = 1; i <= 3; i++) {
                                    enable.transform.Find("star/" + i).gameObject.SetActive(false);
                                }
                                enable.gameObject.SetActive(false);
                            }
                            levelNoText.gameObject.SetActive(false);
                        }
                    }
                }
                else {
                    // A level with no record in this episode's data gets the same locked
                    // treatment.
                    var enable = levelContent.transform.Find("enable");
                    if (enable.gameObject.activeSelf) {
                        var disable = levelContent.transform.Find("disable");
                        disable.gameObject.SetActive(true);
                        if (enable != null) {
                            for (int i = 1; i <= 3; i++) {
                                enable.transform.Find("star/" + i).gameObject.SetActive(false);
                            }
                            enable.gameObject.SetActive(false);
                        }
                        levelNoText.gameObject.SetActive(false);
                    }
                }
            }
        });
    }
    private void SetCurrentLevelParticle(Transform currentLevel) {
        if (CurrentLevelParticle != null && currentLevel != null) {
            CurrentLevelParticle.localPosition = new Vector3(currentLevel.localPosition.x, currentLevel.localPosition.y, currentLevel.localPosition.z);
            // The particle is hidden while _unlockLevel is set.
            CurrentLevelParticle.gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
        }
    }

    /// <summary>
    /// Unlike SetCurrentLevelParticle, this shows the particle whatever the value of _unlockLevel.
    /// </summary>
    public void SetcurrentUnlockParticle_sync() {

        var currentLevel = levelContainer.transform.Find("Level-" + GameController.SpecialModeLastUnlockedLevel);
        if (CurrentLevelParticle != null && currentLevel != null) {
              CurrentLevelParticle.localPosition = new Vector3(currentLevel.localPosition.x, currentLevel.localPosition.y, currentLevel.localPosition.z);
              CurrentLevelParticle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Restyles the level before levelNo as completed and levelNo itself as the last unlocked
    /// level. When _unlockLevel is set, the previous level's earned stars are activated at zero
    /// scale, so they are present but invisible.
    /// </summary>
    public void SetCurrentUnlockLevelImage(int levelNo) {
        var previousLevel = levelContainer.transform.Find("Level-" + (levelNo - 1));
        if (previousLevel != null) {
            previousLevel.transform.Find("Level-Content/enable").gameObject.SetActive(true);
            previousLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = completeLevelSprite;
            if (previousLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>() != null)
                previousLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>().effectColor = CompletedLevelButtonStroke;
            var levelData = GameDataManager.SpeciallevelDetails.Find(o => o.LevelNo == (levelNo - 1));
            if (levelData != null) {
                for (int i = 1; i <= levelData.LevelStar; i++) {
                    var star = previousLevel.transform.Find("Level-Content/enable/star/" + i);
                    if (EpisodeScreenManager.instance.EpisodeData._unlockLevel) {
                        star.localScale = Vector3.zero;
                    }
                    else {
                        star.localScale = Vector3.one;
                    }
                    star.gameObject.SetActive(true);
                }
            }
        }
        var currentLevel = levelContainer.transform.Find("Level-" + levelNo);
        if (currentLevel != null) {
            // The disabled face is shown exactly when _unlockLevel is set.
            currentLevel.transform.Find("Level-Content/disable").gameObject.SetActive(EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            currentLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite = lastUnlockLevelSprite;
            if (currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>() != null)
                currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor = UnlockedLevelButtonStroke;
            SetCurrentLevelParticle(currentLevel);
        }
    }

    public void MoveEpisodeToLevel(int CurrentLevel, bool doAnimate = false) {

    }
    /// <summary>
    /// Places the target level a quarter of a 1136-unit viewport above the bottom and clamps the
    /// offset to the content's range. For example, at scale 1 with the level at y 3000, the offset
    /// is -(3000 - 284) = -2716. With 10000 units of content the limit is 8864, so -2716 is kept.
    /// </summary>
    public void MoveEpisodeToLevel1(int CurrentLevel) {
        var currentLevel = levelContainer.transform.Find("Level-" + CurrentLevel);
        if (currentLevel != null) {
            var scale = episodeContent.transform.localScale.y;
            var lvlPosY = (int)currentLevel.localPosition.y;
            var offset = (int)(1136f / scale);
            var distance = (int)(-((lvlPosY - (offset / 4)) * scale));
            // A level lower than the quarter mark would need a positive offset, so it is clamped
            // to 0, the top of the content.
            if (distance > 0) {
                distance = 0;
            }
            else {
                // The furthest the content can move is its scaled height minus the 1136-unit
                // viewport.
                var rangeDist = (int)(episodeContent.GetComponent<RectTransform>().rect.size.y * scale - 1136f);
                if (Mathf.Abs(distance) > rangeDist) {
                    // The distance is negative here, so Sign gives -1 and the offset becomes
                    // -rangeDist.
                    distance = (int)Mathf.Sign(distance) * rangeDist;
                }
            }
            episodeContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, distance);
            // Converts the offset back to unscaled units, the same units the scroll poll uses,
            // before updating the active episodes.
            var scrollValue = (int)(distance / scale);
            GetEpisodeInScrollRange(Mathf.Abs(scrollValue));
        }


    }
}
