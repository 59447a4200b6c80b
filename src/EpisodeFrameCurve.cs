using DG.Tweening;
using UnityEngine;

/// <summary>
/// Carries the map marker (MovingObject) from its node to another node of the same container along
/// an arc.
/// </summary>
public class EpisodeFrameCurve : MonoBehaviour
{
	/// <summary>Seconds the marker takes to reach the next node.</summary>
	public float delay = 1.5f;

	public void TransitObject (GameObject target)
	{
		Vector3 from = transform.localPosition;
		Vector3 to = target.transform.localPosition;
		DOTween.To (() => 0f, t => transform.localPosition = Vector3.Lerp (from, to, t) + new Vector3 (0f, 400f * t * (1f - t), 0f), 1f, delay);
	}
}
