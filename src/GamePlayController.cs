using UnityEngine;

/// <summary>
/// The gameplay screen's controller. GamePlayRoot is the object that holds GamePlay and the board;
/// the tutorials put their overlays under it.
/// </summary>
public class GamePlayController : MonoBehaviour
{
	public static GamePlayController instance;
	public GameObject GamePlayRoot;

	void Awake ()
	{
		instance = this;
	}
}
