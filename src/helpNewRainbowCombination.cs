/*
 * Runs a scripted tutorial over the GamePlay board on the same GameObject. Start builds a dimmed
 * overlay that highlights cell [1][3]. startOld then replaces it with a two-cell step that
 * animates a hand from [1][3] to [1][4], and finish1Start2 restores the board and schedules
 * finishThisHelp. A cell is highlighted by lifting its block and candy in z and placing a mask at
 * the same x and y, while neighbouring cells lose their BoxCollider2D so they cannot be used; each
 * later stage re-adds, at size 0.75, exactly the colliders the previous stage removed. All overlay
 * objects hang under helpRoot, so clearing its children resets the overlay. Tapping the btnPurple
 * button, or the device back button when canPressBack is set, also ends the help.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class helpNewRainbowCombination:MonoBehaviour
{
		/// <summary>
		/// Scratch reference reassigned to each board cell in turn; after a method returns it just
		/// holds the last cell touched.
		/// </summary>
		private Transform block;

		private Transform candy;

		private GameObject maskBg;

		private GameObject helpRoot;
	
		/// <summary>
		/// The GamePlay component on this GameObject; its _BlockList supplies the cells, and
		/// helpNewRainbowCombBool, helpIsOn and helpNewRainbowCombStage on it are the flags this
		/// tutorial sets.
		/// </summary>
		private GamePlay ccms;

		/// <summary>
		/// Cell [1][4] during the second stage; HandAnim receives it as the end of the swipe.
		/// </summary>
		private Transform block1;

		/// <summary>
		/// Cell [1][3] during the second stage; the hand animation starts here.
		/// </summary>
		private Transform block2;

		private Camera boardCam;

		/// <summary>
		/// Gate for the device back button; while false the back handler does nothing.
		/// </summary>
		private bool canPressBack = false;

		private void Start ()
		{
				// Tap rays are cast from this camera, so a GameObject with exactly this name must
				// exist when the component starts.
				boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera> ();
				ccms = transform.GetComponent<GamePlay>();
				// Raised here and cleared only in finishThisHelp.
				ccms.helpNewRainbowCombBool = true;
				match5_1 ();
		}

		private void match5_1 ()
		{
				helpRoot = new GameObject ("helpNewRainbowCombination");
				// Every tutorial object is parented here, so destroying helpRoot later removes all
				// of them at once.
				helpRoot.transform.parent  = GamePlayController.instance.GamePlayRoot.transform;
				helpRoot.transform.localPosition = new Vector3 (0f, 0f, -0.3f);

				GameObject BlackBg2 = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
				BlackBg2.transform.parent = helpRoot.transform;
				BlackBg2.AddComponent<BoxCollider2D> ();
				SpriteRenderer BlackBg2_SP = BlackBg2.GetComponent<SpriteRenderer> ();
				// Keeps the prefab's RGB and sets alpha to 0.6, dimming the board rather than
				// hiding it.
				BlackBg2_SP.color = new Color (BlackBg2_SP.color.r, BlackBg2_SP.color.g, BlackBg2_SP.color.b, 0.6f);
				BlackBg2.transform.localPosition = new Vector3 (BlackBg2.transform.localPosition.x, BlackBg2.transform.localPosition.y, -6f);

				GameObject helpBox = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox"));
				helpBox.transform.parent = helpRoot.transform;
				helpBox.transform.localPosition = new Vector3 (0.2f, -1f, -7.6f);
				helpBox.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (580, 180);
				GameObject helpBoxText = helpBox.transform.Find ("HelpText").gameObject;
				TextMesh helpBoxText_T = helpBoxText.GetComponent<TextMesh> ();
				helpBoxText_T.gameObject.AddComponent <LocaleText> ();
				helpBoxText_T.gameObject.GetComponent<LocaleText> ().SetLocaleTextID ("help53", 4.5f);
				helpBoxText_T.transform.localPosition = new Vector3 (0.6f, helpBoxText_T.transform.localPosition.y, helpBoxText_T.transform.localPosition.z);
				helpBoxText_T.characterSize = 0.095f;
				Transform girl = helpBox.transform.Find ("girl");
				girl.localPosition = new Vector3 (girl.localPosition.x, 0.27f, girl.localPosition.z);
				// Lift the target cell to z -2 and its candy to -2.5, and later put the mask at
				// the same x and y, so this cell is layered apart from the dimmed board.
				block = ccms._BlockList [1] [3]._Block; 
				block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -2f);
				candy = ccms._BlockList [1] [3]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
				
				GameObject handMove = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HandAnimMove"));
				handMove.transform.parent = helpRoot.transform;
				// The animated hand sits 0.25 to the right of the highlighted block.
				handMove.transform.localPosition = new Vector3 (block.localPosition.x + 0.25f, block.localPosition.y, -8f);

				maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

				// Destroy the colliders of the four cells sharing an edge with [1][3] ([1][2],
				// [0][3], [1][4], [2][3]); startOld adds these same four back.
				block = ccms._BlockList [1] [2]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());

				block = ccms._BlockList [0] [3]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [1] [4]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [2] [3]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());

				// Input is enabled only after the overlay and collider changes are in place.
				ccms.EnableGameInput ();
		}

		/// <summary>
		/// Second stage; it must run after match5_1 because it reuses helpRoot. Unity defers
		/// Destroy to the end of the frame, so destroying children while iterating
		/// helpRoot.transform does not disturb the loop.
		/// </summary>
		public void startOld ()
		{
				foreach (Transform tempTra in helpRoot.transform) {
						Destroy (tempTra.gameObject);
				}
				// Undo the first stage: return [1][3] to z 0 and restore the four colliders
				// match5_1 removed, each sized 0.75 by 0.75.
				block = ccms._BlockList [1] [3]._Block;
				block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
				candy = ccms._BlockList [1] [3]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

				block = ccms._BlockList [1] [2]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [0] [3]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [1] [4]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [2] [3]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

				GameObject BlackBg2 = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
				BlackBg2.transform.parent = helpRoot.transform;
				BlackBg2.AddComponent<BoxCollider2D> ();
				SpriteRenderer BlackBg2_SP = BlackBg2.GetComponent<SpriteRenderer> ();
				BlackBg2_SP.color = new Color (BlackBg2_SP.color.r, BlackBg2_SP.color.g, BlackBg2_SP.color.b, 0.6f);
				BlackBg2.transform.localPosition = new Vector3 (BlackBg2.transform.localPosition.x, BlackBg2.transform.localPosition.y, -6f);

				// Both [1][4] and [1][3] are lifted and each gets its own mask; maskBg is
				// overwritten, so only the second mask stays referenced, though both remain
				// children of helpRoot.
				block1 = ccms._BlockList [1] [4]._Block; 
				block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -2f);
				candy = ccms._BlockList [1] [4]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);

				maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);
				block2 = ccms._BlockList [1] [3]._Block; 
				block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -2f);
				candy = ccms._BlockList [1] [3]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, -2.5f);
				
				maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);
				
				GameObject hand = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/Hand"));
				hand.transform.parent = helpRoot.transform;
				hand.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y - 0.25f, -8f);

				// Lock the six cells bordering the pair: [1][2], [2][3] and [0][3] around [1][3],
				// then [0][4], [2][4] and [1][5] around [1][4]; finish1Start2 restores exactly
				// these six.
				block = ccms._BlockList [1] [2]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());

				block = ccms._BlockList [2] [3]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [0] [3]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [0] [4]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [2] [4]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());
				
				block = ccms._BlockList [1] [5]._Block;
				Destroy (block.GetComponent<BoxCollider2D> ());

				GameObject helpBox = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox1"));
				helpBox.transform.parent = helpRoot.transform;
				helpBox.transform.localPosition = new Vector3 (0f, -1f, -7.6f);
				helpBox.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (600, 190);
				TextMesh helpBoxText_T = helpBox.transform.Find ("HelpText").GetComponent<TextMesh> ();
				helpBoxText_T.gameObject.AddComponent <LocaleText> ();
				helpBoxText_T.gameObject.GetComponent<LocaleText> ().SetLocaleTextID ("helpSW1", 4f);
				helpBoxText_T.transform.localPosition = new Vector3 (0.4f, helpBoxText_T.transform.localPosition.y, helpBoxText_T.transform.localPosition.z);
				Transform girl = helpBox.transform.Find ("girl");
				girl.localPosition = new Vector3 (-2.6f, 0.18f, girl.localPosition.z);

				// Animates the hand from block2 to block1. The hand was placed at block2 with y
				// minus 0.25, which matches the first offset pair (0, -0.25) passed here.
				gameObject.AddComponent<HandAnim> ().StartHandAnim (block2, block1, hand, 0f, -0.25f, 0.25f, -0.25f);
				ccms.EnableGameInput ();
		}

		/// <summary>
		/// Ends the second stage: returns both cells to z 0, re-adds the six colliders, then ends
		/// the help after 0.5 s. The 0.6 s touch lock outlasts that delay, so no new tap can land
		/// before finishThisHelp runs.
		/// </summary>
		public void finish1Start2 ()
		{
				foreach (Transform tempTra in helpRoot.transform) {
						Destroy (tempTra.gameObject);
				}
				block = ccms._BlockList [1] [3]._Block;
				block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
				candy = ccms._BlockList [1] [3]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);
				block = ccms._BlockList [1] [4]._Block;
				block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, 0f);
				candy = ccms._BlockList [1] [4]._Candy.transform;
				candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y, 0f);

				block = ccms._BlockList [1] [2]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [2] [3]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [0] [3]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [0] [4]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [2] [4]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);
				block = ccms._BlockList [1] [5]._Block;
				block.gameObject.AddComponent<BoxCollider2D> ();
				block.gameObject.GetComponent<BoxCollider2D> ().size = new Vector2 (0.75f, 0.75f);

				GameController.instance.DisableTouchForDelay (0.6f);
				ccms.helpNewRainbowCombStage = 0;
				Invoke("finishThisHelp", 0.5f);
		}

		/// <summary>
		/// The handlers are attached to static events while enabled. When finishThisHelp destroys
		/// this component, OnDisable runs and detaches them, so the events keep no handlers from a
		/// removed component.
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
				GameController.OnDeviceBackPressed -= GameController_OnDeviceBackPressed;
		}
		
	void GameController_OnDeviceBackPressed ()
	{
		// Acts only when back is allowed, the game is not paused and a help is showing; it then
		// ends the help the same way the button tap does.
		if(canPressBack && !GameController.instance.isGamePaused && ccms.helpIsOn){
			GameController.instance.DisableTouchForDelay(0.6f);
			ccms.helpNewRainbowCombStage = 0;
			Invoke("finishThisHelp", 0.5f);
		}
	}

		void OnTouchUpEvent (Vector2 pos)
		{
				Ray tempRay = boardCam.ScreenPointToRay (pos);
				// Ray length is 10 and the layer mask 256 is 1 << 8, so only colliders on layer 8
				// can be hit.
				RaycastHit2D hit = Physics2D.Raycast (tempRay.origin, tempRay.direction, 10, 256);
				// The name check expects Unity's default "(Clone)" suffix on the instantiated
				// button. Any other hit is ignored, as are taps while touch is locked or the game
				// is paused.
				if (hit.collider != null && hit.transform.name.Equals ("btnPurple(Clone)") && GameController.instance.isTouchAvailable () && !GameController.instance.isGamePaused) {
						GameController.instance.DisableTouchForDelay (0.6f);
						GameController.instance.AddButtonTouchEffect (hit.transform, true);
						ccms.helpNewRainbowCombStage = 0;
						Invoke("finishThisHelp", 0.5f);
				}
		}

		/// <summary>
		/// Final teardown, reached through Invoke by name from every exit path, so the string there
		/// must match this method's name. Destroying helpRoot removes any remaining overlay
		/// objects, and destroying this component triggers OnDisable, which detaches its handlers.
		/// </summary>
		public void finishThisHelp ()
		{
			ccms.helpNewRainbowCombBool = false;
			Destroy(helpRoot);
			ccms.helpIsOn = false;
			Destroy(transform.GetComponent<helpNewRainbowCombination>());
		}
}
