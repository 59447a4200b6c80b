/*
 * Sets the CanvasScaler on the same GameObject so that its width/height match suits the screen
 * shape. OnEnable subscribes to OrientationDetector.OnOrientationChanged and then measures the
 * screen once. That measurement sets Constants.DeviceTall and Constants.SquareDevice. Later
 * orientation events reuse DeviceTall and do not measure the screen again.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScaleSetter : MonoBehaviour
{
    float CurrentAspectRatio = 1.5f;
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
        CalculateResolution();
    }

    /// <summary>
    /// The ratio is always long side over short side, so 1920x1080 and 1080x1920 both give about
    /// 1.78. An exactly square screen matches neither branch and changes nothing. Both flags are
    /// only ever set to true here.
    /// </summary>
    private void CalculateResolution()
    {
        if (Screen.width > Screen.height)
        {
            CurrentAspectRatio = ((float)Screen.width / (float)Screen.height);

            if (CurrentAspectRatio > 1.9f)
            {
                Constants.DeviceTall = true;
            }
            if (CurrentAspectRatio < 1.4f)
            {
                Constants.SquareDevice = true;
            }
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.8f;
        }
        else if (Screen.height > Screen.width)
        {
            CurrentAspectRatio = ((float)Screen.height / (float)Screen.width);
            if (CurrentAspectRatio > 1.9f)
            {
                Constants.DeviceTall = true;
            }
            if (CurrentAspectRatio < 1.4f)
            {
                Constants.SquareDevice = true;
            }
            // A tall portrait screen, such as 1080x2340 with a ratio of about 2.17, matches width
            // (0). Any other portrait screen matches height (1).
            if (!Constants.DeviceTall)
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            }
            else
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            }
        }
    }

    /// <summary>
    /// This handler depends on DeviceTall already having been set by CalculateResolution in
    /// OnEnable.
    /// </summary>
    private void OrientationDetector_OnOrientationChanged(ScreenOrientation orientation)
    {
        // Both landscape orientations get the landscape value; every other orientation gets the
        // portrait values.
        if (orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight)
        {
            GetComponent<CanvasScaler>().matchWidthOrHeight = 0.8f;
        }
        else
        {
            if (!Constants.DeviceTall)
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 1f;
            }
            else
            {
                GetComponent<CanvasScaler>().matchWidthOrHeight = 0f;
            }
        }
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
    }
}
