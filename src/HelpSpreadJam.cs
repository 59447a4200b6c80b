/*
 * Runs a one-time guided tutorial on the GamePlay board. Start dims the screen and raises cells
 * [2][4] and [3][4] and five neighbours toward the camera on z, with a mask behind each. It also
 * removes the colliders from eight neighbouring cells, shows a localized help box and starts a
 * hand animation between the two chosen cells. finish1End undoes those board changes, and
 * EndThisHelp restarts hints, re-enables input and removes this component. Start must have run
 * before finish1End, because finish1End relies on helpRoot and ccms that Start sets.
 */
using UnityEngine;
using DG.Tweening;

public class HelpSpreadJam : MonoBehaviour {
	/// <summary>
	/// Scratch reference reused for each cell as Start and finish1End walk the board; only its
	/// latest value matters.
	/// </summary>
	private Transform block;
	private Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks are reached through helpRoot's
	/// children.
	/// </summary>
	private GameObject maskBg;
	private GameObject helpRoot;
	/// <summary>
	/// Fetched from this same GameObject in Start, so a GamePlay component must sit beside this
	/// one.
	/// </summary>
	private GamePlay ccms;

	/// <summary>
	/// The two cells the hand animation moves between, kept as fields so they outlive Start.
	/// </summary>
	private Transform block1;
	private Transform block2;

	void Start () {
		ccms = transform.GetComponent<GamePlay>();
		// Every tutorial object is parented here, so deleting helpRoot's children and then
		// helpRoot clears the whole overlay.
		helpRoot = new GameObject ("HelpSpreadJam");
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f);

