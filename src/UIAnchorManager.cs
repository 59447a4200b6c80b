/*
 * Holds the current screen width and height on one static instance: Awake publishes the instance
 * and reads Screen's size, and while the component is enabled it rereads the size whenever
 * OrientationDetector raises an orientation change.
 */
using UnityEngine;

/// <summary>The screen size that UIAnchorSetter_spot places its elements against.</summary>
public class UIAnchorManager : MonoBehaviour
{
	public static UIAnchorManager instance;
	public float screenWidth;
	public float screenHeight;

	public static void CreateInstance ()
	{
		new GameObject ("UIAnchorManager").AddComponent<UIAnchorManager> ();
	}

	void Awake ()
	{
		instance = this;
		UpdateScreenSize (Screen.orientation);
	}

	void OnEnable ()
	{
		OrientationDetector.OnOrientationChanged += UpdateScreenSize;
	}

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= UpdateScreenSize;
	}

	void UpdateScreenSize (ScreenOrientation orientation)
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
	}
}
