/*
 * Moves a marker frame across an episode's level map and plays the level-unlock effects. Level
 * nodes are found under the parent by names such as "Level-N/Level-Content", their enable, disable
 * and txt-level children are switched, a star animation, a sound and a particle play, and
 * EpisodeFrameCurve is given the next node to travel to. The LevelObj field holds the node the
 * frame is tied to and is shared by the path coroutines and SetTransformPositionandScale. OnEnable
 * places the frame at the last unlocked level and subscribes to login, photo and orientation
 * events, which OnDisable removes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EpisodeScreenFrameMove : MonoBehaviour
{
    /// <summary>
    /// Played once per unlock, and only when GameController reports that sound is enabled.
    /// </summary>
    [SerializeField]
    AudioClip LevelUnlockSound;
    /// <summary>
    /// Must be a RectTransform, because SetLevelUnlockParticle reads its RectTransform and also
    /// casts it directly.
    /// </summary>
    [SerializeField]
    Transform LevelUnlockParticle;

    /// <summary>
    /// Assigned in Start from the same GameObject, so TransitObject and the path coroutines must
    /// not run before Start.
    /// </summary>
    EpisodeFrameCurve Curvedpath;
    /// <summary>
    /// Only read by OnEventComplete, where the wait becomes 1.2 - 0.8 = 0.4 seconds.
    /// </summary>
    float duration = 1.2f;
    /// <summary>
    /// In event levels, SetTransformPositionandScale snaps the frame back to this node after an
    /// orientation change, so each path method keeps it pointing at the level the frame ends on.
    /// </summary>
    Transform LevelObj;


    void Start()
    {

        Curvedpath = GetComponent<EpisodeFrameCurve>();
    }

    /// <summary>
    /// Records the target as LevelObj, then hands it to the curve component, which performs the
    /// movement.
    /// </summary>
    public void TransitObject(GameObject TransitObject)
    {
        LevelObj = TransitObject.transform;
        Curvedpath.TransitObject(TransitObject);
    }

    /// <summary>
    /// For level 1 the effects play in place, because there is no earlier node to travel from. For
    /// any other level the frame starts on the previous node and travels to the next one. For
    /// example, 5 reads "Level-4/Level-Content" and travels to "Level-5".
    /// </summary>
    IEnumerator MoveToPath(int CurrentUnlockedLevel)
    {

        bool MovePath = true;

        bool IsTreasurBoxAnim = false;

        if (CurrentUnlockedLevel == 1)
        {
            Transform LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel + "/Level-Content");
            LevelObj = LevelObject;
            // The star is shown only while EpisodeData._unlockLevel is false.
            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            yield return new WaitForSeconds(1.5f);
            // Yielding the Coroutine returned by another component's StartCoroutine waits until it
            // finishes, so the sound and the particle follow the star animation.
            if (EpisodeScreenManager.instance != null)
                yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

            if (GameController.instance != null && GameController.instance.isSoundEnabled)
            {
                this.transform.audio_playOneShot(LevelUnlockSound);
            }

            yield return StartCoroutine(SetLevelUnlockParticle(LevelObject,true));
            yield return new WaitForSeconds(1f);
            // Stops the travel branch below from also running for level 1.
            MovePath = false;
        }

        if (MovePath)
        {
            Transform LevelObject = transform.parent.Find("Level-" + (CurrentUnlockedLevel - 1) + "/Level-Content");
            LevelObj = LevelObject;

            Transform NextLevelObject = IsTreasurBoxAnim ? transform.parent.Find("TreasureBox") : transform.parent.Find("Level-" + (CurrentUnlockedLevel));

            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            yield return new WaitForSeconds(1.5f);
            // Puts the frame on the previous level's node before it travels.
            transform.localPosition = LevelObject.parent.transform.localPosition;
            // Unlike the level-1 branch, this is not awaited, so the sound, the particle and the
            // travel overlap the star animation.
            if (EpisodeScreenManager.instance != null)
                EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

            if (GameController.instance != null && GameController.instance.isSoundEnabled)
            {
                this.transform.audio_playOneShot(LevelUnlockSound);
            }

            // The particle targets the next level's content and stays visible only if an unlock is
            // pending. With no next node, the particle's placement and reveal are skipped, but the
            // current-level particle still turns on.
            StartCoroutine(SetLevelUnlockParticle(NextLevelObject != null ? NextLevelObject.Find("Level-Content") : null,EpisodeScreenManager.instance.EpisodeData._unlockLevel));

            if (NextLevelObject != null)
                Curvedpath.TransitObject(NextLevelObject.gameObject);

            yield return new WaitForSeconds(2f);

            // Without a pending episode unlock, LevelObj moves to the level just reached, so later
            // orientation snaps use it.
            if (!EpisodeScreenManager.instance.EpisodeData._unlockEpisode)
            {
                LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel + "/Level-Content");
                LevelObj = LevelObject;
            }
        }
    }

    /// <summary>
    /// Snaps the frame onto the completed level, hides its star, reveals the node without the
    /// unlock particle, then sends the frame to "treasurePos" if that node exists. LevelObj ends on
    /// the completed level.
    /// </summary>
    public IEnumerator OnEventComplete(int CurrentUnlockedLevel)
    {
        Transform LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel + "/Level-Content");
        transform.position = LevelObject.position;

        LevelObj = LevelObject;
        Transform NextLevelObject  = transform.parent.Find("treasurePos");


        LevelObject.Find("enable").Find("star").gameObject.SetActive(false);
        yield return new WaitForSeconds(1.5f);

        // Passing false keeps the particle hidden and makes the coroutine skip its 2-second wait.
        yield return StartCoroutine(SetLevelUnlockParticle(LevelObject,false));

        if (NextLevelObject != null)
            Curvedpath.TransitObject(NextLevelObject.gameObject);

            yield return new WaitForSeconds(duration - 0.8f);       // added this code line for making pointer to go on next level faster for tournament episode
            LevelObject = transform.parent.Find("Level-" + CurrentUnlockedLevel + "/Level-Content");
            LevelObj = LevelObject;
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Places the particle over the node at z = -2. With no special theme (empty string), it stays
    /// under its parent and is raised 80 units in anchored space. With a theme, it is parented
    /// under the node at (0,15,0), and 1.2 seconds later SetPaentFOrParticle returns it to the
    /// container.
    /// </summary>
    public IEnumerator SetLevelUnlockParticle(Transform LevelToSetParticle,bool EnableLevelUnlockParticle)
    {
        if (LevelToSetParticle != null)
        {
            LevelUnlockParticle.transform.position = new Vector3(LevelToSetParticle.position.x,LevelToSetParticle.position.y,-2);
            Vector2 position = LevelUnlockParticle.GetComponent<RectTransform>().anchoredPosition;
            
            if (GameDataManager.instance != null && GameDataManager.instance.GetCurrentRunningSpecialTheme() == String.Empty)
            {
                LevelUnlockParticle.GetComponent<RectTransform>().anchoredPosition = new Vector2(position.x,position.y + 80);
            }
            else
            {
                LevelUnlockParticle.SetParent(LevelToSetParticle.parent);
                ((RectTransform)LevelUnlockParticle).anchoredPosition3D = new Vector3(0,15,0);
                Invoke("SetPaentFOrParticle", 1.2f);
            }
            LevelUnlockParticle.gameObject.SetActive(EnableLevelUnlockParticle);
            // Switches the node to its unlocked look: enable and the level text are shown, disable
            // is hidden.
            LevelToSetParticle.Find("enable").gameObject.SetActive(true);
            LevelToSetParticle.Find("disable").gameObject.SetActive(false);
            LevelToSetParticle.Find("txt-level").gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(EnableLevelUnlockParticle ?  2 : 0);
        // Picks one scroll manager whose current-level particle is shown: the theme manager for
        // special episodes, else the tournament manager for event levels, else the standard
        // manager. Each is used only if its Instance exists.
        if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && EpisodeScrollManager_Theme.Instance != null)
        {
            EpisodeScrollManager_Theme.Instance.CurrentLevelParticle.gameObject.SetActive(true);
        }
        else if (EpisodeScreenManager.instance.isEventLevel && EpisodeScrollManager_Tournament.Instance != null)
        {
            EpisodeScrollManager_Tournament.Instance.CurrentLevelParticle.gameObject.SetActive(true);
        }
        else
        {
            if (EpisodeScrollManager.Instance != null)
            EpisodeScrollManager.Instance.CurrentLevelParticle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it breaks the delayed call without a compile
    /// error. Because SetParent keeps world scale by default, the local scale can change, and
    /// resetting it to one undoes that.
    /// </summary>
    public void SetPaentFOrParticle()
    {
        LevelUnlockParticle.SetParent(EpisodeScreenManager.instance._container_episodeLevel);
        LevelUnlockParticle.gameObject.SetActive(false);
        LevelUnlockParticle.localScale = Vector3.one;
    }

    /// <summary>
    /// Reveals CurrentLevel's content at once, then after one second shows the current-level
    /// particle. Unlike SetLevelUnlockParticle, it has no tournament branch.
    /// </summary>
    public IEnumerator SetLevelUnlockAnimation(Transform PreviousLevel,Transform CurrentLevel)
    {
        if (CurrentLevel != null)
        {
            CurrentLevel.Find("Level-Content").Find("enable").gameObject.SetActive(true);
            CurrentLevel.Find("Level-Content").Find("disable").gameObject.SetActive(false);
            CurrentLevel.Find("Level-Content").Find("txt-level").gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(1f);
        if (EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && EpisodeScrollManager_Theme.Instance != null)
        {
            EpisodeScrollManager_Theme.Instance.CurrentLevelParticle.gameObject.SetActive(true);
        }
        else
        {
            if(EpisodeScrollManager.Instance != null)
            EpisodeScrollManager.Instance.CurrentLevelParticle.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Places the frame without travel and first tells the active scroll manager which level is
    /// current.
    /// </summary>
    IEnumerator SetPositionForFrame(int CurrentUnlockedLevel)
    {
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._isSpecialEpisode && EpisodeScrollManager_Theme.Instance != null)
        {
            EpisodeScrollManager_Theme.Instance.SetCurrentUnlockLevelImage(CurrentUnlockedLevel);
        }
        else if(EpisodeScrollManager.Instance != null)
        {
            EpisodeScrollManager.Instance.SetCurrentUnlockLevelImage(CurrentUnlockedLevel);
        }

        bool isEventLevel = EpisodeScreenManager.instance.isEventLevel;
        int previousLevels = 0;
        int currentUnlockedLevelNumber = CurrentUnlockedLevel - previousLevels;
        if (currentUnlockedLevelNumber == 1)
        {
            Transform LevelObject = transform.parent.Find("Level-" + currentUnlockedLevelNumber + "/Level-Content");
            LevelObj = LevelObject;

            // A node right of centre gets the frame 90 to its left, and otherwise 90 to its right,
            // in both cases 85 below. For example, a node at (200,300) puts the frame at
            // (110,215).
            if (LevelObject.localPosition.x > 0)
            {
                transform.localPosition = LevelObject.parent.localPosition + new Vector3(-90,-85, 0);
                if (!isEventLevel && transform.Find("Content") != null)
                    transform.Find("Content/user-tag").transform.localScale = Vector3.one;
            }
            else
            {
                transform.localPosition = LevelObject.parent.localPosition + new Vector3(90, -85, 0);
            }
            LevelObject.Find("enable").Find("star").gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
            yield return new WaitForSeconds(1.5f);
            // Star, sound and particle play only with a pending unlock. Event levels without one
            // snap the frame straight onto the node, which replaces the offset.
            if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.EpisodeData._unlockLevel)
            {
                yield return EpisodeScreenManager.instance._container_episodeLevel.GetComponent<EpisodeStarAnim>().StartCoroutine("StartStarAnimation", LevelObject.Find("enable/star"));

                if (GameController.instance != null && GameController.instance.isSoundEnabled)
                {
                    this.transform.audio_playOneShot(LevelUnlockSound);
                }

                yield return StartCoroutine(SetLevelUnlockParticle(LevelObject, true));
            }
            else if(isEventLevel)
            {
                transform.localPosition = LevelObject.transform.parent.localPosition;
            }
        }
        else
        {
            if(!EpisodeScreenManager.instance.EpisodeData._unlockLevel)
            {
                // The number is capped before the lookup, so 1500 looks up "Level-1485".
                if (currentUnlockedLevelNumber > 1485)
                    currentUnlockedLevelNumber = 1485;
                // This looks up the level root, not its Level-Content, so LevelObj here is the
                // node itself. With a pending unlock and a level above 1, nothing is positioned
                // here.
                Transform LevelObject = transform.parent.Find("Level-" + currentUnlockedLevelNumber);
                LevelObj = LevelObject;
                transform.localPosition = LevelObject.transform.localPosition;

            }
        }
    }

    /// <summary>
    /// Returns Currentwidth * pos / 1136, so with pos = 1 the result is the width divided by 1136.
    /// </summary>
    float getCalculatedValue(float Currentwidth, float pos)
    {
        return ((Currentwidth) * pos) / 1136;
    }

    void OnEnable()
    {
        FacebookHelper.OnUserInviteImages += OnImageDownloadCompleted;
        FacebookHelper.OnFBLoginResponse += OnLoginResponse;
        // Runs once with the user's own id, so the frame reflects the current login and photo
        // state without waiting for an event.
        OnImageDownloadCompleted(FacebookHelper.instance.MeId);

        int LevelId = GameController.LastUnlockedLevel;
        // This local shadows the LevelObj field, so the field is not changed here.
        Transform LevelObj = null;
        if (!EpisodeScreenManager.instance.EpisodeData._unlockLevel)
        {
            LevelObj = transform.parent.Find("Level-" + (GameController.LastUnlockedLevel) + "");
        }
        else
        {
            // With a pending unlock, the frame starts one level back, where MoveToPath begins its
            // travel. For example, 7 reads "Level-6", and 1 stays "Level-1".
            LevelId = GameController.LastUnlockedLevel == 1 ? 1 : GameController.LastUnlockedLevel - 1;
            LevelObj = transform.parent.Find("Level-" + LevelId + "");
        }
        if (LevelObj != null)
        {
            transform.localPosition = LevelObj.localPosition;
        }
        // Removed in OnDisable, so each subscription must stay paired with its removal.
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

        if (EpisodeScreenManager.instance.isEventLevel)
            SetTransformPositionandScale();
    }

    /// <summary>
    /// Shows Frame and user-tag when logged in and regular-frame otherwise, with exactly one of the
    /// two sets active.
    /// </summary>
    void OnLoginResponse()
    {
        Transform trans = transform.Find("Content");

        if (FacebookHelper.instance.isUserLoggedIn())
        {
            trans.Find("regular-frame").gameObject.SetActive(false);
            trans.Find("Frame").gameObject.SetActive(true);
            trans.Find("user-tag").gameObject.SetActive(true);
        }
        else
        {
            trans.Find("regular-frame").gameObject.SetActive(true);
            trans.Find("Frame").gameObject.SetActive(false);
            trans.Find("user-tag").gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
        FacebookHelper.OnUserInviteImages -= OnImageDownloadCompleted;
        FacebookHelper.OnFBLoginResponse -= OnLoginResponse;

    }

    /// <summary>
    /// Reapplies position and scale 0.8 seconds later through a by-name Invoke.
    /// </summary>
    void OrientationDetector_OnOrientationChanged(ScreenOrientation obj)
    {
        Invoke("SetTransformPositionandScale",0.8f);
    }

    /// <summary>
    /// Acts only while a special theme is running. In LandscapeLeft the scale is (int)(ratio *
    /// 1136) / 1136. For example, 1920x1080 gives 1.7778 * 1136 = 2019.6, truncated to 2019, for a
    /// scale of about 1.777. Other orientations reset the scale to 1.
    /// </summary>
    public void SetTransformPositionandScale()
    {
        if (GameDataManager.instance.GetCurrentRunningSpecialTheme() != String.Empty)
        {
            if (LevelObj != null && EpisodeScreenManager.instance.isEventLevel)
                transform.position = LevelObj.transform.position;
            if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                float ratio = Screen.width / (float)Screen.height;
                int intwidth = (int)(ratio * 1136);

                transform.localScale = Vector3.one * getCalculatedValue(intwidth, 1);
            }
            else
            {

                transform.localScale = Vector3.one;
            }
        }
    }

    /// <summary>
    /// Reacts only to the user's own id. When that entry is found in lstServerFriendData and the
    /// user is logged in, it shows the photo frame, using the loaded sprite or attaching
    /// FacebookImageUpdator with the id to fill it later. Otherwise it falls back to the plain
    /// login toggle.
    /// </summary>
    void OnImageDownloadCompleted(string uid)
    {
        if (FacebookHelper.instance.MeId == uid)
        {
            int index = FacebookHelper.instance.lstServerFriendData.FindIndex(f =>  f.id == FacebookHelper.instance.MeId);

            if (index > -1 && FacebookHelper.instance.isUserLoggedIn())
            {
                Transform trans = EpisodeScreenManager.instance.isEventLevel ? transform.Find("Content") : transform.Find("Content");

                // Checking regular-frame first keeps the three Finds below from running on content
                // that lacks these children.
                if (trans.Find("regular-frame") != null)
                {
                    trans.Find("regular-frame").gameObject.SetActive(false);
                    trans.Find("Frame").gameObject.SetActive(true);
                    trans.Find("user-tag").gameObject.SetActive(true);
                    if (FacebookHelper.instance.lstServerFriendData[index].isImageLoaded)
                        trans.Find("user-tag").GetComponent<Image>().sprite = FacebookHelper.instance.lstServerFriendData[index].SpritePhoto;
                    else
                        trans.Find("user-tag").gameObject.AddComponent<FacebookImageUpdator>().Fb_Id = FacebookHelper.instance.lstServerFriendData[index].id;
                }
            }
            else
            {
                OnLoginResponse();
            }
        }
    }

    public void EnableMultipleFriend()
    {
    }
    public void DisableMultipleFriend()
    {
    }
}
