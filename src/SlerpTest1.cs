using UnityEngine;

/// <summary>
/// Flies its object from one point to another in one second (the rainbow's butterflies flying to
/// their targets; GamePlay waits that second before powering them up).
/// </summary>
public class SlerpTest1 : MonoBehaviour
{
	Vector3 from, to;
	float t = 1f;

	public void startAnimation (Vector3 from, Vector3 to)
	{
		this.from = from;
		this.to = to;
		t = 0f;
	}

	void Update ()
	{
		if (t >= 1f)
			return;
		t = Mathf.Clamp01 (t + Time.deltaTime);
		transform.position = Vector3.Lerp (from, to, t);
	}
}
