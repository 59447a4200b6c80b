using UnityEngine;

/// <summary>
/// Keeps a tutorial's dialog or button at its place for the screen's orientation: landscapePosition
/// in LandscapeLeft, potraitPosition otherwise, set again each time OrientationDetector reports a turn.
/// </summary>
public class HelpOrientationPosChanges : MonoBehaviour
{
	public Vector3 potraitPosition;
	public Vector3 landscapePosition;

	void OnEnable ()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
	}

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}

	void OnOrientationChanged (ScreenOrientation orientation)
	{
		transform.localPosition = orientation == ScreenOrientation.LandscapeLeft ? landscapePosition : potraitPosition;
	}
}
