/*
 * Drives parallax for layered backgrounds. OnValueChange takes this rect's vertical movement since
 * the last call and, in LandscapeLeft only, shifts each listed object by that delta times its
 * MoveFactor. Other orientations snap them to zero. An orientation change disables the parent
 * ScrollRect. Outside portrait it is re-enabled after 0.3 s, once startpos has been reset so the
 * first delta starts from zero.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;

public class Scrolling_Event : MonoBehaviour
{
	float smotthing_factor = 1;
	float startpos;
	float offset;
	float yPos;
	float lastpos;
	float newpos;
	bool isScrolling;
	bool UpdateOffset;
	[SerializeField]
	public List<MovePositionDetailsNew> objectDetails=new List<MovePositionDetailsNew>();
	RectTransform currentObj;
	float scrollDirection = -1.0f;
	Rect uvRect_front = new Rect (0,0,27,0.98f);
	Rect uvRect_back = new Rect (0,0,23,0.98f);

	void Awake ()
	{
		startpos = GetComponent<RectTransform> ().anchoredPosition.y;
		currentObj = GetComponent<RectTransform> ();
	}

	void OnEnable ()
	{
		// A NaN X position, which can follow a degenerate layout, is reset to zero before it is
		// used.
		if (float.IsNaN (currentObj.anchoredPosition.x))
			currentObj.anchoredPosition3D = Vector3.zero;
		yPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;
		OrientationDetector_OnOrientationChanged (OrientationDetector.instance.currentOrientation);
	}

	void OrientationDetector_OnOrientationChanged (ScreenOrientation orientation)
	{
		if (orientation == ScreenOrientation.Portrait) {
			transform.parent.GetComponent<ScrollRect> ().enabled = false;
		} else {
			transform.parent.GetComponent<ScrollRect> ().enabled = false;
			// The 0.3 s wait lets the layout settle before the scroll baseline is reset.
			Invoke ("EnableScrollRect", 0.3f);

		}
	}

	void EnableScrollRect ()
	{
		// Resetting startpos to the current position makes newpos 0, so the layout change itself
		// causes no parallax jump.
		startpos = GetComponent<RectTransform> ().anchoredPosition.y;
		yPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
		newpos = GetComponent<RectTransform> ().anchoredPosition.y - startpos;
		transform.parent.GetComponent<ScrollRect> ().enabled = true;
	}

	void OnDisable ()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;
	}

	public void OnValueChange (Vector2 pos)
	{
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {

			yPos = Mathf.Abs (GetComponent<RectTransform> ().anchoredPosition.y);
			// Example: startpos 100 and a current Y of 130 give a newpos of 30. A MoveFactor of
			// 0.5 shifts that object up by 15.
			newpos = GetComponent<RectTransform> ().anchoredPosition.y - startpos;
			// The direction compares absolute positions, so it reflects distance from the origin,
			// not the sign of the movement.
			if (yPos > lastpos) {

				scrollDirection = 1.0f;
			} else {
				scrollDirection = -1.0f;
			}
			foreach (var item in objectDetails) {
				float newY =  item.ObjectToMove.transform.GetComponent<RectTransform> ().anchoredPosition.y + newpos * item.MoveFactor * smotthing_factor;
				item.ObjectToMove.GetComponent<RectTransform> ().anchoredPosition = new Vector3 (item.ObjectToMove.transform.GetComponent<RectTransform> ().anchoredPosition.x, newY);
			}
			// Moving the baseline forward makes the next call apply only the movement since this
			// one.
			startpos = GetComponent<RectTransform> ().anchoredPosition.y;
			// Cancelling first resets the 0.1 s timer on every change, so OnScrollEnd runs only
			// once scrolling has paused.
			CancelInvoke ("OnScrollEnd");
			Invoke ("OnScrollEnd", 0.1f);
			lastpos = yPos;

		} else {
			foreach (var item in objectDetails) {
				// Outside LandscapeLeft every layer is snapped back to the origin instead of
				// following the scroll.
				item.ObjectToMove.GetComponent<RectTransform> ().anchoredPosition=Vector2.zero;
			} 

		}
	}

	void OnScrollEnd ()
	{
		isScrolling = false;
	}
}
