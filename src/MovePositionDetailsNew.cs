/*
 * A serializable pair of a transform and a factor that scales how far it moves per scroll.
 */
using UnityEngine;

[System.Serializable]
public class MovePositionDetailsNew
{


	public Transform ObjectToMove;
	public float MoveFactor;

	public MovePositionDetailsNew ()
	{

	}

	public MovePositionDetailsNew (Transform _objectToMove, float _moveFactor)
	{
		this.ObjectToMove = _objectToMove;
		this.MoveFactor = _moveFactor;
	}



}
