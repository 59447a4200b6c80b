using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A popup's opening and closing: it grows in when shown and shrinks away when removed, unless
/// doAddRemoveTransition is off, then leaves the window stack. Buttons are the popup's animated
/// buttons.
/// </summary>
public class WindowTransition : MonoBehaviour
{
	public bool doAddRemoveTransition = true;
	public List<Transform> Buttons = new List<Transform> ();

	void OnEnable ()
	{
		if (doAddRemoveTransition) {
			transform.localScale = Vector3.zero;
			transform.DOScale (Vector3.one, 0.2f);
		}
	}

	public void RemoveThisWindow ()
	{
		if (doAddRemoveTransition)
			transform.DOScale (Vector3.zero, 0.2f).OnComplete (Close);
		else
			Close ();
	}

	void Close ()
	{
		if (GameController.instance.PeekWindow () == gameObject)
			GameController.instance.PopWindow ();
		else
			Destroy (gameObject);
	}
}
