/*
 * Runs a two-stage scripted tutorial over the gameplay board by building temporary objects under
 * one root, helpRoot, and shifting board cells in z. Start dims the board, raises four cells,
 * masks them, removes colliders from five cells, shows a dialog and starts a hand animation
 * between block1 and block2. It then re-enables game input. When the public finish2Start3 is
 * called, it clears the root's children, undoes those cell changes and starts the Start3
 * coroutine. Start3 waits until the board can be swiped, then shows a second dialog with an OK
 * button. A touch on that button leads to finish4End, which restores the board and destroys the
 * root and this component.
 */
using UnityEngine;
using System.Collections;

public class helpNewGift : MonoBehaviour
{
	
	/// <summary>
	/// Scratch transform reused for whichever cell is being edited, so its value after any method
	/// is only the last cell touched.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Holds only the most recently created mask; earlier masks stay reachable only as children of
	/// helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every temporary tutorial object, so destroying its children or the root itself
	/// removes a whole stage at once.
	/// </summary>
	GameObject helpRoot;
	/// <summary>
	/// Read with GetComponent on this same object in Start, so this component only works beside a
	/// GamePlay component.
	/// </summary>
	GamePlay ccms;
	/// <summary>
	/// Used only to turn touch screen positions into rays in OnTouchUpEvent.
	/// </summary>
	Camera boardCam;
	
	/// <summary>
	/// block1 and block2 are the two cells the hand animates between; Start3 later reuses block1
	/// for cell [4][3] and places its portrait dialog from it.
	/// </summary>
	Transform block1;
	Transform block2;
	
	/// <summary>
	/// Layering uses z alone: raised blocks at -2, their candies at -2.5, masks at -5.5, the dim
	/// background at -6, dialogs at -7.6 and the hand at -8. Cells are reset to 0 later.
	/// </summary>
	void Start()
	{
		
		boardCam = GameObject.Find ("Camera-Gameplay").GetComponent<Camera>();
		
		ccms = transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject ("helpNewGift");
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		// The root sits 0.3 forward of GamePlayRoot, which offsets every child's local z by that
		// amount.
		helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f);
		
