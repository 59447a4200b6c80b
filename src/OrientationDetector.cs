using System;
using UnityEngine;

/// <summary>
/// Follows the device's orientation and tells the screens when it changes. Landscape is followed
/// only while it is allowed.
/// </summary>
public class OrientationDetector : MonoBehaviour
{
	public static OrientationDetector instance;
	public static bool DoAllowLandscapeOrientation = true;
	public static event Action<ScreenOrientation> OnOrientationChanged;

	public ScreenOrientation currentOrientation = ScreenOrientation.Portrait;

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		ScreenOrientation orientation = Screen.orientation;
		if (orientation != currentOrientation && (DoAllowLandscapeOrientation || orientation == ScreenOrientation.Portrait)) {
			currentOrientation = orientation;
			if (OnOrientationChanged != null)
				OnOrientationChanged (currentOrientation);
		}
	}

	/// <summary>Allows (or stops) following the device into landscape.</summary>
	public void UnlockOrientation (bool allowLandscape)
	{
		DoAllowLandscapeOrientation = allowLandscape;
	}
}
