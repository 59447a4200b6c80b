/*
 * Runs a three-step guided tutorial on the GamePlay board attached to the same GameObject. Each
 * step dims the screen with a translucent backdrop, pulls a few board cells forward in z with a
 * mask behind each one, and removes the colliders of the cells around the two target cells. It
 * then shows a help dialog and an animated hand moving between those two cells. Start builds step
 * one. finish1Start2 and finish2Start3 undo the current step and start the coroutines Start2 and
 * Start3, which wait until the board can be swiped before building the next step. finish3End
 * undoes step three and EndThisHelp tears the tutorial down, so the finish methods must be called
 * in that order.
 */
using UnityEngine;
using System.Collections;

public class HelpRobot : MonoBehaviour {
	/// <summary>
	/// Scratch references reused for every cell the code touches; block and candy hold only the
	/// last cell handled, and nothing relies on their value between methods.
	/// </summary>
	Transform block, candy;
	/// <summary>
	/// Overwritten for each mask created, so it holds only the most recent one; earlier masks stay
	/// reachable only as children of helpRoot, which is how each step clears them.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every object a step creates (backdrop, masks, hand, dialog), so a step can be
	/// cleared by destroying helpRoot's children while the root itself survives for the next step.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// The board this tutorial drives; every cell lookup goes through its _BlockList, indexed first
	/// by one board coordinate and then by the other.
	/// </summary>
	GamePlay ccms;
	/// <summary>
	/// The two cells the hand animates between in the current step; each step assigns them again
	/// before passing them to HandAnim.
	/// </summary>
	Transform block1;
	Transform block2;
	/// <summary>
	/// Builds step one around cells [4][6] and [4][5]. It runs once, when Unity first enables this
	/// component, and must run before any finish method because it creates helpRoot and the
	/// HandAnim that later steps reuse.
	/// </summary>
	private void Start () {
        // Taken from this same GameObject, so HelpRobot only works when added next to a GamePlay
        // component; otherwise ccms is null and the first _BlockList access throws.
        ccms = transform.GetComponent<GamePlay>();

        // A fresh container under the gameplay root; its local z of -0.3 offsets every tutorial
        // object created under it.
        helpRoot = new GameObject("HelpRobot");
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3 (0, 0, -0.3f);

		// The dimming backdrop gets a BoxCollider2D so taps that fall on it land on the backdrop
		// instead of on the board behind it. Only its alpha is changed to 0.6, keeping the
		// prefab's colour.
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D> ();
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer> ();
		sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, .6f);

		// The z values in this step form a stack: highlighted cells at -2 with their candy at
		// -2.5, masks at -5.5, backdrop at -6, dialog at -7.6 and hand at -8. Changing one of them
		// can change what draws over what.
		blackBg.transform.localPosition = new Vector3 (blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);