		//back ground
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();
		
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		// Keeps the prefab's RGB and only sets alpha to 0.6, so the board stays partly visible
		// through the dim layer.
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0.6f);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6f);
		
		
		//candy
		block1 = ccms._BlockList[2][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = ccms._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		//block mask
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		// Each mask copies the x and y of its cell and uses z -5.5.
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		//hand
		GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		// The hand starts 0.3 to the right of block1.
		hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.3f,block1.localPosition.y,-8f);
		
		
		//candy
		block2 = ccms._BlockList[3][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		//block mask
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		//candy 3
		block = ccms._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = ccms._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		//block mask
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		//candy4
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		//block mask
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		
		//refuse input
		block = ccms._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[2][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[1][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		//help dialog
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		
		helpBox helpbox = helpDialog.GetComponent<helpBox>();
		helpbox.OverwriteAniamtions = true;
		helpbox.LandscapeScale = new Vector3(0.8f, 0.8f, 1f);
		helpbox.UpdatePosition = true;
		helpbox.UpdateToCameraPosition = false;
		helpbox.LandScapePosition = new Vector3(-2f, -2f, -7.6f);
		helpbox.PortraitPosition = new Vector3(0f, 3f, -7.6f);
		
		// Both orientation positions are copied onto a HelpOrientationPosChanges component
		// attached to the dialog.
		helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = helpbox.PortraitPosition;
		helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = helpbox.LandScapePosition;
		
		// Only LandscapeLeft and Portrait are handled; any other orientation leaves the dialog at
		// the prefab's own local position.
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.localPosition = helpbox.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.localPosition = helpbox.PortraitPosition;
		}
		
		helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(630,350);
		
		//Text 1
		GameObject HelpText = helpDialog.transform.Find ("HelpText").gameObject;
		TextMesh helpText = HelpText.GetComponent<TextMesh>();
		helpText.transform.localPosition = new Vector3(0,-0.8f,helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpSU3",6.5f);
		helpText.characterSize = 0.08f;
		
		//hide girl
		Transform girl = helpDialog.transform.Find("girl");
		girl.gameObject.SetActive(false);
		
		
		//Text2
		if(LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
		{
			GameObject HelpText2 = Instantiate( HelpText);
			HelpText2.transform.parent = helpDialog.transform;
			TextMesh helpText2 = HelpText2.GetComponent<TextMesh>();
			helpText2.transform.localPosition = new Vector3(0.23f,0.8f,-0.02f);
			helpText2.gameObject.AddComponent<LocaleText>();
			helpText2.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpSU1",0);
		}
		
		
		//Line
		GameObject line = helpDialog.transform.Find("line").gameObject;
		line.SetActive(true);
		line.transform.localPosition = new Vector3(0,0.09f,line.transform.localPosition.z);
		line.transform.localScale = new Vector3(1,1,1);
		
		//candy bg circle
		GameObject circle_1 = helpDialog.transform.Find("circle").gameObject;
		circle_1.SetActive(true);
		// For EN the circle sits at x -1.98 beside the second text, which is at x 0.23. Other
		// locales center it at x 0.
		if(LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
		{
			circle_1.transform.localPosition = new Vector3(-1.98f,0.8f,circle_1.transform.localPosition.z);
		}
		else
		{
			circle_1.transform.localPosition = new Vector3(0,0.8f,circle_1.transform.localPosition.z);
		}
		
		//candy
		GameObject candy1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		tk2dSprite candy1_ts = candy1.GetComponent<tk2dSprite>();
		candy1_ts.spriteId = candy1_ts.GetSpriteIdByName("Candy_6_Selected");
		candy1.transform.parent = circle_1.transform;
		candy1.transform.localPosition = new Vector3(0,0,-0.01f);
		
		//hand anim
		gameObject.AddComponent<HandAnim>().StartHandAnim(block1, block2 , hand,0.3f,0f,0.25f,-0.25f);
		
		// Input is turned on last, after every collider removal and overlay is in place.
		ccms.EnableGameInput();
	}
	
	//Stage 2 -> Stage 3
	public void finish2Start3()
	{
		// Only the children are destroyed; helpRoot itself survives so Start3 can parent the
		// second stage's objects under it.
		foreach(Transform child in helpRoot.transform)
		{
			Destroy(child.gameObject);
		}
		
		// Returns the four cells raised in Start to z 0; cell [4][3] is raised later and reset in
		// finish4End.
		block = ccms._BlockList[2][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[2][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		
		//enable touch
		block = ccms._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[2][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[1][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		// The coroutine is started by its string name, so renaming Start3 would break this call
		// without a compile error.
		StartCoroutine("Start3");
	}
	
	
	IEnumerator Start3()
	{
		// Input is off while polling canBeSwiped once per frame. It is disabled again after the
		// loop, so it is off when the overlay appears, however it changed during the wait.
		ccms.DisableGameInput();
		
		while(!ccms.canBeSwiped())
		{
			yield return null;
		}
		
		ccms.DisableGameInput();
		yield return new WaitForSeconds(0.5f);
		
		//back ground
		GameObject blackBg = (GameObject)Instantiate (Resources.Load ("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();
		
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0.6f);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6f);
		
		
		
		//candy
		block1 = ccms._BlockList[4][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = ccms._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		//block mask
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		//help dialog
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		
		helpBox helpbox = helpDialog.GetComponent<helpBox>();
		helpbox.OverwriteAniamtions = true;
		helpbox.OrigionalScale = new Vector3(0.7f, 0.7f, 1f);
		helpbox.LandscapeScale = new Vector3(0.8f, 0.8f, 1f);
		helpbox.UpdatePosition = true;
		helpbox.UpdateToCameraPosition = false;
		helpbox.LandScapePosition = new Vector3(-3f, 0f, -7.6f);
		// Portrait y is the raised cell's world y plus 3, while the other values are fixed.
		helpbox.PortraitPosition = new Vector3(0, block1.position.y + 3f, -7.6f);
		
		helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = helpbox.PortraitPosition;
		helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = helpbox.LandScapePosition;
		
		if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpDialog.transform.localPosition = helpbox.LandScapePosition;
		}
		else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			helpDialog.transform.localPosition = helpbox.PortraitPosition;
		}
		
		helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(600,650);
		
		Transform txtObj = helpDialog.transform.Find("HelpText");
		txtObj.transform.localPosition = new Vector3(0,-1.26f,txtObj.transform.localPosition.z);
		TextMesh helpText = txtObj.gameObject.GetComponent<TextMesh>();
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpSU2",5.5f);
		
		//hide girl
		Transform girl = helpDialog.transform.Find("girl");
		girl.gameObject.SetActive(false);
		
		//Line
		GameObject line = helpDialog.transform.Find("line").gameObject;
		line.SetActive(true);
		
		
		// The existing line child is turned 90 degrees and switched to the arrow sprite before
		// cloning, so line2 and line4 inherit that sprite and scale and only need new positions
		// and angles.
		line.transform.localPosition = new Vector3(-0.007f,0.973f,line.transform.localPosition.z);
		line.transform.localScale = new Vector3(1,1,1);
		line.transform.localEulerAngles = new Vector3(0f,0f,90f);
		tk2dSprite line_ts_1 = line.GetComponent<tk2dSprite>();
		line_ts_1.spriteId = line_ts_1.GetSpriteIdByName("arrow");
		
		
		//Line2
		GameObject line2 = Instantiate(line);
		line2.transform.parent = helpDialog.transform;
		line2.transform.localPosition = new Vector3(-0.77f,1.35f,-0.01f);
		line2.transform.localEulerAngles = new Vector3(0f,0f,30f);
		
		
		//Line3
		GameObject line4 = Instantiate(line);
		line4.transform.parent = helpDialog.transform;
		line4.transform.localPosition = new Vector3(0.77f,1.35f,-0.01f);
		line4.transform.localEulerAngles = new Vector3(0f,0f,142f);
		
		//candy bg circle
		GameObject circle_1 = helpDialog.transform.Find("circle").gameObject;
		circle_1.SetActive(true);
		circle_1.transform.parent = helpDialog.transform;
		// circle_1 is set up with its Ballons-bg sprite and scale 0.8 before it serves as the
		// template for three clones.
		circle_1.transform.localPosition = new Vector3(1.47f,0.77f,circle_1.transform.localPosition.z);
		circle_1.transform.localScale = new Vector3(0.8f,0.8f,1f);
		tk2dSprite ts = circle_1.GetComponent<tk2dSprite>();
		ts.spriteId = ts.GetSpriteIdByName("Ballons-bg");
		
		//candy 1
		GameObject candy1 = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		tk2dSprite candy1_ts = candy1.GetComponent<tk2dSprite>();
		candy1_ts.spriteId = candy1_ts.GetSpriteIdByName("Candy_1_Stripe_Side");
		candy1.transform.parent = circle_1.transform;
		candy1.transform.localPosition = new Vector3(0,0,-0.01f);
		candy1.transform.localScale = new Vector3(1.2f,1.2f,1f);
		
		//candy bg circle
		GameObject circle_2 = Instantiate(circle_1);
		circle_2.transform.parent = helpDialog.transform;
		circle_2.transform.localPosition = new Vector3(0,0.18f,-0.01f);
		
		//candy 2
		GameObject candy2 = circle_2.transform.Find("Candy_1(Clone)").gameObject;
		tk2dSprite candy2_ts = candy2.GetComponent<tk2dSprite>();
		candy2_ts.spriteId = candy2_ts.GetSpriteIdByName("Candy_6_Wrapper");
		
		//candy bg circle
		GameObject circle_3 = Instantiate(circle_1);
		circle_3.transform.parent = helpDialog.transform;
		circle_3.transform.localPosition = new Vector3(-1.47f,0.77f,-0.01f);
		
		//candy 3
		GameObject candy3 = circle_3.transform.Find("Candy_1(Clone)").gameObject;
		tk2dSprite candy3_ts = candy3.GetComponent<tk2dSprite>();
		candy3_ts.spriteId = candy3_ts.GetSpriteIdByName("butterflyMain");
		
		//candy bg circle
		GameObject circle_4 = Instantiate(circle_1);
		circle_4.transform.parent = helpDialog.transform;
		circle_4.transform.localPosition = new Vector3(0,2,-0.01f);
		// circle_4 is scaled to 1.3, and its candy, inherited at 1.2, is reset to 1 on the next
		// lines.
		circle_4.transform.localScale = new Vector3(1.3f,1.3f,1f);
		
		//candy 4
		GameObject candy4 = circle_4.transform.Find("Candy_1(Clone)").gameObject;
		candy4.transform.localScale = new Vector3(1,1,1);
		tk2dSprite candy4_ts = candy4.GetComponent<tk2dSprite>();
		candy4_ts.spriteId = candy4_ts.GetSpriteIdByName("Candy_6_Selected");
		
		//circle bg
		ts = circle_4.GetComponent<tk2dSprite>();
		ts.spriteId = ts.GetSpriteIdByName("Circle");
		
		
		
		//ok button
		GameObject okBtn = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		Transform okBtnTxt = okBtn.transform.Find("btnTxt");
		okBtnTxt.gameObject.AddComponent<LocaleText>();
		okBtnTxt.GetComponent<LocaleText>().SetLocaleTextID("ok",0);
		okBtn.transform.parent = helpDialog.transform;
		okBtn.transform.localPosition = new Vector3(0,-2.6f,-8);
		// The button starts at zero width and height, so it is invisible until EnableOkBtn grows
		// it.
		okBtn.transform.localScale = new Vector3(0,0,okBtn.transform.localScale.z);
		
		// Scaling from 0 to 0 over 1 second changes nothing visible and serves as a one-second
		// timer. Its oncomplete calls EnableOkBtn on this object with the button. ignoretimescale
		// lets it run even when time scale is 0.
		iTween.ScaleTo(okBtn,
		               iTween.Hash("x",0,"y",0,"time",1f,"ignoretimescale",true
		                           ,"oncomplete","EnableOkBtn", "oncompletetarget", this.transform.gameObject,"oncompleteparams",okBtn));
	}
	
	void EnableOkBtn(GameObject okBtn)
	{
		// Grows the button to full x and y scale in 0.4 seconds, again unaffected by time scale.
		iTween.ScaleTo(okBtn,
		               iTween.Hash("x",1,"y",1,"time",0.4f,"ignoretimescale",true));
	}
	
	void OnEnable()
	{
		// The same handler serves touch and mouse release. OnDisable removes both, so destroying
		// this component in finish4End stops the callbacks.
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE += OnTouchUpEvent;
	}  
	void OnDisable()
	{
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE -= OnTouchUpEvent;
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		// The raycast reaches 10 units and uses mask 256, which is 1 << 8, so only colliders on
		// layer 8 can be hit.
		Ray ray = boardCam.ScreenPointToRay(pos);
		
		RaycastHit2D hit = Physics2D.Raycast(ray.origin,ray.direction,10,256);  
		if(hit.collider != null )
		{
			// The button is matched by its instance name; Instantiate appends "(Clone)" to the
			// prefab name. Any other btnPurple instance hit on layer 8 would match too.
			if ( hit.transform.name.Equals("btnPurple(Clone)"))
			{
				// Taps count only while GameController reports touch available. The 0.6 second
				// touch delay set next is longer than the 0.5 second wait before finish4End.
				if(GameController.instance.isTouchAvailable())
				{
					GameController.instance.DisableTouchForDelay(0.6f);
					GameController.instance.AddButtonTouchEffect(hit.transform,true);
					
					// The stage value on GamePlay is cleared at the moment of the tap, half a
					// second before the board is restored.
					ccms.helpNewGiftStage = 0;
					
					Invoke ("finish4End", 0.5f);
				}
			}
		}
	}
	
	public void finish4End()
	{
		// Destroying helpRoot removes every remaining tutorial object, including the second
		// dialog, its mask and the dim background.
		ccms.StartHint();
		Destroy(helpRoot);
		
		block = ccms._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[4][3]._Candy.transform;
		// The only cell still raised after finish2Start3 is [4][3], so resetting it returns the
		// board to z 0 throughout.
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		ccms.EnableGameInput();
		
		ccms.helpIsOn = false;
		// Removing this component ends the tutorial and fires OnDisable, which unsubscribes the
		// touch handlers.
		Destroy(gameObject.GetComponent<helpNewGift>());
		
	}
}
