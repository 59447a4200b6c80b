using UnityEngine;

/// <summary>
/// Moves a tutorial's hand from one cell to another and again, over and over, to show the swipe the
/// player is asked to make. The hand sits under the tutorial's overlay, whose origin is the board's, so
/// each end is a cell's local position plus an offset, at z -8. A later stage calls StartHandAnim
/// again with its own cells and hand; once the hand object is destroyed (the overlay is cleared) the
/// movement stops. It runs in real time, so a tutorial that stops time still shows the hand moving.
/// </summary>
public class HandAnim : MonoBehaviour
{
	// One swipe takes Duration seconds, then the hand rests at the end for Rest seconds.
	const float Duration = 0.8f;
	const float Rest = 0.4f;

	GameObject hand;
	Vector3 from, to;
	float startTime;

	public void StartHandAnim (Transform fromBlock, Transform toBlock, GameObject hand, float fromOffsetX, float fromOffsetY, float toOffsetX, float toOffsetY)
	{
		this.hand = hand;
		from = new Vector3 (fromBlock.localPosition.x + fromOffsetX, fromBlock.localPosition.y + fromOffsetY, -8f);
		to = new Vector3 (toBlock.localPosition.x + toOffsetX, toBlock.localPosition.y + toOffsetY, -8f);
		startTime = Time.realtimeSinceStartup;
		hand.transform.localPosition = from;
	}

	void Update ()
	{
		if (hand == null)
			return;
		float t = (Time.realtimeSinceStartup - startTime) % (Duration + Rest);
		hand.transform.localPosition = Vector3.Lerp (from, to, Mathf.Clamp01 (t / Duration));
	}
}
