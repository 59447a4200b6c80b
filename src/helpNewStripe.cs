/*
 * Runs a two-stage in-game tutorial on the board owned by the GamePlay component on the same
 * object. Start dims the board with a translucent backdrop and brings five cells and their candies
 * forward in z, each with a mask at its position. It animates a hand between cells [1][3] and
 * [2][3] and removes the colliders of neighbouring cells. finish1Start2 restores that layout, then
 * either ends the help on a skip or runs Start2, which builds a second overlay around cell [2][3].
 * finish2Start3 restores stage two and schedules finishThisHelp. Shared state is helpRoot, which
 * holds every overlay object, ccms.helpNewStripeStage, which picks the teardown on skip, and
 * GamePlay.instance.skipHelp.
 */
using UnityEngine;
using System.Collections;
using System;

public class helpNewStripe : MonoBehaviour
{
	/// <summary>
	/// Scratch reference, reassigned for each cell visited; only the last assignment is kept.
	/// </summary>
	private Transform block;
	private Transform candy;
	private GameObject maskBg;
	private GameObject helpRoot;
	private GamePlay ccms;
	/// <summary>
	/// Kept separately from block because it and block2 are the two endpoints handed to HandAnim.
	/// </summary>
	private Transform block1;
	private Transform block2;
	private Camera boardCam;

	/// <summary>
	/// Gate for the device back button; it is cleared after one use so a back press can end the
	/// help only once.
	/// </summary>
	private bool canPressBack = false;

