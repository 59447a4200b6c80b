using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the bottom panel while objA is at or below objB plus a small margin, checked every physics
/// step.
/// </summary>
public class Tournament_PlayerContent : MonoBehaviour {
	
	[SerializeField] private Transform objA;
	[SerializeField] private Transform objB;
	[SerializeField] private Transform BottomPanel;
	[SerializeField] private RectTransform DragContent;

	private Vector2 initialSize;
	private float disctance = 0.4f;
	void Awake () {
		// Sizes are restored from the value taken once on wake, before any extra 100 is applied,
		// so a disable and enable while enlarged does not build it up.
		initialSize = DragContent.sizeDelta;
	}

	void OnEnable () {
		StartCoroutine(CheckVisibility());
	}
	
	private IEnumerator CheckVisibility()
	{
		while (true)
		{
			// Compares world positions, so the 0.4 margin is in world units.
			if (objA.position.y <= objB.position.y+disctance)
			{
				BottomPanel.gameObject.SetActive(true);
				DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y);
			}
			else
			{
				BottomPanel.gameObject.SetActive(false);
				DragContent.sizeDelta = new Vector2(initialSize.x, initialSize.y+100);
			}
			yield return new WaitForFixedUpdate();
		}
	}
}
