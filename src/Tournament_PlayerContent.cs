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
	void OnEnable () {
		// Sizes are restored from the value taken on enable, so the extra 100 never builds up.
		initialSize = DragContent.sizeDelta;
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