	// Use this for initialization
	void Start ()
	{
		// The board camera is used later to turn touch positions into rays for hit-testing the
		// skip button.
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
		ccms = transform.GetComponent<GamePlay> ();
		helpRoot = new GameObject ("helpNewStripe");
		// Every overlay object is parented under helpRoot, so destroying its children or helpRoot
		// itself removes the whole overlay in one place.
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3 (0, 0, -0.3f);
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		// The collider on the full-screen backdrop catches touches that would otherwise reach
		// cells behind it.
		blackBg.AddComponent<BoxCollider2D> ();
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer> ();
		// Keeps the prefab's RGB and only sets alpha to 0.6, giving a partial dim.
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.6f);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);

		// Each highlighted cell follows the same pattern: block to z -2, candy to -2.5, and a mask
		// at the block's x,y at z -5.5. The backdrop sits at -6, the dialog at -7.6, and the hand
		// and skip button at -8.
		block1 = ccms._BlockList [1] [3]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2f);
		candy = ccms._BlockList [1] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		// maskBg is overwritten for each cell; the masks stay alive only as children of helpRoot.
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		GameObject hand = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		// The hand sits a quarter unit right of and below the cell's centre, e.g. a cell at (1.5,
		// 0.75) gives a hand at (1.75, 0.5, -8).
		hand.transform.localPosition = new Vector3 (block1.localPosition.x + 0.25f, block1.localPosition.y - 0.25f, -8f);

		block2 = ccms._BlockList [2] [3]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2f);
		candy = ccms._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList [2] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList [2] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Removing these colliders makes the surrounding cells [2][1], [2][2], [2][4], [0][3],
		// [1][2], [1][4] and [3][3] untouchable during stage one. finish1Start2 adds them back at
		// 0.75 by 0.75.
		block = ccms._BlockList [2] [1]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [2] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [2] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [0] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [1] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.parent = helpRoot.transform;

		// Both positions are stored on the component; the current orientation picks the initial
		// one below.
		helpDialog.AddComponent<HelpOrientationPosChanges> ().potraitPosition = new Vector3 (0, 3f, -7.6f);
		helpDialog.GetComponent<HelpOrientationPosChanges> ().landscapePosition = new Vector3 (0, -2.2f, -7.6f);

		// Only LandscapeLeft counts as landscape here; every other orientation, LandscapeRight
		// included, gets the portrait position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.localPosition = new Vector3 (0, -2.2f, -7.6f);
		} else {
			helpDialog.transform.localPosition = new Vector3 (0, 3f, -7.6f);
		}

		helpDialog.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (600, 180);
		TextMesh helpText = helpDialog.transform.Find ("HelpText").GetComponent<TextMesh> ();
		helpText.transform.localPosition = new Vector3 (0.75f, helpText.transform.localPosition.y, helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText> ();
		helpText.gameObject.GetComponent<LocaleText> ().SetLocaleTextID ("help21", 4f);
		helpText.characterSize = 0.095f;
		Transform girl = helpDialog.transform.Find ("girl");
		girl.localPosition = new Vector3 (-2.4f, 0.27f, girl.localPosition.z);
		// The offsets passed match the +0.25/-0.25 offset the hand was placed with, for both
		// endpoints.
		gameObject.AddComponent<HandAnim> ().StartHandAnim (block1, block2, hand, 0.25f, -0.25f, 0.25f, -0.25f);

		// SkipButton
		if (Constants.SquareDevice) {	
			GenerateSkipButton (new Vector3 (0, -3.3f, -8f), new Vector3 (0f, -3.6f, -8f));
		} else {
			GenerateSkipButton (new Vector3 (0, -3.3f, -8f), new Vector3 (4.2f, -2.8f, -8f));
		}
		// Input is re-enabled only after the overlay and colliders are set up.
		ccms.EnableGameInput ();
	}
		
    /// <summary>
    /// The prefab must already carry HelpOrientationPosChanges, since it is read with GetComponent
    /// and not added. The button is parented to this object rather than helpRoot, so clearing
    /// helpRoot's children leaves it alive; teardown code finds and destroys it by the name set
    /// here.
    /// </summary>
    private void GenerateSkipButton(Vector3 potraitPos, Vector3 landscapePos)
    {
	    GameObject skipButton = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/SkipButton"));
	    skipButton.name = "SkipButton";
	    skipButton.transform.parent = transform;
	    skipButton.transform.GetComponent<HelpOrientationPosChanges>().potraitPosition = potraitPos;
	    skipButton.transform.GetComponent<HelpOrientationPosChanges>().landscapePosition = landscapePos;

	    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
	    {
		    skipButton.transform.localPosition = landscapePos;
	    }
	    else
	    {
		    skipButton.transform.localPosition = potraitPos;
	    }				
	// The label is localised with "txt_skip".
	Transform skipText = skipButton.transform.Find ("Text");
	skipText.gameObject.AddComponent<LocaleText> ();
	skipText.GetComponent<LocaleText> ().SetLocaleTextID ("txt_skip", 0);
    }

	/// <summary>
	/// Ends stage one. It clears the overlay and skip button and puts the five lifted cells and
	/// candies back at z 0. It restores the seven colliders removed in Start, then either finishes
	/// the whole help or starts stage two depending on skipHelp.
	/// </summary>
	public void finish1Start2 ()
	{
		// Destroy is deferred to the end of the frame, so the children are still present while
		// this method runs.
		foreach (Transform item in helpRoot.transform) {
			Destroy (item.gameObject);
		}			
		//normalize the block and candy position
		if (transform.Find ("SkipButton")) {			
			Destroy (transform.Find ("SkipButton").gameObject);
		}			
		block = ccms._BlockList [1] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [1] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);	
		block = ccms._BlockList [2] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);	

		block = ccms._BlockList [2] [1]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [1]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);	

		block = ccms._BlockList [2] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [2] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [2] [1]._Block;
		// The added colliders are sized 0.75 by 0.75 rather than left at the default size chosen
		// from the sprite.
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [2] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [2] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [0] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [1] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [1] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// if skip help button press
		if (GamePlay.instance.skipHelp) {
			GameController.instance.DisableTouchForDelay (0.6f);
			ccms.helpNewStripeStage = 0;
			Invoke ("finishThisHelp", 0.5f);
		} else 
			StartCoroutine ("Start2"); 
	}
	

	/// <summary>
	/// Waits frame by frame until the board reports it can be swiped, then holds input off for one
	/// more second before building stage two.
	/// </summary>
	IEnumerator Start2 ()
	{
		ccms.DisableGameInput ();
		while (!ccms.canBeSwiped()) {
			yield return null;	
		}
		ccms.DisableGameInput ();
		yield return new WaitForSeconds (1f);
		ccms.EnableGameInput ();

		// Stage two reuses helpRoot, which finish1Start2 emptied but did not destroy.
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D> ();
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer> ();
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.6f);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);

		block = ccms._BlockList [2] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		GameObject hand = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HandAnimMove"));
		hand.transform.parent = helpRoot.transform;
		// Unlike stage one, the hand is offset only in x (+0.25), with the cell's y unchanged.
		hand.transform.localPosition = new Vector3 (block.localPosition.x + 0.25f, block.localPosition.y, -8f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		// The portrait y is the cell's world y plus 2.4, assigned as a local position; e.g. a
		// world y of -0.5 gives a dialog y of 1.9.
		helpDialog.AddComponent<HelpOrientationPosChanges> ().potraitPosition = new Vector3 (0, block.transform.position.y + 2.4f, -7.6f);
		helpDialog.GetComponent<HelpOrientationPosChanges> ().landscapePosition = new Vector3 (-3.42f, 0, -7.6f);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.localPosition = new Vector3 (-3.42f, 0, -7.6f);	
		} else {
			helpDialog.transform.localPosition = new Vector3 (0, block.transform.position.y + 2.4f, -7.6f);	
		}
		helpDialog.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (545, 330);
		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		TextMesh helpText = helptextObj.GetComponent<TextMesh> ();
		Transform girl = helpDialog.transform.Find ("girl");
		// The stage-two box hides the character sprite and shows the line and circle children
		// instead.
		girl.gameObject.SetActive (false);

		helpText.transform.localPosition = new Vector3 (0.06f, -0.56f, helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText> ();
		helpText.gameObject.GetComponent<LocaleText> ().SetLocaleTextID ("help22", 5f);
		// For the ZHtr locale a copy of the help text is added with "help23", and the circle is
		// shifted left to x -1.76 instead of 0.
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.ZHtr) {
			// Instantiate copies the existing text object, so the copy starts with the same
			// components, including the LocaleText added just above.
			GameObject helptextObj1 = Instantiate(helptextObj);
			helptextObj1.transform.parent = helpDialog.transform;
			TextMesh helpText1 = helptextObj1.GetComponent<TextMesh> ();
			helpText1.transform.localPosition = new Vector3 (0.43f, 0.85f, -0.02f);
			helpText1.gameObject.AddComponent<LocaleText> ();
			helpText1.gameObject.GetComponent<LocaleText> ().SetLocaleTextID ("help23", 0f);
		}
		GameObject line = helpDialog.transform.Find ("line").gameObject;
		line.SetActive (true);
		line.transform.localPosition = new Vector3 (-0.02f, 0.22f, line.transform.localPosition.z);
		line.transform.localScale = new Vector3 (0.8f, 1f, 1f);
		GameObject circle = helpDialog.transform.Find ("circle").gameObject;
		circle.SetActive (true);
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.ZHtr) {
			circle.transform.localPosition = new Vector3 (-1.76f, 0.87f, circle.transform.localPosition.z);
		} else {
			circle.transform.localPosition = new Vector3 (0, 0.87f, circle.transform.localPosition.z);
		}
		GameObject Candy = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/Candy_1"));
		tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite> ();
		// The sprite is chosen by name from the prefab's sprite collection, and z -0.01 puts it
		// just in front of the circle.
		CandySprite.spriteId = CandySprite.GetSpriteIdByName ("Candy_1_Stripe_Up");
		Candy.transform.parent = circle.transform;
		Candy.transform.localPosition = new Vector3 (0, 0, -0.01f);

		// Only the four neighbours of cell [2][3] lose their colliders in stage two; finish2Start3
		// restores exactly these four.
		block = ccms._BlockList [1] [3]._Block;	
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [2] [2]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [2] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		block = ccms._BlockList [3] [3]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		// SkipButton
		GenerateSkipButton (new Vector3 (0, -3.3f, -8f), new Vector3 (0f, -2.5f, -8f));
	}

	/// <summary>
	/// Ends stage two. It clears the overlay and skip button, resets cell [2][3] to z 0, restores
	/// the four colliders, and schedules finishThisHelp with the same 0.6 s / 0.5 s timing as the
	/// skip path.
	/// </summary>
	public void finish2Start3 ()
	{
		// Unlike the other teardown paths, this one tolerates helpRoot being null.
		if (helpRoot != null) {
			foreach (Transform item in helpRoot.transform) {
				Destroy (item.gameObject);
			}		
		}	
		//normalize the block and candy position
		if (transform.Find ("SkipButton")) {			
			Destroy (transform.Find ("SkipButton").gameObject);
		}				
		block = ccms._BlockList [2] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList [2] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0);

		block = ccms._BlockList [1] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [2] [2]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [2] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [3] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		GameController.instance.DisableTouchForDelay (0.6f);
		ccms.helpNewStripeStage = 0;
		Invoke ("finishThisHelp", 0.5f);
	}

	/// <summary>
	/// Subscriptions are paired with OnDisable, which also runs when finishThisHelp destroys this
	/// component.
	/// </summary>
	void OnEnable ()
	{
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
		GameController.OnDeviceBackPressed += GameController_OnDeviceBackPressed;
	}

	void OnDisable ()
	{
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
		// Clearing skipHelp here means a later help sequence starts without the skip flag set.
		GamePlay.instance.skipHelp = false;
		GameController.OnDeviceBackPressed -= GameController_OnDeviceBackPressed;
	}

	void GameController_OnDeviceBackPressed ()
	{
		// Besides the one-shot flag, a back press is ignored while the game is paused or when ccms
		// reports the help as off.
		if (canPressBack == true && !GameController.instance.isGamePaused && ccms.helpIsOn == true) {
			GameController.instance.DisableTouchForDelay (0.6f);
			ccms.helpNewStripeStage = 0;
			Invoke ("finishThisHelp", 0.5f);
			canPressBack = false;
		}
	}

	void OnTouchUpEvent (Vector2 pos)
	{
		Ray mouseRay = boardCam.ScreenPointToRay(pos);
		// The 2D ray cast follows the camera ray for up to 10 units and hits only layer 8.
		RaycastHit2D hit = Physics2D.Raycast (mouseRay.origin, mouseRay.direction, 10, 1 << 8);

		// Check if this touch is for skip button
		if (hit.collider != null && hit.transform.name.Equals("SkipButton"))
		{
			// The name check restricts the response to the skip button; other hits on layer 8 are
			// ignored.
			if (GameController.instance.isTouchAvailable() && !GameController.instance.isGamePaused)
			{
				GameController.instance.DisableTouchForDelay(0.6f);
				ccms.DisableGameInput();
				GameController.instance.AddButtonTouchEffect(hit.transform, true);
				GamePlay.instance.skipHelp = true;
				// The 0.5 s delay leaves time for the button touch effect before the overlay is
				// torn down; skipHelp is set now so code running in between already sees the skip.
				Invoke("OnSkipButtonPress", 0.5f);
			}
		}	
	}

	/// <summary>
	/// Dispatches to the teardown for the current stage. With skipHelp true, finish1Start2 finishes
	/// the help instead of starting Start2. For stage 0 or any other value, only the overlay and
	/// button are cleared before the stage is reset and input re-enabled.
	/// </summary>
	private void OnSkipButtonPress ()
	{		
		GamePlay.instance.skipHelp = true;
		foreach (Transform item in helpRoot.transform) {			
			Destroy (item.gameObject);	
		}				
		if (ccms.helpNewStripeStage == 2) {
			finish2Start3();
		} else if (ccms.helpNewStripeStage == 1) {
			finish1Start2();
		}

		// The button may already have been removed by the stage teardown; the Find guard covers
		// both cases.
		if (transform.Find ("SkipButton")) {			
			Destroy (transform.Find ("SkipButton").gameObject);
		}		
		ccms.helpNewStripeStage = 0;
		ccms.EnableGameInput();
	}

	/// <summary>
	/// Final step: starts hints, destroys the overlay root with all its children, marks help as
	/// off, and removes this component, which unsubscribes its event handlers through OnDisable.
	/// </summary>
	public void finishThisHelp ()
	{
        ccms.StartHint ();
		
		Destroy (helpRoot);
		ccms.helpIsOn = false;
		Destroy (transform.GetComponent<helpNewStripe> ());
	}
}
