using UnityEngine;

/// <summary>
/// A tutorial's dialog box (HelpBox, HelpBox2). It opens by growing from nothing to its scale: the
/// view's own scale, or with OverwriteAniamtions the scale the tutorial gives for the orientation
/// (OrigionalScale in portrait, LandscapeScale in LandscapeLeft), which it also takes when the screen
/// turns. With UpdatePosition it moves to PortraitPosition or LandScapePosition on a turn, measured
/// from the gameplay camera's x and y when UpdateToCameraPosition is set.
/// </summary>
public class helpBox : MonoBehaviour
{
	public bool OverwriteAniamtions;
	public bool UpdatePosition;
	public bool UpdateToCameraPosition;
	public Vector3 OrigionalScale = Vector3.one;
	public Vector3 LandscapeScale = Vector3.one;
	public Vector3 PortraitPosition;
	public Vector3 LandScapePosition;

	void Start ()
	{
		Vector3 scale = OverwriteAniamtions ? ScaleFor (OrientationDetector.instance.currentOrientation) : transform.localScale;
		transform.localScale = new Vector3 (0f, 0f, scale.z);
		iTween.ScaleTo (gameObject, iTween.Hash ("x", scale.x, "y", scale.y, "time", 0.3f, "ignoretimescale", true));
	}

	void OnEnable ()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
	}

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}

	Vector3 ScaleFor (ScreenOrientation orientation)
	{
		return orientation == ScreenOrientation.LandscapeLeft ? LandscapeScale : OrigionalScale;
	}

	void OnOrientationChanged (ScreenOrientation orientation)
	{
		if (OverwriteAniamtions)
			transform.localScale = ScaleFor (orientation);
		if (UpdatePosition) {
			Vector3 position = orientation == ScreenOrientation.LandscapeLeft ? LandScapePosition : PortraitPosition;
			GameObject cam = GameObject.Find ("Camera-Gameplay");
			if (UpdateToCameraPosition && cam != null)
				position = new Vector3 (cam.transform.position.x + position.x, cam.transform.position.y + position.y, position.z);
			transform.localPosition = position;
		}
	}
}
