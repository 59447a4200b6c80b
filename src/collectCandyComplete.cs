using UnityEngine;

/// <summary>
/// The one parameter of a flying piece's iTween oncomplete callback: the piece, the object it flies
/// to, and a third object to finish with it (may be null).
/// </summary>
public class collectCandyComplete
{
	public GameObject candy;
	public Transform target;
	public GameObject other;

	public collectCandyComplete (GameObject candy, Transform target, GameObject other)
	{
		this.candy = candy;
		this.target = target;
		this.other = other;
	}
}
