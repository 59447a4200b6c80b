using UnityEngine;

/// <summary>
/// The boss levels' joker (GamePlay.joker). A rescue resets it: it is shown again so it can act
/// after the extra moves.
/// </summary>
public class jokerScript : MonoBehaviour
{
	public void resetJoker ()
	{
		gameObject.SetActive (true);
	}
}
