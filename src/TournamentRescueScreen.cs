/*
 * Tournament rescue offer: OnEnable shows the blast counter as the score and blocks touch.
 * Continue only sets a flag before closing; OnDisable reads that flag and either calls
 * OnLevelRescue or reports a LevelFailedData built from the mode, level score and remaining
 * objective counts.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentRescueScreen : MonoBehaviour
{
    public Text txtScore;

    bool isContinueButtonClicked;

    void OnEnable()
    {
        // The score shown is the tournament blast counter, and the rescue flag is reset each time
        // the screen opens.
        txtScore.text = GamePlay.instance.TournamentBlastCounter.ToString();
        GamePlay.instance.isRescueDone = false;
        GameController.instance.DisableTouchForDelay(1);
    }

    public void OnSelectAllButtonPressed(bool state)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
        }
        // The pref flips between 0 and 1 on each press, whether or not touch is available; the
        // state argument is not read.
        if (PlayerPrefs.GetInt("TournamentShowRescue", 0) == 0)
            PlayerPrefs.SetInt("TournamentShowRescue", 1);
        else
            PlayerPrefs.SetInt("TournamentShowRescue", 0);
    }

    public void OnClosePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            // Closing waits half a second after the touch effect starts; Continue closes at once
            // instead.
            Invoke("OnClose", .5f);
        }
    }

    public void OnContinuePressed(Transform clickedButton)
    {
        if (GameController.instance.isTouchAvailable())
        {
            // Set before closing; OnDisable reads it to choose rescue over failure.
            isContinueButtonClicked = true;
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            OnClose();
        }
    }

    void OnClose()
    {
        GameController.instance.OnBackButtonPressed();
    }

    void OnDisable()
    {
        if (isContinueButtonClicked)
        {
            GamePlayController.instance.OnLevelRescue();
        }
        else
        {
            // Any mode other than "Time" is reported as "Move".
            string mode = "Time";
            if (GamePlay.instance.mode.Equals("Time"))
            {
                mode = "Time";
            }
            else
            {
                mode = "Move";
            }


            string remainingObjString = string.Empty;



            Transform objectiveContainer = GamePlay.instance.transform.Find("GamePlayUI/ObjectiveContainer");



            // Each active objective adds its count text and an underscore, so counts 3, 0 and 5
            // build "3_0_5_", and the Substring drops the last underscore to give "3_0_5".
            foreach (Transform child in objectiveContainer)
            {
                if (child.gameObject.activeSelf)
                {
                    string count = child.Find("txt-Count").GetComponent<EasyFontTextMesh>().text;

                    if (!child.Find("img-status").gameObject.activeSelf)
                    {
                        string name = child.Find("img-objective").GetComponent<tk2dSprite>().CurrentSprite.name;
                        bool status = child.Find("img-status").gameObject.activeSelf;
                    }

                    remainingObjString += count;
                    remainingObjString += "_";
                }
            }
            remainingObjString = remainingObjString.Substring(0, remainingObjString.Length - 1);

            GamePlayController.instance.OnLevelFailed(new LevelFailedData(int.Parse(Constants.LevelNo), GamePlay.instance.levelScore, mode, 0, GameController.instance.objList, remainingObjString));
        }
    }
}