        // The dim layer gets 60% alpha and a 2D collider, and sits at local z -6, in front of
        // cells raised to -2.
        GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
        blackBg.AddComponent<BoxCollider2D> ();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer> ();
        sr.color = new Color (sr.color.r, sr.color.g, sr.color.b, 0.6f);
        blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6);
				//----------方块上蒙层-------------
				block1 = ccms._BlockList[2][4]._Block;
				block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2);
				candy = ccms._BlockList[2][4]._Candy.transform;
				candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
				
				
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);
				
				// The hand starts 0.2 right of and 0.2 below block1, the same offset passed as the
				// first pair of numbers to StartHandAnim.
				GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
				hand.transform.parent = helpRoot.transform;
				hand.transform.localPosition = new Vector3(block1.localPosition.x+0.2f, block1.localPosition.y-0.2f, -8);
				
				//-------------------------------
				block2 = ccms._BlockList[3][4]._Block;
				block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2);
				candy = ccms._BlockList[3][4]._Candy.transform;
				candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);
				
				block = ccms._BlockList[3][3]._Block;
				block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
				candy = ccms._BlockList[3][3]._Candy.transform;
				candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				
				block = ccms._BlockList[3][5]._Block;
				block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
				candy = ccms._BlockList[3][5]._Candy.transform;
				candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				
				// Row 4 cells raise only the block; their candies keep their z, and finish1End
				// resets only those blocks too.
				block = ccms._BlockList[4][3]._Block;
				block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				
				block = ccms._BlockList[4][4]._Block;
				block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				
				block = ccms._BlockList[4][5]._Block;
				block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2);
				maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
				maskBg.transform.parent = helpRoot.transform;
				maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);
				//--------------消除碰撞体---------------
				block = ccms._BlockList[3][3]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[3][5]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[4][3]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[4][4]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[4][5]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				
				block = ccms._BlockList[1][4]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[2][3]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				block = ccms._BlockList[2][5]._Block;
				Destroy(block.GetComponent<BoxCollider2D>());
				
				//--------------文本提示框------------
				
				GameObject helpBoxPrefab = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/HelpBox2"));
				helpBoxPrefab.transform.parent = helpRoot.transform;
				
                helpBox helpBoxScript = helpBoxPrefab.GetComponent<helpBox>();
                // Position and scale are set for both layouts; the chosen one is applied straight
                // away below.
                helpBoxScript.OverwriteAniamtions = true;
                helpBoxScript.LandscapeScale = new Vector3(0.8f, 0.8f, 1);
                helpBoxScript.UpdatePosition = true;
                helpBoxScript.UpdateToCameraPosition = false;
                helpBoxScript.LandScapePosition = new Vector3(-3.2f, 2, -7.6f);
                helpBoxScript.PortraitPosition = new Vector3(0, 4, -7.6f);
                
                // Only LandscapeLeft and Portrait are handled here; any other orientation leaves
                // the prefab's own local position unchanged.
                if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
                {
                    helpBoxPrefab.transform.localPosition = helpBoxScript.LandScapePosition;
                }
                else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
                {
                    helpBoxPrefab.transform.localPosition = helpBoxScript.PortraitPosition;
                }
				
				
				tk2dSlicedSprite tss = helpBoxPrefab.GetComponent<tk2dSlicedSprite> ();
				// The sliced sprite is resized to 630 by 350 to hold the text, line and picture
				// set up below.
				tss.dimensions = new Vector2 (630, 350);
				
				GameObject helpText = helpBoxPrefab.transform.Find ("HelpText").gameObject;
				TextMesh tm = helpText.GetComponent<TextMesh> ();
				tm.transform.localPosition = new Vector3(0, -0.8f, tm.transform.localPosition.z);

                // LocaleText is added at runtime, so it supplies the localized string for the key
                // rather than the TextMesh's stored text.
                tm.gameObject.AddComponent<LocaleText>();
                tm.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
                tm.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSpreadJamHelp", 6);
                tm.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSpreadJamHelp", 6);
				tm.characterSize = 0.08f;
				
				// The girl child is hidden in this help box; in its place the circle shows the
				// SpreadJam image.
				Transform girlTransform = helpBoxPrefab.transform.Find("girl");
				girlTransform.gameObject.SetActive(false);
				
                // English alone gets a second label, cloned from the help text, placed near the
                // top and keyed to the name string.
                if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
				{
					GameObject helpName = GameObject.Instantiate(helpText);
					helpName.transform.parent = helpBoxPrefab.transform;
					TextMesh tm2 = helpName.GetComponent<TextMesh>();
					tm2.transform.localPosition = new Vector3(0.23f, 0.8f, -0.02f);
                    tm2.gameObject.AddComponent<LocaleText>();
                    tm.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
					tm2.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSpreadJamName", 4);
					
				}
				
				GameObject line = helpBoxPrefab.transform.Find ("line").gameObject;
				line.SetActive (true);
				line.transform.localPosition = new Vector3(0, 0.09f, line.transform.localPosition.z);
				line.transform.localScale = new Vector3(1, 1, 1);
				
				GameObject circle = helpBoxPrefab.transform.Find ("circle").gameObject;
				circle.SetActive (true);
				
                // In English the circle moves left to x -1.98 next to the name label; other
                // locales centre it at x 0.
                if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
					circle.transform.localPosition = new Vector3(-1.98f, 0.8f, circle.transform.localPosition.z);
				else 
					circle.transform.localPosition = new Vector3(0, 0.8f, circle.transform.localPosition.z);
				
				// The image is parented to the circle and pushed 0.01 toward the camera so it
				// draws over the circle.
				GameObject tex = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/SpreadJamImgForHelp"));
				tex.transform.parent = circle.transform;
				tex.transform.localPosition = new Vector3(0, 0, -0.01f);
				tex.transform.localScale = new Vector3(0.8f, 0.8f, 1);
				//-------------------动画----------------------
				
				
				HandAnim handAnim = gameObject.AddComponent<HandAnim>();
				// The last four numbers are offsets for the hand: 0.2/-0.2 matches its start
				// offset from block1, and 0.25/-0.25 is the second pair.
				handAnim.StartHandAnim(block1, block2, hand, 0.2f, -0.2f, 0.25f, -0.25f);
				
				
				// Input is enabled while the overlay is up; which cells can be touched is limited
				// by the colliders removed above.
				ccms.EnableGameInput();
	}
	
	/// <summary>
	/// Public end point of the tutorial; it reverses what Start did to the board and then calls
	/// EndThisHelp.
	/// </summary>
	public void finish1End()
	{
		
		// Unity's Destroy is deferred to the end of the frame, so the children can be destroyed
		// while looping over them.
		foreach (Transform child in helpRoot.transform) {
			
			Destroy(child.gameObject);
		}
		
		//---------------恢复塔状--------------
		
		block = ccms._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = ccms._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		
		block = ccms._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		candy = ccms._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);
		
		block = ccms._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		block = ccms._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		block = ccms._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
		
		// Each re-added collider is sized 0.75 by 0.75 in local units.
		block = ccms._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[4][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		block = ccms._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		
		EndThisHelp();
	}
	
	/// <summary>
	/// Called last from finish1End. It restarts hints, removes the emptied root, turns input back
	/// on, clears helpIsOn and removes this component.
	/// </summary>
	private void EndThisHelp()
	{
		ccms.StartHint();
		Destroy (helpRoot);
		ccms.EnableGameInput ();
		ccms.helpIsOn = false;
		// Removing this component is deferred like other Destroy calls, so the lines above it have
		// already run.
		Destroy (transform.GetComponent<HelpSpreadJam> ());
	}
}
