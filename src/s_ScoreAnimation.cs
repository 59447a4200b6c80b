using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A result screen's score label: DoAnimation counts its Text up from 0 to Score over a second.
/// </summary>
public class s_ScoreAnimation : MonoBehaviour
{
	public int Score;
	public float duration = 1f;

	public void DoAnimation ()
	{
		StopCoroutine ("CountUp");
		StartCoroutine ("CountUp");
	}

	IEnumerator CountUp ()
	{
		Text label = GetComponent<Text> ();
		for (float t = 0f; t < duration; t += Time.deltaTime) {
			label.text = Mathf.RoundToInt (Score * t / duration).ToString ();
			yield return null;
		}
		label.text = Score.ToString ();
	}
}
