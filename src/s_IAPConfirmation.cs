/*
 * Fills a localized title, message and OK label each time the popup is enabled. Its button opens
 * the main screen's region popup, disables touch and calls the controller's close handler.
 * Disabling the popup allows landscape orientation again.
 */
using UnityEngine;
using UnityEngine.UI;

public class s_IAPConfirmation : MonoBehaviour {

    [SerializeField]
    private Text txtTitle;
    [SerializeField]
    private Text txtContent;
    [SerializeField]
    private Text txtOK;

    private string
        titleText = string.Empty,
        contentText = string.Empty,
        okText = string.Empty;

    /// <summary>
    /// Strings are fetched on every enable, not once, so each showing uses the current locale.
    /// </summary>
    void OnEnable() {

        titleText = LocaleManager.instance.GetLocaleString("txtAgeDeclimerHdr");
        contentText = LocaleManager.instance.GetLocaleString("txtAgeDeclimerMsg");
        okText = LocaleManager.instance.GetLocaleString("ok");

        txtTitle.text = titleText;
        txtContent.text = contentText;
        txtOK.text = okText;
    }

    public void OnButtonClick(Transform tapped_object) {

        // Nothing happens unless both the MainScreen component and the controller instance exist.
        if ((GameObject.Find("MainScreen").GetComponent<MainScreen>() != null) && (GameController.instance != null)) {
            GameObject.Find("MainScreen").GetComponent<MainScreen>().callRegionPopupNew();
            GameController.instance.DisableTouch();
            GameController.instance.AddButtonTouchEffect(tapped_object, true);
            GameController.instance.OnCloseButtonPressed(true);
        }
        
    }

    public void OnDisable() {
        // Runs however the popup is hidden.
        OrientationDetector.DoAllowLandscapeOrientation = true;
    }


}
