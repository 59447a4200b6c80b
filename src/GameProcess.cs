using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's run on the GamePlay screen (same object as GamePlay): the colours in play, the offset
/// between the board camera and the UI camera, and the moves or time counter text.
/// </summary>
public class GameProcess : MonoBehaviour
{
	public List<int> ColorComb = new List<int> ();
	public float boardCamDiffX;
	public float boardCamDiffY;
	public TextMesh moveortimeCounter;
	/// <summary>The level's result is being shown (a rescue clears it so the level can end again).</summary>
	public bool levelResultCalled;

	/// <summary>Restarts the idle hint on the board.</summary>
	public void StartHint ()
	{
		GetComponent<GamePlay> ().StartHint ();
	}
}
