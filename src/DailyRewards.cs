/*
 * Runs a daily reward popup in which the player taps one of nine boxes to reveal and receive a
 * randomly drawn reward, after which the other boxes reveal leftover rewards and share buttons
 * appear. OnEnable unlocks power statuses from level progress and resets the close button and help
 * hand. OnBoxpressed builds a weighted reward list and starts the BoxAnimationClick, BoxAnimation
 * and OtherBoxAnim coroutine chain, which shares lstShuffle and powerbg and grants the reward
 * through GameDataManager. Touch input is turned off at the press and turned back on only at the
 * end of that chain. Facebook and Twitter share flows then run on their own, sharing one loading
 * indicator and the isOtherSocialShare flag, which closes the popup after a second successful
 * share.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class DailyRewards : MonoBehaviour {

    #region Variables

    /// <summary>
    /// Parent of the "Box-N" entries and of "powerbg"; each box holds an inner child with the same
    /// name, "Box-N/Box-N", and reward visuals are reparented into that inner child.
    /// </summary>
    public Transform BoxContainer;
    /// <summary>
    /// Played once for each decoy box as it opens in OtherBoxAnim, so it sounds repeatedly at 0.1
    /// second intervals.
    /// </summary>
    public AudioClip OtherBubbleOpen;

    /// <summary>
    /// Played at the start of BoxAnimation, 0.38 seconds before the drawn reward appears.
    /// </summary>
    public AudioClip rewardSound;
    /// <summary>
    /// pinIntro plays when the pin popper appears, and pinHit plays 0.6 seconds later, just before
    /// the picked box opens.
    /// </summary>
    public AudioClip pinIntro;
    public AudioClip pinHit;

    public Button ClickButton; 
    
    /// <summary>
    /// Tap hint that stays visible only until the first box press stores ShownDailyRewardsHelp as
    /// 1.
    /// </summary>
    public GameObject handParent;
    
    /// <summary>
    /// Sprite swapped onto the picked box's background when it opens, which sets it apart from the
    /// decoy boxes.
    /// </summary>
    public Sprite Selected_BG;

    #endregion;

    #region Private variables

    /// <summary>
    /// Guards OnBoxpressed so only the first press on this instance draws and grants a reward;
    /// nothing in this class sets it back to false, so re-enabling the popup does not reset it.
    /// </summary>
    bool isBoxPressed = false;
    /// <summary>
    /// Weighted pool of reward types; BoxAnimation shuffles it and uses only element 0 as the
    /// prize, and OtherBoxAnim compares against that same element.
    /// </summary>
    List<GameRewardType> lstShuffle = null;
    RectTransform ButtonContainer;
    /// <summary>
    /// Set by whichever share succeeds first after EnableShareButton clears it; a later successful
    /// share that finds it true closes the popup.
    /// </summary>
    bool isOtherSocialShare = false;
   

    /// <summary>
    /// Single loading indicator shared by both share flows; null means none is showing.
    /// </summary>
    GameObject LoadingBar;
    /// <summary>
    /// Current level number from Constants.LevelNo, with 1 as the fallback when it does not parse.
    /// </summary>
    int LevelNo=0;
    /// <summary>
    /// Holder of the reward visuals, whose children are named after GameRewardType values, plus
    /// "daily_reward_rays"; each visual is moved out of it into a box when revealed.
    /// </summary>
    RectTransform powerbg;
    #endregion

    #region Lifecycle

    void OnEnable()
    {
        FirebaseController.analytics.LogScreenName(ScreenName.daily_rewards.ToString());
        ClickButton.GetComponent<Button>().enabled = true;
        LevelNo=Constants.LevelNo.TryParseInt(1);
        // Each check unlocks one power id when the current level equals a threshold or the last
        // unlocked level is past it. For example, LevelNo 11, or a LastUnlockedLevel of 12 or
        // more, sets id 9 to 1. These statuses feed the getPowerStatus checks that weight the
        // reward pool in OnBoxpressed.
        if(LevelNo== 6 || GameController.LastUnlockedLevel>=7)
        {
            SetPowerStatus(8,1);
        }
        if(LevelNo== 11 || GameController.LastUnlockedLevel>=12)
        {
            SetPowerStatus(9,1);
        }
         if(LevelNo== 18 || GameController.LastUnlockedLevel>=19)
        {
            SetPowerStatus(7,1);
        }
        if(LevelNo== 30 || GameController.LastUnlockedLevel>=31)
        {
            SetPowerStatus(11,1);
        }
        if(LevelNo== 47 || GameController.LastUnlockedLevel>=48)
        {
            SetPowerStatus(10,1);
        }            


        // The close button stays hidden until EnableShareButton shows it after the reward is
        // granted, so the popup cannot be dismissed before a box is picked.
        transform.Find("Main-Content/Top-Panel/btn-close").gameObject.SetActive(false);
        // The hand is shown with its HandClick flag cleared only while no box has ever been
        // pressed.
        if (PlayerPrefs.GetInt("ShownDailyRewardsHelp", 0) == 0) {
            handParent.SetActive(true);
            handParent.GetComponent<Animator>().SetBool("HandClick", false);
        }
        else{
            handParent.SetActive(false);
        }
    }

    void SetPowerStatus(int power_id,int status)
    {
        GameDataManager.instance.setPowerStatus(power_id,status);
    }

    /// <summary>
    /// Ignores taps while touch is unavailable; otherwise it disables touch briefly, plays the
    /// touch effect and runs OnClose 0.3 seconds later.
    /// </summary>
    public void OnClosePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {

            GameController.instance.DisableTouchForDelay();
            GameController.instance.AddButtonTouchEffect(clickedButton.gameObject);
            Invoke("OnClose", 0.3f);
        }
    }

    void OnClose()
    {
        GameController.instance.OnCloseButtonPressed();
    }
    // Use this for initialization
    void Start () {
        
        // Start runs once per component lifetime, unlike OnEnable, so the one second delay before
        // the main content appears and its tween "0" restarts applies to the first showing.
        Invoke("EnableMainContent", 1.0f);
    }

    void EnableMainContent()
    {
        transform.Find("Main-Content").gameObject.SetActive(true);
        transform.Find("Main-Content").GetComponent<DOTweenAnimation>().DORestartById("0");
    }

    #endregion

    #region Private methods


    /// <summary>
    /// The pressed button is disabled and the help flag stored before the guard, so even ignored
    /// repeat presses mark the help as seen.
    /// </summary>
    public void OnBoxpressed(Transform ClickedButton)
    {
        ClickedButton.GetComponent<Button>().enabled = false;
        PlayerPrefs.SetInt("ShownDailyRewardsHelp", 1);
        if (!isBoxPressed)
        {
            isBoxPressed = true;
            if (handParent.activeInHierarchy)
            {
                handParent.SetActive(false);
            }
            // Pool weights: when LastDailyRewardCollectedDay is 1 or unset, only InfiniteLife is
            // possible. Otherwise the pool holds 4 InfiniteLife, 4 Wrap if power id 1 is unlocked,
            // 2 of each other unlocked power and 1 Coin. Example: with only ids 1 and 4 unlocked
            // the pool has 11 entries, so Coin is drawn 1 time in 11 and InfiniteLife 4 times in
            // 11.
            lstShuffle = new List<GameRewardType>();

            if (PlayerPrefs.GetInt("LastDailyRewardCollectedDay", 1) == 1) {
                lstShuffle.Add(GameRewardType.InfiniteLife);
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    lstShuffle.Add(GameRewardType.InfiniteLife);
                }
                if (GameDataManager.instance.getPowerStatus(4) == 1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.Scissor);
                    }
                }

                if(GameDataManager.instance.getPowerStatus(2)==1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.Swap);
                    }
                }

                if (GameDataManager.instance.getPowerStatus(7) == 1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.Movesplus);
                    }
                }

                if (GameDataManager.instance.getPowerStatus(1)==1)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        lstShuffle.Add(GameRewardType.Wrap);
                    }
                }

                if (GameDataManager.instance.getPowerStatus(9) ==1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.OnFire);
                    }
                }

                if (GameDataManager.instance.getPowerStatus(6) ==1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.Pluspower);
                    }
                }

                if (GameDataManager.instance.getPowerStatus(5) ==1)
                {
                    for (int i = 0; i < 2; i++)
                    {
                        lstShuffle.Add(GameRewardType.Dartpower);
                    }
                }

                lstShuffle.Add(GameRewardType.Coin);
            }
            

            if (ClickedButton) {
                // Touch stays off through the whole reveal chain, and BoxAnimation turns it back
                // on about 2.4 seconds after it starts.
                GameController.instance.DisableTouch();

                // The box id is the text after the first '-' in the button name, so "Box-4" gives
                // 4; -1 is passed as the default and makes the next check skip the animation.
                int boxId = ClickedButton.name.Split('-')[1].TryParseInt(-1);
                if (boxId != -1)
                {
                    Transform box = BoxContainer.Find("Box-" + boxId);
                    // The pin popper effect is parented to the picked box and placed at (-50, 50)
                    // with unit scale, so it plays in the box's UI space.
                    GameObject pinPopper = Instantiate(Resources.Load<GameObject>("Particles/Prefabs/new updates-2018/hammer_pin/popper_pin_power_daily"));
                    pinPopper.transform.SetParent(box);
                    pinPopper.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50, 50.0f);
                    pinPopper.transform.localScale = Vector3.one;

                    StartCoroutine(BoxAnimationClick(box, boxId));
                }
            }
            else
                GameController.instance.EnableTouch();
        }
    }

    /// <summary>
    /// Staggers the pick: intro sound, a 0.6 second wait, hit sound, a 0.05 second wait, then the
    /// picked box switches to its opened look with the Selected_BG sprite and the tap prompt is
    /// hidden.
    /// </summary>
    IEnumerator BoxAnimationClick(Transform box, int BoxId)
    {
        if (GameController.instance.isSoundEnabled) {
            transform.GetComponent<AudioSource>().PlayOneShot(pinIntro);
        }
        yield return new WaitForSeconds(.6f);

        if (GameController.instance.isSoundEnabled)
        {
            transform.GetComponent<AudioSource>().PlayOneShot(pinHit);
        }
        yield return new WaitForSeconds(.05f);
        box.Find("Box-" + BoxId + "/box").gameObject.SetActive(true);
        box.Find("Box-" + BoxId + "/box").GetComponent<Image>().sprite = Selected_BG;
        box.Find("Box-" + BoxId + "/box/Text").gameObject.SetActive(false);
        box.Find("Box-" + BoxId + "/Image").gameObject.SetActive(false);
        // Children 2 and 3 of the outer box are turned on by index, so the box prefab's child
        // order must stay fixed.
        box.GetChild(2).gameObject.SetActive(true);
        box.GetChild(3).gameObject.SetActive(true);
        transform.Find("Main-Content/txt-TapGetReward").gameObject.SetActive(false);
           
        StartCoroutine(BoxAnimation(BoxId));
        box.Find("Box-" + BoxId).gameObject.GetComponent<Animator>().enabled = false;
    }


    /// <summary>
    /// Reveals and grants the drawn reward, then hands off to the decoy reveal and restores touch.
    /// Timeline from its start: the reward is visible at 0.38 s, granted at 0.68 s, share buttons
    /// and decoys start at 1.18 s, and touch returns at 2.38 s.
    /// </summary>
    IEnumerator BoxAnimation(int boxId)
    {

        if (GameController.instance.isSoundEnabled)
        {
            transform.GetComponent<AudioSource>().PlayOneShot(rewardSound);
        }

        yield return new WaitForSeconds(.38f);

        powerbg = BoxContainer.Find("powerbg").GetComponent<RectTransform>();

        // After the shuffle, element 0 is equally likely to be any pool entry because the last
        // shuffle step picks it from the whole list, so repeated entries act as weights.
        lstShuffle= ShuffleGenericList<GameRewardType>(lstShuffle);

        // The visual is looked up by name, so each drawable child of powerbg must be named exactly
        // as its GameRewardType's ToString.
        powerbg.Find(lstShuffle[0].ToString()).transform.position = BoxContainer.Find("Box-" + boxId).transform.position;

        // When the popup is reached from level completion, the drawn visual is shown with its
        // label text left as it is, and the grant below is a fixed 10 coins whatever was drawn.
        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete)
        {
            powerbg.Find(lstShuffle[0].ToString()).gameObject.SetActive(true);

            if (powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "InfiniteLife" || powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "Coin")
            {
                powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(1).gameObject.SetActive(false);
            }
            powerbg.Find(lstShuffle[0].ToString()).SetParent(BoxContainer.transform.Find("Box-" + boxId + "/Box-" + boxId).transform);
        }

        else
        {
            powerbg.Find(lstShuffle[0].ToString()).gameObject.SetActive(true);

            if (powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "InfiniteLife" || powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "Coin")
            {
                if (powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "InfiniteLife")
                {
                    // The InfiniteLife label follows the IsInfiniteLife flag: 0 shows "30m", and 1
                    // shows the txt_2Hourstext string with ### replaced by 1. The grant below
                    // reads the same flag before flipping it, so the label matches the grant that
                    // follows.
                    if (PlayerPrefs.GetInt("IsInfiniteLife", 0) == 0)
                    {
                        powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(1).GetComponent<Text>().text = "30m";
                    }
                    else
                    {
                        powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(1).GetComponent<Text>().text = LocaleManager.instance.GetLocaleString("txt_2Hourstext").Replace("###", "1").ToString();
                    }
                    powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(1).gameObject.SetActive(true);

                }
                if (powerbg.Find(lstShuffle[0].ToString()).gameObject.name == "Coin")
                {
                    // The Coin label follows IsGetCoin the same way: 0 shows 7 coins and 1 shows
                    // 3, matching the counts granted below.
                    if (PlayerPrefs.GetInt("IsGetCoin", 0) == 0)
                    {
                        powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocaleManager.instance.GetLocaleString("txt_coins_TB").Replace("###","7");
                    }
                    else
                    {
                        powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(0).GetComponent<Text>().text = LocaleManager.instance.GetLocaleString("txt_coins_TB").Replace("###", "3");
                    }
                    powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(0).gameObject.SetActive(true);
                }
            }
            else
            {
                powerbg.Find(lstShuffle[0].ToString()).transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
            }
            // Reparenting moves the visual out of powerbg, which leaves an undrawn visual as
            // powerbg's first child for OtherBoxAnim to pick up.
            powerbg.Find(lstShuffle[0].ToString()).transform.SetParent(BoxContainer.transform.Find("Box-" + boxId + "/Box-" + boxId).transform);

            
        }
        

        // SetParent keeps the world position, so zeroing anchoredPosition3D afterwards centres the
        // visual in the inner box.
        BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + lstShuffle[0].ToString()).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        RectTransform BGRay = powerbg.Find("daily_reward_rays").GetComponent<RectTransform>();
        BGRay.transform.position = BoxContainer.Find("Box-" + boxId).transform.position;
        BGRay.gameObject.SetActive(true);
        BGRay.transform.SetParent(BoxContainer.transform.Find("Box-" + boxId + "/Box-" + boxId).transform);
        BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + "daily_reward_rays").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 0, 0);
        // Sibling index 1 draws the rays after the box's first child and beneath the children that
        // follow it.
        BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + "daily_reward_rays").transform.SetSiblingIndex(1);
        // The inner box canvas is set to order 8 and the reward's first child gets its own
        // overriding canvas at order 10, so that child draws above everything else in the box.
        BoxContainer.Find("Box-" + boxId + "/Box-" + boxId).GetComponent<Canvas>().sortingOrder = 8;
        BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + lstShuffle[0].ToString()).GetChild(0).gameObject.AddComponent<Canvas>();
          BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + lstShuffle[0].ToString()).GetChild(0).gameObject.GetComponent<Canvas>().overrideSorting=true;
          BoxContainer.Find("Box-" + boxId + "/Box-" + boxId + "/" + lstShuffle[0].ToString()).GetChild(0).gameObject.GetComponent<Canvas>().sortingOrder=10;

        yield return new WaitForSeconds(.3f);

        if (EpisodeScreenManager.instance != null && EpisodeScreenManager.instance.isFromLevelComplete)
        {
            // Clearing the flag makes the next showing take the normal path; this path does not
            // call DailyRewardCollected.
            EpisodeScreenManager.instance.isFromLevelComplete = false;
            GameDataManager.instance.UpdateCollectedRewards(GameRewardType.Coin, 10);
        }
        else
        {
            if (lstShuffle.Count > 0) {

                int count = 1;

                // InfiniteLife and Coin alternate between two grants across draws through
                // PlayerPrefs flags. InfiniteLife is granted with true and then with false, Coin
                // with 7 and then 3, and each grant flips its flag. Any other power is granted
                // once with true.
                if (lstShuffle[0] == GameRewardType.InfiniteLife)
                {
                    if (PlayerPrefs.GetInt("IsInfiniteLife", 0) == 0)
                    {
                        count = 1;
                        GameDataManager.instance.UpdateCollectedRewards(lstShuffle[0], count,true);
                        PlayerPrefs.SetInt("IsInfiniteLife", 1);
                    }
                    else
                    {
                        count = 1;
                        GameDataManager.instance.UpdateCollectedRewards(lstShuffle[0], count,false);
                        PlayerPrefs.SetInt("IsInfiniteLife", 0);
                    }
                }
                else if (lstShuffle[0] == GameRewardType.Coin)
                {
                    if (PlayerPrefs.GetInt("IsGetCoin", 0) == 0)
                    {
                        count = 7;
                        PlayerPrefs.SetInt("IsGetCoin", 1);
                    }
                    else
                    {
                        count = 3;
                        PlayerPrefs.SetInt("IsGetCoin", 0);
                    }

                    GameDataManager.instance.UpdateCollectedRewards(lstShuffle[0], count);
                }
                else
                {
                    GameDataManager.instance.UpdateCollectedRewards(lstShuffle[0], count,true);
                }
                DailyRewardManager.Instance.DailyRewardCollected();
            }
        }

        // EnableShareButton is scheduled 0.5 seconds out and the coroutine waits the same 0.5
        // seconds, so the buttons and the decoy reveal start together.
        Invoke("EnableShareButton", 0.5f);
        yield return new WaitForSeconds(.5f);
        StartCoroutine(OtherBoxAnim(boxId, powerbg));

        yield return new WaitForSeconds(1.2f);
        GameController.instance.EnableTouch();
    }

    /// <summary>
    /// Shows the bottom panel, both share buttons and the close button, which slides to y 10 over
    /// 0.5 seconds. It then clears isOtherSocialShare, so the close-after-two-shares rule counts
    /// only shares made during this showing.
    /// </summary>
    void EnableShareButton()
    {
        ButtonContainer = transform.Find("Main-Content/Bottom-Panel").GetComponent<RectTransform>();

        ButtonContainer.gameObject.SetActive(true);

        RectTransform BackButton = transform.Find("Main-Content/Top-Panel/btn-close").GetComponent<RectTransform>();
        BackButton.gameObject.SetActive(true);
        BackButton.DOAnchorPosY(10.0f, 0.5f).SetEase(Ease.Linear);

        ButtonContainer.Find("btn-TW-share").gameObject.SetActive(true);
        ButtonContainer.Find("btn-FB-share").gameObject.SetActive(true);
        ButtonContainer.GetComponent<DOTweenAnimation>().DORestartById("1");

        isOtherSocialShare = false;

        // Once a Twitter share has paid its coin bonus, the coin icon on the Twitter button is
        // hidden, because OnSuccessfullyTwittwePost pays that bonus only once.
        if (PlayerPrefs.GetInt("TWDailySpinShare", 0) == 1)
        {
            if (ButtonContainer.Find("btn-TW-share") != null)
            {
                ButtonContainer.Find("btn-TW-share/container/img-coin").gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Fills each box from 1 to 9 other than boxId, one every 0.1 seconds, each with powerbg's
    /// current first child. Because each visual is reparented into its box, the next pass sees the
    /// following child. With boxId 4 the boxes run 1, 2, 3, 5, 6, 7, 8, 9.
    /// </summary>
    IEnumerator OtherBoxAnim(int boxId, RectTransform Powerbg)
    {
        bool isSameGift = false;
        RectTransform powerImg = null;
        for (int i = 1; i < 10; i++)
        {
            if (i == boxId)
            {
                isSameGift = false;
                continue;
            }

            Transform box = BoxContainer.Find("Box-" + i);
            box.Find("Box-" + i + "/box/Text").gameObject.SetActive(false);
            box.Find("Box-" + i + "/box").gameObject.SetActive(true);
            box.Find("Box-" + i + "/Image").gameObject.SetActive(false);
            box.GetChild(1).gameObject.SetActive(true);

            if (GameController.instance.isSoundEnabled) {
                transform.GetComponent<AudioSource>().PlayOneShot(OtherBubbleOpen);
            }
            yield return new WaitForSeconds(0.1f);

            box.GetChild(0).gameObject.SetActive(true);
            powerImg = Powerbg.GetChild(0).GetComponent<RectTransform>();

            if (lstShuffle[0].ToString() == powerImg.name)
            {
                isSameGift = true;
            }

            if (isSameGift)
            {
                if ((i + 1) > 9)
                    powerImg = Powerbg.GetChild(0).GetComponent<RectTransform>();
            }
            powerImg.position = new Vector3(box.position.x, box.position.y - 0.2f, box.position.z);
                       

            if (powerImg.name == "InfiniteLife")
            {
                powerImg.Find("InfiniteLife/txt").gameObject.SetActive(true);                
                powerImg.Find("InfiniteLife/txt").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 40f, 0f);

                Transform img = powerImg.Find("InfiniteLife/img-power").transform;
                img.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 27f, 0f);


            }
            else if (powerImg.name == "Coin")
            {
                powerImg.Find("Coin/txt").gameObject.SetActive(true);                
                powerImg.Find("Coin").GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0,20f,0);
                // Decoy coin boxes always show 3 coins, whatever IsGetCoin holds.
                powerImg.Find("Coin/txt").gameObject.GetComponent<Text>().text = LocaleManager.instance.GetLocaleString("txt_coins_TB").Replace("###","3");
            }

            powerImg.transform.SetParent(BoxContainer.transform.Find("Box-" + i + "/Box-" + i).transform);

            // After the reparent, InfiniteLife visuals sit at y -25 in the inner box and all
            // others at y 13.
            if (powerImg.name == "InfiniteLife")
            {
                BoxContainer.Find("Box-" + i + "/Box-" + i + "/" + powerImg.name).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, -25, 0);
            }
            else
            {
                BoxContainer.Find("Box-" + i + "/Box-" + i + "/" + powerImg.name).GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0, 13, 0);
            }
            powerImg.gameObject.SetActive(true);
            
            box.Find("Box-" + i).gameObject.GetComponent<Animator>().enabled = false;
        }

        GameObject TomorrowTextAnim = transform.Find("Main-Content/Tomotrrow_text").gameObject;
        Text TomorrowText = TomorrowTextAnim.transform.Find("text").GetComponent<Text>();

        // Random.Range with int arguments excludes the upper bound, so it returns 1 or 2 and each
        // tomorrow message is picked half the time.
        TomorrowText.text = LocaleManager.instance.GetLocaleString(Random.Range(1,3) == 1 ? "txrDRTomorrow1" : "txrDRTomorrow2");

        TomorrowTextAnim.SetActive(true);
        TomorrowTextAnim = null;

        // The blackout image fades to 75% opacity over 0.3 seconds once the decoys are placed.
        transform.Find("img-Blackout").GetComponent<Image>().DOFade(0.75f, 0.3f);
        yield return null;
    }
    

    #endregion

    #region Social Interactions

    /// <summary>
    /// method to share on facebook
    /// </summary>
    public void OnFbShareClick(GameObject button)
    {
        // Ignores the tap while touch is unavailable; otherwise it runs OnShareClick after
        // GameController's Invokedelay.
        if (GameController.instance.isTouchAvailable())
        {

            GameController.instance.DisableTouchForDelay();
            GameController.instance.AddButtonTouchEffect(button, true);
            Invoke("OnShareClick", GameController.instance.Invokedelay);
        }
    }

    void FBLogin()
    {
        // A failed login only clears any loading indicator; a successful one shows it and posts
        // 0.1 seconds later.
        FacebookHelper.instance.Login((bool IsUserLogedIn) => {
            if (IsUserLogedIn == false)
            {
                StopLoadingIndicator();
            }
            else
            {
                StartLoadingIndicator();
                GameController.instance.DisableTouchForDelay();
                Invoke("SetPostImage", 0.1f);

            }
        });
    }

    /// <summary>
    /// With internet and an existing login, it posts after 0.5 seconds behind the loading
    /// indicator. Without a login it goes through FBLogin first, and without internet it shows
    /// GameController's message.
    /// </summary>
    void OnShareClick()
    {
        if (GameController.instance.isInternetAvailable())
        {
            if (FacebookHelper.instance.isUserLoggedIn())
            {
                StartLoadingIndicator();
                GameController.instance.DisableTouchForDelay();
                Invoke("SetPostImage", 0.5f);
            }
            else
            {
                FBLogin();
            }
        }
        else
        {
            GameController.instance.ShowMessage(true);
        }

    }

    void SetPostImage()
    {
        string PostMsg = "Received daily reward in Balloon Paradise by Example Studios! Play now";
        string PostCaption = "FREE DAILY REWARD";
        string imgPath = FacebookHelper.instance.FBPost_Image_Path + "ahead_all.png";
        // Posts with Constants.FBSTORELINK as the link and reports the result to PostHandler1.
        FacebookHelper.instance.PostMessageDialog(Constants.FBSTORELINK, PostMsg, imgPath, PostCaption, PostHandler1);
    }

    /// <summary>
    /// On success the share is stored in FBDailySpinShare and the Facebook button is hidden. If a
    /// Twitter share already succeeded during this showing, the popup closes 0.2 seconds later. No
    /// coins are paid for a Facebook share here.
    /// </summary>
    void PostHandler1(bool isresult)
    {
        StopLoadingIndicator();
        if (isresult)
        {
            PlayerPrefs.SetInt("FBDailySpinShare", 1);
            transform.Find("Main-Content/Bottom-Panel/btn-FB-share").GetComponent<Button>().enabled = false;
            transform.Find("Main-Content/Bottom-Panel/btn-FB-share").gameObject.SetActive(false);
            if (isOtherSocialShare)
            {
                Invoke("OnClose", 0.2f);
            }
            isOtherSocialShare = true;
        }
    }

    void StartLoadingIndicator()
    {
        // The null check keeps to a single indicator, and the timer is started by name so
        // StopLoadingIndicator can stop it with StopCoroutine using the same name.
        if (LoadingBar == null)
        {
            LoadingBar = GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/LoadingBar");
            LoadingBar.transform.parent = transform;
            LoadingBar.transform.position = new Vector3(0, 0, -9.5f);
            StartCoroutine("StartThresholdTimer");
        }
    }

    void StopLoadingIndicator()
    {
        if (LoadingBar != null)
        {
            Destroy(LoadingBar);
            LoadingBar = null;
            StopCoroutine("StartThresholdTimer");
        }
    }

    /// <summary>
    /// Safety timeout: after 10 seconds of real time, which Time.timeScale does not affect, touch
    /// is turned back on and the indicator removed even if no callback arrived.
    /// </summary>
    IEnumerator StartThresholdTimer()
    {
        var pauseTime = Time.realtimeSinceStartup + 10f;
        while (Time.realtimeSinceStartup < pauseTime)
            yield return 0;
        GameController.instance.EnableTouch();
        StopLoadingIndicator();
    }

    /// <summary>
    /// method to show twitter login and post dialog
    /// </summary>
    void OnTWShare()
    {
        // Internet availability is checked through FacebookHelper, and the Twitter login reports
        // to onTwitterLoginSuccessfully, which does nothing further on a failed login.
        if (FacebookHelper.instance.isInternetAvailable())
        {
            FacebookHelper.instance.twitterInstance.Login(onTwitterLoginSuccessfully);
        }
        else
        {
            GameController.instance.DisableTouchForDelay();
            GameController.instance.ShowMessage("txt_note", "common_msg_1", false);
        }
    }

    void onTwitterLoginSuccessfully(bool isResult, TwitterKit.Unity.TwitterSession twsession)
    {
        if (isResult)
            OnSuccessfullyTwittwePost(twsession);
    }

    void OnSuccessfullyTwittwePost(TwitterKit.Unity.TwitterSession twsession)
    {

        StartLoadingIndicator();
        int TWDailySpinCount = PlayerPrefs.GetInt("TWDailySpinCount", 0);
        // The counter cycles 1, 2, 3, 1: a stored 3 becomes 4 and wraps to 1, and an unset value
        // becomes 1.
        TWDailySpinCount++;
        if (TWDailySpinCount > 3)
            TWDailySpinCount = 1;
        PlayerPrefs.SetInt("TWDailySpinCount", TWDailySpinCount);
        string PostMsg = LocaleManager.instance.GetLocaleString("txtTwDrMsg1") + " " + Constants.TWITTERLINK;

        FacebookHelper.instance.twitterInstance.PostDialog(PostMsg, twsession, isresult =>
        {
            StopLoadingIndicator();
            if (isresult)
            {
                // The 5 coin bonus is paid only while TWDailySpinShare is 0. It is added to
                // GameController.Coins and to the FreeCoinStatus total, logged to analytics and
                // recorded per level, and the flag set just below blocks later bonuses.
                if (PlayerPrefs.GetInt("TWDailySpinShare", 0) == 0)
                {
                    GameController.Coins = GameController.Coins + 5;
                    GameController.instance.UpdateGameCurrencyFromConstans(0);
                    int freecoin = PlayerPrefs.GetInt("FreeCoinStatus", 0);
                    freecoin = freecoin + 5;
                    PlayerPrefs.SetInt("FreeCoinStatus", freecoin);
                    FirebaseController.analytics.LogVirtualCurrencyEarn(VirtualCurrency.Coin, 5);
                    GameDataManager.instance.UpdateFreeCoinsInLevel(5);
                }
                transform.Find("Main-Content/Bottom-Panel/btn-TW-share").GetComponent<Button>().enabled = false;
                transform.Find("Main-Content/Bottom-Panel/btn-TW-share").gameObject.SetActive(false);
                PlayerPrefs.SetInt("TWDailySpinShare", 1);
                // PlayerPrefs.Save writes the flag to storage at once rather than waiting for a
                // normal app exit.
                PlayerPrefs.Save();
                // As with Facebook, a second successful share during this showing closes the
                // popup, here after 0.5 seconds.
                if (isOtherSocialShare)
                {
                    Invoke("OnClose", 0.5f);
                }
                isOtherSocialShare = true;
            }
        });
    }

    public void OnTwShareClick(GameObject button)
    {
        // Ignores the tap while touch is unavailable; otherwise it plays the touch effect and runs
        // OnTWShare 0.5 seconds later.
        if (GameController.instance.isTouchAvailable())
        {

            GameController.instance.DisableTouchForDelay();
            GameController.instance.AddButtonTouchEffect(button, true);
            Invoke("OnTWShare", 0.5f);
        }
    }

    #endregion

    /// <summary>
    /// Shuffles the list in place and returns the same list. Walking count down from list.Count,
    /// each step swaps position count with a random index from count to the end. Example with 3
    /// items: position 2 keeps index 2, position 1 gets index 1 or 2, and position 0 gets any of 0
    /// to 2. A one-item or empty list is returned unchanged.
    /// </summary>
    List<T> ShuffleGenericList<T>(List<T> list)
    {
        System.Random rnd = new System.Random();
        int count = list.Count;
        T value;
        while (count >= 1)
        {
            count--;
            int randomIndex = rnd.Next(count, list.Count);
            value = list[randomIndex];
            list[randomIndex] = list[count];
            list[count] = value;
        }
        return list;
    }
}
