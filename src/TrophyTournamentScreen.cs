/*
 * Drives a popup that shows tournament progress as a vertical bar with three trophy markers, and
 * lists the reward icons for each trophy. OnEnable reads PlayerPrefs flags and the new status from
 * TrophyTournamentManager, draws the bar at the previously stored count, and fills the reward
 * columns. Start compares the new status with that stored count and either animates the bar upward
 * or drains it to empty. Reaching status 1, 3 or 5 punches a trophy and replaces this window with
 * a reward popup. Touch is blocked for fixed delays while each animation plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Linq;

public class TrophyTournamentScreen : MonoBehaviour
{
    public Transform greenBar;
    public Transform Bronge_Trophy;
    public Transform Silver_Trophy;
    public Transform Gold_Trophy;
    public Transform PowerContent;
    public Transform BarFillParticle;
    public Transform BarEmptyParticle;
    public Transform Bronge, Silver, Gold;
    public Text MainButton;
    /// <summary>
    /// Set from TrophyTournamentManager only when the last unlocked level is above
    /// Constants.TrophyTournamentMinlevel; otherwise it keeps its current value, which is 0 on a
    /// fresh component and which Start treats as a reset.
    /// </summary>
    private int status;
    [Header("Trophy Rush Sound")]
    public AudioClip TR_Barfill;
    public AudioClip TR_BarEmpty;
    public AudioClip TR_TrophyCollect;
    public AudioClip IntroSound;
    /// <summary>
    /// When true, the bar, the reward columns and the Start animations are all skipped.
    /// </summary>
    private bool isLossScreen;

    void OnEnable()
    {
        GameController.instance.DisableTouchForDelay(2.0f);

        // The key must exist and be 0; writing 1 keeps later enables off this path until the value
        // is set back to 0.
        if (PlayerPrefs.HasKey("TrophyLoassPopup") && (PlayerPrefs.GetInt("TrophyLoassPopup", 0) == 0))
        {
            isLossScreen = true;
            PlayerPrefs.SetInt("TrophyLoassPopup", 1);
        }

        // The intro sound plays only on an enable where the flag is missing or 0, delayed one
        // second through Invoke.
        if (!PlayerPrefs.HasKey("TrophyTournamentPopup") || PlayerPrefs.GetInt("TrophyTournamentPopup", 0) == 0)
        {
            Invoke("PlayIntroSound", 1.0f);
            PlayerPrefs.SetInt("TrophyTournamentPopup", 1);
        }

        if (EpisodeScreen_Buttons.instance.isTrophyBtnPressed && EpisodeScreenManager.instance != null)
        {

            MainButton.GetComponent<LocaleText_UGUI>().SetLocaleTextID("ok");
        }
        else
        {
            MainButton.GetComponent<LocaleText_UGUI>().SetLocaleTextID("ok");

        }

        if (!isLossScreen)
        {
            if (GameController.LastUnlockedLevel > Constants.TrophyTournamentMinlevel)
            {
                status = TrophyTournamentManager.Instance.GetTrophyStatus();
            }

            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);
            // Draws the bar at the previously stored count, so that Start can animate from there
            // to the new status.
            SetDefaultTrophyBarFill(TrophyTournamentManager.Instance.TrophyStatusCount);
            SetPowerOnScreen();
        }
        else
        {
            BarFillParticle.gameObject.SetActive(false);
            BarEmptyParticle.gameObject.SetActive(false);

        }
    }

    private void PlayIntroSound()
    {
        this.transform.audio_playOneShot(IntroSound);
    }

    void OnDisable()
    {
        EpisodeScreen_Buttons.instance.isTrophyBtnPressed = false;
        TrophyTournamentManager.Instance.isfromEpisodeScreen = false;
        TrophyTournamentManager.Instance.isOpenBoostScreen = false;
    }

    void Start()
    {
        if (!isLossScreen)
        {
            // Start runs only once, after the first OnEnable. A higher status animates upward, and
            // status 0 with a nonzero stored count drains the bar. Any other case, including an
            // equal or lower nonzero status, leaves the bar as drawn.
            if (status > TrophyTournamentManager.Instance.TrophyStatusCount)
            {
                StartCoroutine("GreenBarAnim");

            }
            else if ((status == 0) && (status != TrophyTournamentManager.Instance.TrophyStatusCount))
            {
                GameController.instance.DisableTouchForDelay(3.0f);

                // The stored count is zeroed at once, before the tween delayed by two seconds
                // drains the fill and moves the empty particle down to -133, the bottom of the
                // bar.
                TrophyTournamentManager.Instance.TrophyStatusCount = 0;
                BarEmptyParticle.gameObject.SetActive(true);
                BarFillParticle.transform.localPosition = new Vector3(0, -133f, 0f);
                greenBar.GetComponent<Image>().DOFillAmount(0, 1.0f).SetEase(Ease.OutSine).SetDelay(2f);


                BarEmptyParticle.DOLocalMoveY(-133f, 1.0f).SetEase(Ease.OutSine).SetDelay(2.0f).OnComplete(() =>
                {
                    BarEmptyParticle.gameObject.SetActive(false);

                }).OnStart(() =>
                {
                    this.transform.audio_playOneShot(TR_BarEmpty);
                });

            }
        }
    }

    /// <summary>
    /// Maps status to a fill fraction: 1 gives 0.1 and each further step adds 0.225, so status 3
    /// gives 0.55 and status 5 gives 1.0. The same fraction lerps the particle's Y between -133 and
    /// 133; for example, 0.55 gives -133 + 266 × 0.55 = 13.3.
    /// </summary>
    IEnumerator GreenBarAnim()
    {
        float pos = status;
        if (status > 0)
        {
            GameController.instance.DisableTouchForDelay(2.5f);

            if (status == 1)
            {
                pos = 0.1f;
            }
            else
            {
                pos = (0.225f * (status - 1) + 0.1f);
            }
            // The new status is stored before the one-second wait, so the manager already holds it
            // while the bar is still filling.
            TrophyTournamentManager.Instance.TrophyStatusCount = status;

            yield return new WaitForSeconds(1.0f);

            BarFillParticle.gameObject.SetActive(true);

            float barY = Mathf.Lerp(-133f, 133f, pos);

            this.transform.audio_playOneShot(TR_Barfill);
            // Only statuses 1, 3 and 5 award a trophy; 2 and 4 just fill the bar. Each trophy
            // branch plays the collect sound, punches its marker and spawns a crown_unlock
            // particle at z -5. When the punch ends, it opens the reward screen.
            greenBar.GetComponent<Image>().DOFillAmount(pos, .75f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                if (status == 1)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Bronge.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.3f, 10, 1).OnComplete(() =>
                    {
                        StartCoroutine(SpawnTrophyPowersClaimUIScreen(1));
                    });

                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Bronge.position.x, Bronge.position.y, -5f);
                }
                else if (status == 3)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Silver.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.3f, 10, 1).OnComplete(() =>
                    {
                        StartCoroutine(SpawnTrophyPowersClaimUIScreen(3));
                    });
                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Silver.position.x, Silver.position.y, -5f);
                }
                else if (status == 5)
                {
                    this.transform.audio_playOneShot(TR_TrophyCollect);
                    Gold.DOPunchScale(new Vector3(0.1f, 0.1f, 0), 0.3f, 10, 1).OnComplete(() =>
                    {
                        StartCoroutine(SpawnTrophyPowersClaimUIScreen(5));
                    });
                    Transform particle = ParticleSpawner.ParticlePool.Spawn("crown_unlock");
                    particle.position = new Vector3(Gold.position.x, Gold.position.y, -5f);

                }

            });

            // The particle moves alongside the fill over the same 0.75 seconds and hides when it
            // arrives.
            BarFillParticle.DOLocalMoveY(barY, 0.75f).SetEase(Ease.OutSine).OnComplete(() =>
            {
                BarFillParticle.gameObject.SetActive(false);

            });
        }
    }

    /// <summary>
    /// Applies the same count-to-fraction formula as GreenBarAnim, but sets the values instantly
    /// and puts both particles at the tip of the bar. A count of 0 or below resets everything to
    /// the bottom and stores 0 in the manager.
    /// </summary>
    private void SetDefaultTrophyBarFill(int _barAmount)
    {
        float barFill;

        if (_barAmount > 0)
        {
            if (_barAmount == 1)
            {
                barFill = 0.1f;
            }
            else
            {
                barFill = (0.225f * (_barAmount - 1) + 0.1f);
            }
            BarFillParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133f, 133f, barFill), 0f);
            BarEmptyParticle.transform.localPosition = new Vector3(0, Mathf.Lerp(-133f, 133f, barFill), 0f);
            TrophyTournamentManager.Instance.TrophyStatusCount = _barAmount;
            greenBar.GetComponent<Image>().fillAmount = barFill;

        }
        else
        {
            BarFillParticle.transform.localPosition = new Vector3(0, -133f, 0f);
            BarEmptyParticle.transform.localPosition = new Vector3(0, -133f, 0f);
            TrophyTournamentManager.Instance.TrophyStatusCount = 0;
            greenBar.GetComponent<Image>().fillAmount = 0;
        }

    }

    /// <summary>
    /// Acts only while GameController reports touch as available. It blocks touch for 0.6 seconds,
    /// plays the touch effect and calls OnClose after GameController.Invokedelay; OnOKButtonPressed
    /// follows the same steps.
    /// </summary>
    public void OnCloseButtonPressed(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ButtonClick);
            Invoke("OnClose", GameController.instance.Invokedelay);
        }
    }

    void OnClose()
    {
        GameController.instance.OnBackButtonPressed();
    }

    public void OnOKButtonPressed(RectTransform ButtonClick)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(0.6f);
            GameController.instance.AddButtonTouchEffect(ButtonClick);
            Invoke("OnClose", GameController.instance.Invokedelay);
        }
    }

    /// <summary>
    /// Needs at least three children under PowerContent, each with at least three rows, and at
    /// least three reward lists; fewer throws an out-of-range exception. All rows are hidden first,
    /// and then each reward shows the row named after its integer Id.
    /// </summary>
    private void SetPowerOnScreen()
    {
        for (int i = 0; i < 3; i++)
        {
            var powerTrans = PowerContent.GetChild(i);
            for (int k = 0; k < 3; k++)
            {
                // Hides the first three children (the reward rows) of each column.
                powerTrans.GetChild(k).gameObject.SetActive(false);
            }
        }

        List<List<RewardDetails>> reward_Details = TrophyTournamentManager.Instance.CurrentTournamentDetails.reward;

        for (int i = 0; i < 3; i++)
        {
            List<RewardDetails> powerTypeDetials = reward_Details[i];

            // Sorting by descending Id makes the last row shown the one with the lowest Id, and
            // that row's Line child is hidden after the loop. For Ids 3, 1 and 2, the order
            // becomes 3, 2, 1, so the Line under row "1" is hidden.
            powerTypeDetials = powerTypeDetials.OrderByDescending(p => p.Id).ToList();
            Transform parentTrans = PowerContent.GetChild(i);

            Transform Line = null;
            foreach (var powerTypeDetail in powerTypeDetials)
            {
                // A reward with no child matching its Id is skipped and leaves Line unchanged.
                Transform tempTransform = parentTrans.Find(((int)powerTypeDetail.Id).ToString());

                if (tempTransform != null)
                {
                    tempTransform.gameObject.SetActive(true);
                    tempTransform.Find("img-Power").GetChild(0).GetComponent<Text>().text = "x" + powerTypeDetail.Value.ToString();
                    Line = tempTransform.Find("Line");

                }

            }
            if (Line != null)
            {
                Line.gameObject.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Waits half a second under a one-second touch block and pops the current window. It then
    /// loads the Trophy_Reward prefab from Resources and, if this object has a WindowTransition,
    /// removes this window through it.
    /// </summary>
    IEnumerator SpawnTrophyPowersClaimUIScreen(int Status)
    {
        GameController.instance.DisableTouchForDelay(1.0f);
        yield return new WaitForSeconds(0.5f);
        GameController.instance.PopWindow();
        GameController.instance.SpawnPrefabFromResources("Prefabs/Popups/Trophy_Reward", false, true);
        WindowTransition thisWindow = this.gameObject.GetComponent<WindowTransition>();
        if (thisWindow != null)
        {
            thisWindow.RemoveThisWindow();
        }
    }
}
