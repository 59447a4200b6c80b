/*
 * Lays out a scrollable background for the current screen orientation. On enable it subscribes to
 * the static orientation event and applies the current orientation at once. Each change schedules
 * OnChangeOrientation 0.1 s later. In LandscapeLeft it freezes the parent ScrollRect and sizes
 * every listed object as a centred square scaled by the screen aspect. Any other orientation turns
 * the ScrollRect back on, stretches this rect vertically once, and sizes each object as a square
 * matching this rect's height.
 */
using UnityEngine;
using UnityEngine.UI;

public class Episode_BgSetter : MonoBehaviour
{
	RectTransform currentRect;

	public System.Collections.Generic.List<RectTransform> Objects=new System.Collections.Generic.List<RectTransform>();
	bool SetPosition;
	void OnEnable ()
	{

		currentRect = GetComponent<RectTransform> ();
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		// The current layout is applied straight away on enable, but still through the 0.1 s
		// Invoke, so the layout settles before it is read.
		OrientationDetector_OnOrientationChanged (OrientationDetector.instance.currentOrientation);
	}

	void OnChangeOrientation ()
	{
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			// Objects must hold at least one entry with a ScrollRect parent, or this throws; the
			// ScrollRect is turned on again in portrait.
			ScrollRect ScrollRect = Objects [0].GetComponentInParent<ScrollRect> ();
			ScrollRect.enabled = false;
			ScrollRect.StopMovement ();
			ScrollRect.velocity = Vector3.zero;
			foreach (var item in Objects) {
				item.anchorMin = new Vector2 (0.5f, 0.5f);
				item.anchorMax = new Vector2 (0.5f, 0.5f);
				item.pivot = new Vector2 (0.5f, 0.5f);
				// Example: at 1920x1080 the aspect is about 1.778, and 1.778 * 1136 truncates to
				// 2019, so each item becomes 2019x2019.
				float aspectRatio = (float)Screen.width / (float)Screen.height;
				int size = (int)(aspectRatio * 1136);
				item.sizeDelta = new Vector2 (size, size);
			}

		} else {
			Objects [0].GetComponentInParent<ScrollRect> ().enabled = true;
			// SetPosition is never reset, even in OnDisable, so this rect setup runs only on the
			// first non-landscape pass for this component.
			if (!SetPosition) {
				SetPosition = true;
				// X anchors are centred and Y anchors span 0 to 1, so a sizeDelta of (1024, 0)
				// gives a width of 1024 and the parent's full height. Zeroing the Y offsets keeps
				// that height exact.
				currentRect.anchorMax = new Vector2 (0.5f, 1);
				currentRect.anchorMin = new Vector2 (0.5f, 0);
				currentRect.pivot = new Vector2 (0.5f, 0.5f);
				currentRect.sizeDelta = new Vector2 (1024, 0);
				Vector2 offSetMax = new Vector2 (currentRect.offsetMax.x, 0);
				Vector2 offSetMin = new Vector2 (currentRect.offsetMin.x, 0);
				currentRect.offsetMax = offSetMax;
				currentRect.offsetMin = offSetMin;
				currentRect.anchoredPosition = Vector2.zero;
			}
			foreach (var item in Objects) {
				item.anchorMax = new Vector2 (0.5f, 0.5f);
				item.anchorMin = new Vector2 (0.5f, 0.5f);
				item.pivot = new Vector2 (0.5f, 0.5f);
				item.anchoredPosition = Vector2.zero;
				// Square items sized from this rect's height fill it vertically whatever the
				// screen height.
				item.sizeDelta = new Vector2 (currentRect.rect.height, currentRect.rect.height);
			}

		}
	}

	void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
	{
		// Invoke does not cancel earlier calls, so each event inside the 0.1 s window schedules
		// its own relayout.
		Invoke ("OnChangeOrientation", 0.1f);
	}

	void OnDisable ()
	{
		// Matches the subscription in OnEnable so the static event stops calling a disabled
		// instance.
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}

}