		// block1 is the second cell in this step's hand animation. Only z is changed, so the cell
		// keeps its place on the board; finish1Start2 sets z back to 0.
		block1 = ccms._BlockList [4] [6]._Block;
		block1.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y,-2);
		candy = ccms._BlockList[4] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		// The mask copies the cell's local x and y, so it lines up with the cell only while the
		// cell's parent and helpRoot share the same x/y origin and scale.
		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block1.localPosition.x, block1.localPosition.y, -5.5f);

		// block2 is where the hand starts; together with block1 it forms the pair the player is
		// shown how to swap.
		block2 = ccms._BlockList [4] [5]._Block;
		block2.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y,-2);
		candy = ccms._BlockList[4] [5]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block2.localPosition.x, block2.localPosition.y, -5.5f);


		// The hand starts 0.2 right of and 0.2 below block2, the same offsets passed to
		// StartHandAnim below.
		GameObject hand = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		hand.transform.localPosition = new Vector3(block2.localPosition.x + 0.2f,block2.localPosition.y - 0.2f, -8);


		// Cells [5][6], [6][6], [7][7], [4][2] and [2][4] are lifted and masked like the hand
		// cells but take no part in the hand animation. finish1Start2 restores all seven lifted
		// cells of this step.
		block = ccms._BlockList [5] [6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-2);
		candy = ccms._BlockList[5] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);


		block = ccms._BlockList [6] [6]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-2);
		candy = ccms._BlockList[6] [6]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [7] [7]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-2);
		candy = ccms._BlockList[7] [7]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [4] [2]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-2);
		candy = ccms._BlockList[4] [2]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);

		block = ccms._BlockList [2] [4]._Block;
		block.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y,-2);
		candy = ccms._BlockList[2] [4]._Candy.transform;
		candy.localPosition = new Vector3 (candy.localPosition.x, candy.localPosition.y,-2.5f);

		maskBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3 (block.localPosition.x, block.localPosition.y, -5.5f);



		// Strips the colliders from every orthogonal neighbour of the two hand cells except the
		// pair itself, plus [6][6], [7][7], [4][2] and [2][4]. For example, the neighbours of
		// [4][6] are [3][6], [5][6] and [4][7], and those of [4][5] are [3][5], [5][5] and [4][4].
		// finish1Start2 adds colliders back to exactly these ten cells.
		block = ccms._BlockList [5] [6]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [6] [6]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [7] [7]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [4] [2]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [2] [4]._Block; Destroy(block.GetComponent<BoxCollider2D>());

		block = ccms._BlockList [4] [4]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [3] [5]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [5] [5]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [3] [6]._Block; Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList [4] [7]._Block; Destroy(block.GetComponent<BoxCollider2D>());

		// The dialog is built the same way in all three steps. Only the portrait/landscape
		// positions, the text ID and the illustration prefab change between steps.
		GameObject helpDialog = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		helpBox helpbox = helpDialog.GetComponent<helpBox> ();
		helpbox.OverwriteAniamtions = true;
		helpbox.LandscapeScale = new Vector3 (0.8f, 0.8f, 1.0f);
		helpbox.UpdatePosition = true;
		helpbox.UpdateToCameraPosition = false;
		// Step one's portrait position puts the box high on the screen (y 3.1), while landscape
		// puts it to the side at x 2.2.
		helpbox.LandScapePosition = new Vector3 (2.2f,2f, -7.6f);
		helpbox.PortraitPosition = new Vector3 (0,3.1f, -7.6f);
		// Only LandscapeLeft and Portrait are handled here; any other orientation leaves the
		// dialog at its instantiated position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
		helpDialog.transform.localPosition = helpbox.LandScapePosition;
		} else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
		helpDialog.transform.localPosition = helpbox.PortraitPosition;
		}

		// Resizes the sliced background to 630 by 350 so the text lines set below fit inside it.
		helpDialog.GetComponent<tk2dSlicedSprite> ().dimensions = new Vector2 (630, 350);
		// Transform.Find returns null when the prefab has no child named HelpText, and reading
		// .gameObject from it would then throw; the same holds for girl, line and circle below.
		GameObject helptextObj = helpDialog.transform.Find ("HelpText").gameObject;
		TextMesh helpText = helptextObj.GetComponent<TextMesh> ();
		helpText.transform.localPosition = new Vector3(0,-.8f,helpText.transform.localPosition.z);
		// The LocaleText component is added at runtime, and DoChangeFontForIndia is set before
		// SetLocaleTextID so the font setting is already in place when the ID is applied.
		helpText.gameObject.AddComponent<LocaleText> ();
		helpText.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia=false;

        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help2", 6);
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help2", 6);
        // Character size is set after the locale text ID, so it is the size the text ends up with.
        helpText.characterSize = 0.08f;
		Transform girl = helpDialog.transform.Find ("girl");
		girl.gameObject.SetActive (false);
		// Only for the IN locale, a copy of the help text object is added above the main text
		// and bound to a separate text ID.
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN) {
			// The clone is made after the main text was set up, so it starts with the same
			// character size and components, and it has to be reparented because Instantiate
			// leaves it at the scene root.
			GameObject helptextObjHindi=Instantiate(helptextObj);
			helptextObjHindi.transform.parent = helpDialog.transform;
			TextMesh helptextHindi = helptextObjHindi.GetComponent<TextMesh> ();
			helptextHindi.transform.localPosition = new Vector3 (0.23f, 0.8f, -0.02f);
			helptextHindi.gameObject.AddComponent<LocaleText> ();
            helptextHindi.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;


            helptextHindi.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_bot_object", 4);
        }

		// The divider line is enabled, placed at y 0.09 between the illustration row and the text,
		// and reset to unit scale.
		GameObject line = helpDialog.transform.Find ("line").gameObject;
		line.SetActive (true);
		line.transform.localPosition = new Vector3 (0, .09f, line.transform.localPosition.z);
		line.transform.localScale = new Vector3 (1, 1, 1);

		GameObject circle = helpDialog.transform.Find ("circle").gameObject;
		circle.SetActive (true);
		// In IN the circle moves left to -1.98 so it sits beside the extra text line. Other
		// locales centre it.
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN) {
			circle.transform.localPosition = new Vector3 (-1.98f, 0.8f, circle.transform.localPosition.z);
		} else {
			circle.transform.localPosition = new Vector3 (0, 0.8f, circle.transform.localPosition.z);
		}
		// The step's illustration is a particle prefab loaded from Resources and placed at the
		// centre of the circle, just in front of it at z -0.01. Layer 8 is passed to
		// SetLayerRecursively on the instantiated object.
		GameObject Candy=(GameObject)Instantiate(Resources.Load("Particles/Prefabs/new updates-2017/robot_balloon/robotUp1"));
		Candy.transform.parent=circle.transform;
		Candy.SetLayerRecursively (8);
		Candy.transform.localPosition=new Vector3(0f,0f,-0.01f);
		// HandAnim is added here and only fetched with GetComponent in Start2 and Start3, so later
		// steps depend on this call having run. This step passes block2 as the first cell and
		// block1 as the second, matching the hand's start position over block2.
		gameObject.AddComponent<HandAnim> ().StartHandAnim (block2, block1, hand,0.2f,-0.2f,0.25f,-0.25f);

        // Input is enabled so the player can make the highlighted swap while the overlay is up.
        ccms.EnableGameInput();
	}

    /// <summary>
    /// Ends step one and starts step two. Destroy only removes the children at the end of the
    /// frame, but helpRoot itself is kept for the coroutine to reuse.
    /// </summary>
    public void finish1Start2()
    {
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);







        // Puts the seven cells that Start lifted back to z 0, together with their candies,
        // reversing the -2 and -2.5 offsets.
        block = ccms._BlockList[4][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[5][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[5][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[6][6]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[6][6]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[7][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[7][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // Gives back colliders to the ten cells that Start stripped, each sized 0.75 by 0.75
        // rather than keeping a prefab size. This must happen before Start2 strips step two's
        // cells, because [4][2] is in both sets.
        block = ccms._BlockList[5][6]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[6][6]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[7][7]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[4][2]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[2][4]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);

        block = ccms._BlockList[4][4]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][5]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[5][5]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][6]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[4][7]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        // The coroutine is started by name, so this string must match the method name exactly.
        StartCoroutine("Start2");
    }
    /// <summary>
    /// Builds step two around cells [2][2] and [3][2] once the board has settled.
    /// </summary>
    IEnumerator Start2()
    {
        // Input stays disabled from here until one second after canBeSwiped first returns true;
        // the loop checks once per frame and can wait indefinitely if the board never reports
        // swipable.
        ccms.DisableGameInput();
        while (!ccms.canBeSwiped())
            yield return null;
        ccms.DisableGameInput();
        yield return new WaitForSeconds(1);
        ccms.EnableGameInput();
        // A new backdrop is needed because finish1Start2 destroyed the previous one along with the
        // other helpRoot children.
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, .6f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
        // block1 ([2][2]) is where the hand starts this time, 0.25 to its right at the same
        // height.
        block1 = ccms._BlockList[2][2]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
        hand.transform.parent = helpRoot.transform;
        hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y, -8);

        block2 = ccms._BlockList[3][2]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        // [2][1] and [2][3] are lifted and masked as context but are not part of the swap;
        // finish2Start3 restores them with the two hand cells.
        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // Removes the colliders of all orthogonal neighbours of [2][2] and [3][2] except each
        // other: [2][1], [2][3] and [1][2] around the first, and [3][1], [3][3] and [4][2] around
        // the second.
        block = ccms._BlockList[2][1]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[2][3]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[1][2]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][1]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][3]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][2]._Block; Destroy(block.GetComponent<BoxCollider2D>());








        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.transform.parent = helpRoot.transform;
        helpBox helpbox = helpDialog.GetComponent<helpBox>();
        helpbox.OverwriteAniamtions = true;
        helpbox.LandscapeScale = new Vector3(0.8f, 0.8f, 1.0f);
        helpbox.UpdatePosition = true;
        helpbox.UpdateToCameraPosition = false;
        helpbox.LandScapePosition = new Vector3(2.3f, 2f, -7.6f);
        // In portrait, step two places the dialog low on the screen (y -2) rather than high as in
        // step one, and landscape moves it slightly to x 2.3.
        helpbox.PortraitPosition = new Vector3(0, -2, -7.6f);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.localPosition = helpbox.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.localPosition = helpbox.PortraitPosition;
        }

        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(630, 350);
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        TextMesh helpText = helptextObj.GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0, -.8f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        helpText.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;

        // Step two's text uses its own ID; the rest of the dialog setup matches step one.
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help3", 6);
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help3", 6);
        helpText.characterSize = 0.08f;
        Transform girl = helpDialog.transform.Find("girl");
        girl.gameObject.SetActive(false);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
        {
            GameObject helptextObjHindi = Instantiate(helptextObj);
            helptextObjHindi.transform.parent = helpDialog.transform;
            TextMesh helptextHindi = helptextObjHindi.GetComponent<TextMesh>();
            helptextHindi.transform.localPosition = new Vector3(0.23f, 0.8f, -0.02f);
            helptextHindi.gameObject.AddComponent<LocaleText>();
            helptextHindi.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;

            helptextHindi.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_bot_object", 4);
        }

        GameObject line = helpDialog.transform.Find("line").gameObject;
        line.SetActive(true);
        line.transform.localPosition = new Vector3(0, .09f, line.transform.localPosition.z);
        line.transform.localScale = new Vector3(1, 1, 1);

        GameObject circle = helpDialog.transform.Find("circle").gameObject;
        circle.SetActive(true);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
        {
            circle.transform.localPosition = new Vector3(-1.98f, 0.8f, circle.transform.localPosition.z);
        }
        else
        {
            circle.transform.localPosition = new Vector3(0, 0.8f, circle.transform.localPosition.z);
        }
        // Step two's illustration prefab differs from step one's; its placement under the circle
        // is the same.
        GameObject Candy = (GameObject)Instantiate(Resources.Load("Particles/Prefabs/new updates-2017/robot_balloon/robotUp4"));
        Candy.transform.parent = circle.transform;
        Candy.SetLayerRecursively(8);
        Candy.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        // Unlike step one, block1 is passed first here because the hand starts over block1; the
        // animation offsets are 0.25/0 and 0.25/-0.25.
        gameObject.GetComponent<HandAnim>().StartHandAnim(block1, block2, hand ,0.25f, 0,0.25f, -0.25f);
    }
    /// <summary>
    /// Ends step two and starts step three, restoring exactly the four cells Start2 lifted and the
    /// six colliders it removed.
    /// </summary>
    public void finish2Start3()
    {
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);







        // Resets the z of [2][2], [3][2], [2][1] and [2][3] and their candies to 0.
        block = ccms._BlockList[2][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // Collider sizes are set to 0.75 by 0.75 as in finish1Start2, so every restored cell ends
        // up with the same hit area.
        block = ccms._BlockList[2][1]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[2][3]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[1][2]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][1]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][3]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[4][2]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        // Started by name like Start2, so renaming Start3 requires changing this string.
        StartCoroutine("Start3");
    }
    /// <summary>
    /// Builds step three around [4][4] and [4][5] after the same wait-then-one-second pause used by
    /// Start2.
    /// </summary>
    IEnumerator Start3()
    {
        ccms.DisableGameInput();
        while (!ccms.canBeSwiped())
            yield return null;
        ccms.DisableGameInput();
        yield return new WaitForSeconds(1);
        ccms.EnableGameInput();
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, .6f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
        // block1 ([4][4]) is where the hand starts, 0.25 to its right.
        block1 = ccms._BlockList[4][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
        hand.transform.parent = helpRoot.transform;
        hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y, -8);

        block2 = ccms._BlockList[4][5]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
        candy = ccms._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        // [5][5] and [6][5] are lifted and masked but not animated; finish3End restores them along
        // with the hand cells.
        block = ccms._BlockList[5][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = ccms._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);



        block = ccms._BlockList[6][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
        candy = ccms._BlockList[6][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // Removes the colliders of [5][5] and [6][5] and of every orthogonal neighbour of the hand
        // pair except each other. [4][3], [3][4] and [5][4] sit around [4][4], and [3][5] and
        // [4][6] sit around [4][5]; [5][5], which also borders [4][5], is already in the first
        // pair.
        block = ccms._BlockList[5][5]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[6][5]._Block; Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[4][3]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][4]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][4]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][5]._Block; Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][6]._Block; Destroy(block.GetComponent<BoxCollider2D>());













        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.transform.parent = helpRoot.transform;
        helpBox helpbox = helpDialog.GetComponent<helpBox>();
        helpbox.OverwriteAniamtions = true;
        helpbox.LandscapeScale = new Vector3(0.8f, 0.8f, 1.0f);
        helpbox.UpdatePosition = true;
        helpbox.UpdateToCameraPosition = false;
        helpbox.LandScapePosition = new Vector3(2.3f, 2f, -7.6f);
        // Step three's portrait position is y 2.5, between step one's 3.1 and step two's -2, and
        // landscape uses x 2.3 as in step two.
        helpbox.PortraitPosition = new Vector3(0, 2.5f, -7.6f);
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.localPosition = helpbox.LandScapePosition;
        }
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.localPosition = helpbox.PortraitPosition;
        }

        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(630, 350);
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        TextMesh helpText = helptextObj.GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0, -.8f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        helpText.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;

        // Step three's text ID; the rest of the dialog setup repeats the earlier steps.
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help4", 6);
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_BalloonBot_help4", 6);
        helpText.characterSize = 0.08f;
        Transform girl = helpDialog.transform.Find("girl");
        girl.gameObject.SetActive(false);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
        {
            GameObject helptextObjHindi = Instantiate(helptextObj);
            helptextObjHindi.transform.parent = helpDialog.transform;
            TextMesh helptextHindi = helptextObjHindi.GetComponent<TextMesh>();
            helptextHindi.transform.localPosition = new Vector3(0.23f, 0.8f, -0.02f);
            helptextHindi.gameObject.AddComponent<LocaleText>();
            helptextHindi.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;

            helptextHindi.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txt_bot_object", 4);
        }

        GameObject line = helpDialog.transform.Find("line").gameObject;
        line.SetActive(true);
        line.transform.localPosition = new Vector3(0, .09f, line.transform.localPosition.z);
        line.transform.localScale = new Vector3(1, 1, 1);

        GameObject circle = helpDialog.transform.Find("circle").gameObject;
        circle.SetActive(true);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
        {
            circle.transform.localPosition = new Vector3(-1.98f, 0.8f, circle.transform.localPosition.z);
        }
        else
        {
            circle.transform.localPosition = new Vector3(0, 0.8f, circle.transform.localPosition.z);
        }
        // Step three's illustration prefab, placed under the circle like the others.
        GameObject Candy = (GameObject)Instantiate(Resources.Load("Particles/Prefabs/new updates-2017/robot_balloon/robotUp5"));
        Candy.transform.parent = circle.transform;
        Candy.SetLayerRecursively(8);
        Candy.transform.localPosition = new Vector3(0f, 0f, -0.01f);
        // Reuses the HandAnim added in Start, starting from block1 with the same offsets as step
        // two.
        gameObject.GetComponent<HandAnim>().StartHandAnim(block1, block2,hand, 0.25f, 0,0.25f, -0.25f);
    }

    /// <summary>
    /// Ends step three: clears the overlay objects, restores the lifted cells and the removed
    /// colliders, then hands control back to the game.
    /// </summary>
    public void finish3End()
    {
        foreach (Transform child in helpRoot.transform)
            Destroy(child.gameObject);







        // Resets the z of [4][4], [4][5], [5][5] and [6][5] and their candies to 0.
        block = ccms._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[4][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[4][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[5][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[5][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[6][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[6][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);


        // Restores the seven colliders removed in Start3, again at 0.75 by 0.75.
        block = ccms._BlockList[5][5]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[6][5]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[4][3]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][4]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[5][4]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[3][5]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);
        block = ccms._BlockList[4][6]._Block; block.gameObject.AddComponent<BoxCollider2D>(); block.gameObject.GetComponent <BoxCollider2D>().size = new Vector2( .75f,.75f);

        // Must come last, because it destroys helpRoot and this component.
        EndThisHelp();
    }

	/// <summary>
	/// Hands the board back to normal play: the hint is started, the whole helpRoot tree is
	/// destroyed, input is enabled and helpIsOn is cleared.
	/// </summary>
	void EndThisHelp()
	{
        ccms.StartHint();
        Destroy(helpRoot);
        ccms.EnableGameInput();
        ccms.helpIsOn = false;
        // Removes only this component; the GameObject and its GamePlay stay, so no further step
        // methods can run on this instance afterwards.
        Destroy(transform.GetComponent<HelpRobot>());
    }
}
