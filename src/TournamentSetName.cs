/*
 * Lets the player enter a tournament name. The send button starts disabled and dimmed and is
 * enabled only while the trimmed input is longer than one character; sending stores the name in
 * PlayerPrefs and the TournamentController, pushes the score and user data updates, and closes
 * after half a second. Skip closes without saving, and either way OnDisable runs the tournament
 * popup check.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentSetName : MonoBehaviour
{
    public InputField MessageText;
    public Button SendButton;

    // Use this for initialization
    void Start()
    {
        DisableButtonTouch();
    }

    private void EnableButtonTouch()
    {
        SendButton.interactable = true;
        SendButton.GetComponent<Image>().color = new Color(1, 1, 1, 1);
    }

    void DisableButtonTouch()
    {
        SendButton.interactable = false;
        SendButton.GetComponent<Image>().color = new Color(1, 1, 1, 0.6f);
    }

    public void OnValueChange(string Text)
    {
        // The field's text is read, not the argument: "a " trims to one character and keeps the
        // button off, while "ab" turns it on.
        if (MessageText.text.Trim().Length > 1)
        {
            EnableButtonTouch();
        }
        else
        {
            DisableButtonTouch();
        }
    }

    public void OnSendPressed(Transform clickedButton)
    {

        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            PlayerPrefs.SetString("GameUserName", MessageText.text);
            Singleton<TournamentController>.Instance.UserName = MessageText.text;
            Singleton<TournamentController>.Instance.CallUpdateTournamentScore();
            DataBaseManager.instance.UpdateUserData();
            Invoke("OnClose", .5f);
        }
    }

    public void OnSkipPressed(Transform clickedButton)
    {

        if (GameController.instance.isTouchAvailable())
        {
            GameController.instance.DisableTouchForDelay(.6f);
            GameController.instance.AddButtonTouchEffect(clickedButton);
            Invoke("OnClose", .5f);
        }
    }

    private void OnClose()
    {
        GameController.instance.OnBackButtonPressed();
    }

    private void OnDisable()
    {
        EpisodeScreenManager.instance.CheckForTournamentPopup();
    }
}
