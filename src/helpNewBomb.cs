/*
 * Runs a two-step tutorial over the match board held by the GamePlay component on the same
 * GameObject. Start dims the board, raises six board cells above the dim layer with a mask over
 * each, strips colliders from nearby cells, and animates a hand between cells [0][5] and [1][5].
 * finish1Start2 undoes that setup and, unless help is being skipped, starts the Start2 coroutine,
 * which waits for the board to settle and builds a second overlay around cell [3][5];
 * finish2Start3 undoes that step. The skip button dispatches on ccms.helpNewBombStage to one of
 * those undo methods, while the back button calls finishThisHelp directly. finishThisHelp destroys
 * the overlay container and then this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class helpNewBomb : MonoBehaviour
{
	/// <summary>
	/// Scratch reference reused for whichever cell is being raised, stripped or restored, so it
	/// keeps no meaning from one step to the next.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Scratch reference to the candy of the cell currently being handled, reused in the same way
	/// as block.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; every mask is parented to helpRoot, so clearing
	/// helpRoot's children removes all of them.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Container for all overlay objects: backdrops, masks, hands and dialogs. The skip button is
	/// parented to this transform instead, so each cleanup removes it separately.
	/// </summary>
	private GameObject helpRoot;
	/// <summary>
	/// GamePlay on the same GameObject; supplies the board cells through _BlockList[i][j], the
	/// stage counter and the input switches.
	/// </summary>
	private GamePlay ccms = null;

	/// <summary>
	/// Endpoints of the first step's hand animation, cells [0][5] and [1][5].
	/// </summary>
	private Transform block1;
	private Transform block2;
	/// <summary>
	/// Found by name in Start; OnTouchUpEvent casts every touch ray through this camera.
	/// </summary>
	private Camera boardCam;
	/// <summary>
	/// Back-button gate; the handler clears it after acting, so a single press schedules
	/// finishThisHelp at most once.
	/// </summary>
	private bool canPressBack;

	void Start ()
	{
		// Needs a GameObject named exactly "Camera-Gameplay" to exist when Start runs;
		// GameObject.Find returns null otherwise, and GetComponent would then throw.
		boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
		ccms = transform.GetComponent<GamePlay>();

		// Placed at local z -0.3 under GamePlayRoot, so every overlay z value below is offset by
		// that amount.
		helpRoot = new GameObject ("helpNewBomb");
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3 (0, 0, -0.3f);

		// background
		GameObject blackBg0 = (GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg0.transform.parent = helpRoot.transform;
		// The collider gives the backdrop a hit area of its own for 2D physics queries.
		blackBg0.AddComponent<BoxCollider2D>();
		SpriteRenderer sr0 = blackBg0.GetComponent<SpriteRenderer>();
		// Keeps the prefab's RGB values and replaces only alpha, with 0.6.
		sr0.color = new Color(sr0.color.r,sr0.color.g,sr0.color.b, 0.6f);
		blackBg0.transform.localPosition = new Vector3 (blackBg0.transform.localPosition.x, blackBg0.transform.localPosition.y, -6f); 

		//
		block1 = ccms._BlockList [0] [5]._Block;
		// Layering used throughout: cell at z -2, candy at -2.5, mask at -5.5, backdrop at -6,
		// dialog at -7.6, hand and skip button at -8. finish1Start2 returns every raised cell and
		// candy to z 0.
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2f); 

		candy = ccms._BlockList [0] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f); 

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		// The mask copies the cell's local x/y into helpRoot space and sits at -5.5, between the
		// raised cell and the backdrop.
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		GameObject handAnim1 = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/Hand"));
		handAnim1.transform.parent = helpRoot.transform;
		// The hand starts 0.3 units left of block1, in front of every other layer, and FlipX
		// mirrors it.
		handAnim1.transform.localPosition = new Vector3(block1.localPosition.x - 0.3f, block1.localPosition.y, -8f);
		handAnim1.GetComponent<tk2dSprite> ().FlipX = true;

		//
		block2 = ccms._BlockList [1] [5]._Block;
		// block2 is raised exactly like block1, but no hand is added here; HandAnim later moves
		// the single hand between the two cells.
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2f);

		candy = ccms._BlockList [1] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);

		//
		block = ccms._BlockList [1] [3]._Block;
		// Cells [1][3], [1][4], [2][5] and [3][5] receive the same raise-and-mask treatment
		// through the scratch fields; only block1 and block2 keep dedicated references.
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);

		candy = ccms._BlockList [1] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [1] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);

		candy = ccms._BlockList [1] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		//
		block = ccms._BlockList [2] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);

		candy = ccms._BlockList [2] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		//
		block = ccms._BlockList [3] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);

		candy = ccms._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		// Remove collider
		block = ccms._BlockList [1] [3]._Block;
		// Five cells lose their colliders: four of the raised ones plus [0][4], which is not
		// raised. [0][5] and [1][5] keep theirs. finish1Start2 adds all five back.
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = ccms._BlockList [1] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = ccms._BlockList [2] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = ccms._BlockList [3] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		block = ccms._BlockList [0] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());

		// create help box
		GameObject helpDialog = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.parent = helpRoot.transform;
		helpDialog.transform.localPosition = new Vector3 (0.3f, -1.4f, -7.6f);
		// This step stretches the sliced sprite to 600x180; the second step uses 510x330 on
		// HelpBox2.
		helpDialog.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (600f, 180f);

		Transform girl = helpDialog.transform.Find ("girl");
		// Only x and y of the girl change; her prefab z is kept.
		girl.localPosition = new Vector3 (-2.84f, 0.27f, girl.localPosition.z);
		
		TextMesh helpText = helpDialog.transform.Find ("HelpText").GetComponent<TextMesh> ();
		helpText.gameObject.AddComponent<LocaleText> ();
		helpText.gameObject.GetComponent<LocaleText> ().SetLocaleTextID("helpLT1", 4.5f);
		helpText.characterSize = 0.095f;
		helpText.transform.localPosition = new Vector3(0.26f, helpText.transform.localPosition.y, helpText.transform.localPosition.z);

		// Animates handAnim1 between block1 and block2; the hand is a child of helpRoot, so the
		// clearing in finish1Start2 removes it.
		gameObject.AddComponent<HandAnim> ().StartHandAnim (block1, block2, handAnim1, -0.3f, 0f, -0.25f, -0.25f);
		// Portrait and landscape positions for this step's skip button.
		GenerateSkipButton (new Vector3 (0f, -3.6f, -8f), new Vector3 (0f, -2.8f, -8f));

		// enable click event
		ccms.EnableGameInput();
	}

	/// <summary>
	/// Creates the skip button under this object and names it "SkipButton"; OnTouchUpEvent and
	/// every cleanup path find it by that exact name. Both positions go to its
	/// HelpOrientationPosChanges component, and the starting position is chosen once from the
	/// current orientation.
	/// </summary>
	void GenerateSkipButton(Vector3 potraitPos, Vector3 landscapePos)
	{
		GameObject skipButton = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/SkipButton")); 
		skipButton.name = "SkipButton";
		skipButton.transform.parent = transform;
		skipButton.transform.GetComponent<HelpOrientationPosChanges> ().potraitPosition = potraitPos;
		skipButton.transform.GetComponent<HelpOrientationPosChanges>().landscapePosition = landscapePos;
		// Only LandscapeLeft takes the landscape position; every other orientation value,
		// LandscapeRight included, gets the portrait one.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			skipButton.transform.localPosition = landscapePos;
		} else {
			skipButton.transform.localPosition = potraitPos;
		}
		
		Transform skipText = skipButton.transform.Find ("Text");
		skipText.gameObject.AddComponent<LocaleText>();
		skipText.GetComponent<LocaleText>().SetLocaleTextID("txt_skip", 0f);
	}

	/// <summary>
	/// Ends the first step: clears the overlay, lowers all six raised cells and candies back to z
	/// 0, and re-adds the five stripped colliders, then either ends the help or starts Start2.
	/// </summary>
	public void finish1Start2()
	{
		// Destroy is deferred to the end of the frame, so destroying children while iterating
		// helpRoot does not disturb the loop.
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}

		// The check stops .gameObject from being read on a null result when no button exists, for
		// example after OnSkipButtonPress has already queued it for destruction.
		if (transform.Find ("SkipButton")) {
			Destroy (transform.Find ("SkipButton").gameObject);
		}

		// restore Z in case they weren't
		block = ccms._BlockList [0] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [0] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// restore Z in case they weren't
		block = ccms._BlockList [1] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [1] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// restore Z in case they weren't
		block = ccms._BlockList [1] [3]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [1] [3]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// restore Z in case they weren't
		block = ccms._BlockList [1] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [1] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// restore Z in case they weren't
		block = ccms._BlockList [2] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [2] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// restore Z in case they weren't
		block = ccms._BlockList [3] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 

		// restore candy
		candy = ccms._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 

		// add collider
		block = ccms._BlockList [1] [3]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		// The re-added colliders get a fixed size of 0.75 by 0.75, not whatever size they had
		// before removal.
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [1] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [3] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		block = ccms._BlockList [0] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

		// Skip branch: touch stays blocked for 0.6 s while finishThisHelp runs at 0.5 s, so no
		// touch can arrive before the help is torn down.
		if (GamePlay.instance.skipHelp) {
			GameController.instance.DisableTouchForDelay(0.6f);			
			ccms.helpNewBombStage = 0;
			Invoke ("finishThisHelp", 0.5f);
		} else {
			// Started by its string name, the form that StopCoroutine("Start2") can also match.
			StartCoroutine ("Start2");
		}
	}

	/// <summary>
	/// Builds the second step once the board is settled: a fresh backdrop, HelpBox2 with localized
	/// text, a sample candy in the circle, and cell [3][5] raised with a hand and a mask.
	/// finish2Start3 undoes it.
	/// </summary>
	IEnumerator Start2()
	{
		ccms.DisableGameInput();

		if (!GamePlay.instance.skipHelp) {
			// Polls once per frame until canBeSwiped reports true, and only when help is not being
			// skipped.
			while (!ccms.canBeSwiped ()) {
				yield return null;		
			}
		}

		// disable touch until help is read
		ccms.DisableGameInput();
		
		// wait for cascades to finish
		yield return new WaitForSeconds (1f);

		ccms.EnableGameInput();
		
		// The second backdrop matches Start's: alpha 0.6, own collider, z -6.
		GameObject blackBg = (GameObject)Object.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b, 0.6f);
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f); 

		GameObject helpDialog = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		// HelpBox2 gets HelpOrientationPosChanges added here, while the skip button prefab already
		// carries it; in both cases the starting position is picked once from the orientation.
		helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = new Vector3 (-0.5f, 2.5f, -7.6f);
		helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = new Vector3 (-2f, 0f, -7.6f);
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
			helpDialog.transform.localPosition = new Vector3 (-2f, 0f, -7.6f);
		}
		else{
			helpDialog.transform.localPosition = new Vector3 (-0.5f, 2.5f, -7.6f);
		}
		
		// Sized for two text objects plus the line and circle.
		helpDialog.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (510f, 330f);
		
		//enable help text
		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject; 
		TextMesh helpText = helptextObj.GetComponent<TextMesh>();
		helpText.transform.localPosition = new Vector3 (0, -0.62f, helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpLT3", 4.5f);
		
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN) {
			// English gets a second text object, cloned from the first, showing helpLT2.
			GameObject helpText2 = Object.Instantiate(helptextObj);
			helpText2.transform.parent = helpDialog.transform;
			TextMesh helpText2Mesh = helpText2.GetComponent<TextMesh>();
			// Placed above and to the right of helpLT3, which sits at y -0.62.
			helpText2Mesh.transform.localPosition = new Vector3 (0.71f, 0.86f, -0.02f);
			helpText2Mesh.gameObject.AddComponent<LocaleText>();
			helpText2Mesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpLT2", 2.0f);
		}
		
		//remove girl
		GameObject GirlObj = helpDialog.transform.Find ("girl").gameObject;
		// The girl, line and circle are prefab children found by name; a missing name makes Find
		// return null and the .gameObject access throw.
		GirlObj.gameObject.SetActive (false);
		
		//add line
		GameObject line = helpDialog.transform.Find ("line").gameObject;
		line.SetActive (true);
		line.transform.localPosition = new Vector3 (0, 0.18f, line.transform.localPosition.z);
		line.transform.localScale = new Vector3 (0.8f,1,1);
		
		//add circle
		GameObject circle = helpDialog.transform.Find ("circle").gameObject;
		circle.SetActive (true);
		// In English the cloned text sits beside the circle, so the circle moves left.
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN) {
			circle.transform.localPosition = new Vector3 (-1.41f, 0.84f, circle.transform.localPosition.z);
		} else {
			circle.transform.localPosition = new Vector3 (0.0f, 0.84f, circle.transform.localPosition.z);
		}
		
		// add candy to help move
		GameObject Candy = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/Candy_1"));
		tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite> ();
		// Instantiates the Candy_1 prefab and swaps its sprite by name to "Candy_2_Wrapper".
		CandySprite.spriteId = CandySprite.GetSpriteIdByName ("Candy_2_Wrapper");
		
		Candy.transform.parent = circle.transform;
		// Parented to the circle at z -0.01, so it draws just in front of the circle.
		Candy.transform.localPosition = new Vector3 (0, 0, -0.01f);
		
		//highlight block2 candy - change layer
		block = ccms._BlockList [3] [5]._Block;
		// Only [3][5] is raised in this step; finish2Start3 returns it to z 0.
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f); 
		
		//candy
		candy = ccms._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
		
		//add hand
		GameObject handAnim = (GameObject)GameObject.Instantiate (Resources.Load ("Prefabs/GamePlay/HandAnimMove"));
		handAnim.transform.parent = helpRoot.transform;
		handAnim.transform.localPosition = new Vector3 (block.localPosition.x - 0.3f, block.localPosition.y, -8f);
		// Mirrored with a negative x scale, whereas Start's hand uses FlipX.
		handAnim.transform.localScale = new Vector3 (-1.0f, handAnim.transform.localScale.y, handAnim.transform.localScale.z);
		
		//mask bg
		maskBg = (GameObject)Object.Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);
		
		// Remove collider
		block = ccms._BlockList [2] [5]._Block;
		// Three neighbours of [3][5] lose their colliders while [3][5] keeps its own;
		// finish2Start3 restores all three at 0.75 by 0.75.
		Destroy (block.GetComponent<BoxCollider2D> ());
		
		block = ccms._BlockList [3] [4]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		
		block = ccms._BlockList [4] [5]._Block;
		Destroy (block.GetComponent<BoxCollider2D> ());
		
		GenerateSkipButton (new Vector3 (0f, -3.3f, -8f), new Vector3 (0f, -2.5f, -8f));
	}
	
	/// <summary>
	/// Ends the second step: clears the overlay, lowers [3][5], restores the three stripped
	/// colliders, then schedules finishThisHelp.
	/// </summary>
	public void finish2Start3()
	{
		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		
		if (transform.Find ("SkipButton")) {
			Destroy (transform.Find ("SkipButton").gameObject);
		}
		
		// set z
		block = ccms._BlockList [3] [5]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f); 
		
		// lower candy
		candy = ccms._BlockList [3] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f); 
		
		// add collider
		block = ccms._BlockList [2] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		block = ccms._BlockList [3] [4]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		block = ccms._BlockList [4] [5]._Block;
		block.gameObject.AddComponent<BoxCollider2D> ();
		block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
		
		// Same timing as the skip branch of finish1Start2: touch is blocked for 0.6 s and the help
		// ends at 0.5 s.
		GameController.instance.DisableTouchForDelay(0.6f);
		ccms.helpNewBombStage = 0;
		Invoke ("finishThisHelp", 0.5f);
	}

	void OnEnable()
	{
		// Touch-up and mouse-up share one handler; every subscription here has a matching removal
		// in OnDisable.
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
		GameController.OnDeviceBackPressed += GameController_OnDeviceBackPressed;
	}

	void OnDisable()
	{
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
		GameController.OnDeviceBackPressed -= GameController_OnDeviceBackPressed;
	}

	void GameController_OnDeviceBackPressed ()
	{
		// Acts only while the gate is open, the game is not paused and GamePlay still reports help
		// as on.
		if (!canPressBack || GameController.instance.isGamePaused || !ccms.helpIsOn) {
			return;
		}

		GameController.instance.DisableTouchForDelay(0.6f);			
		ccms.helpNewBombStage = 0;
		Invoke ("finishThisHelp", 0.5f);	
		// Cleared after scheduling, so a second press within the 0.5 s delay does not queue
		// another finishThisHelp.
		canPressBack = false;
	}

	private void OnTouchUpEvent(Vector2 pos)
	{
		// Only colliders on layer 8 (mask 1 << 8) within 10 units are tested.
		Ray ray = boardCam.ScreenPointToRay(pos);
		RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 10f, 1 << 8); 
		// A hit counts only if the object is named exactly "SkipButton", touch is available and
		// the game is not paused.
		if (hit.collider != null && hit.transform.name.Equals("SkipButton") && GameController.instance.isTouchAvailable() && !GameController.instance.isGamePaused)
		{
			GameController.instance.DisableTouchForDelay(0.6f);
			ccms.DisableGameInput();
			GameController.instance.AddButtonTouchEffect(hit.transform, true);
			GamePlay.instance.skipHelp = true;
			// The button effect plays during the 0.5 s delay, while touch stays blocked for 0.6 s.
			Invoke("OnSkipButtonPress", 0.5f);
		}
	}

	/// <summary>
	/// skipHelp is set before the dispatch, so finish1Start2 takes its skip branch and schedules
	/// finishThisHelp instead of starting Start2. Stage 1 routes to finish1Start2 and stage 2 to
	/// finish2Start3; any other value only clears the overlay and the button.
	/// </summary>
	private void OnSkipButtonPress()
	{
		GamePlay.instance.skipHelp = true;

		foreach (Transform child in helpRoot.transform) {
			Destroy (child.gameObject);
		}
		
		if (transform.Find ("SkipButton")) {
			Destroy (transform.Find ("SkipButton").gameObject);
		}

		if (ccms.helpNewBombStage == 1) {
			finish1Start2 ();
		} else if (ccms.helpNewBombStage == 2) {
			finish2Start3 ();
		} else {
			// do nothing
		}
		
		// Reset after the dispatch, so the stage reads 0 even if a branch did not set it.
		ccms.helpNewBombStage = 0;
		
		ccms.EnableGameInput ();
	}
	
	/// <summary>
	/// Starts the hint, destroys helpRoot along with all of its children, marks help as off, then
	/// destroys this component, whose OnDisable removes the event handlers.
	/// </summary>
	public void finishThisHelp()
	{
		ccms.StartHint();
		// destroy all
		Destroy(helpRoot);
		ccms.helpIsOn = false;
		Destroy(transform.GetComponent<helpNewBomb>());
	}
}
