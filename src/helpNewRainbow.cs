/*
 * Drives a scripted three-stage tutorial over the GamePlay board on the same GameObject. Each
 * stage dims the screen with a semi-transparent black sprite, lifts chosen tiles and their candies
 * forward in z, puts a mask sprite over each one, shows a localized help box and a hand hint, and
 * strips the BoxCollider2D from chosen nearby tiles. Start builds the first stage. finish1Start2
 * and finish3Start4 each undo the previous stage and launch a coroutine (Start2, Start4) for the
 * next one, and finish4End clears everything and destroys this component. These calls must come in
 * that order, because each finish method resets exactly the tiles and colliders the stage before
 * it changed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Indexes _BlockList at outer positions 1 to 4 and inner positions 1 to 5, so a board without
/// those entries makes the first access that misses throw.
/// </summary>
public class helpNewRainbow : MonoBehaviour {

	/// <summary>
	/// block and candy are scratch references, reassigned for every tile touched; nothing relies on
	/// their value between calls.
	/// </summary>
	Transform block;
	Transform candy;

	/// <summary>
	/// Only the most recently created mask is kept here; earlier masks are reached only as children
	/// of helpRoot.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every object a stage creates, so clearing its children or destroying it removes a
	/// whole stage at once.
	/// </summary>
	GameObject helpRoot;
	GamePlay ccms;
	/// <summary>
	/// block1 and block2 are the start and end tiles handed to HandAnim: [2][3] to [3][3] in Start,
	/// [3][3] to [3][4] in Start4.
	/// </summary>
	Transform block1;
	Transform block2;
	Camera boardCam;

	// Use this for initialization
	void Start () {

		boardCam = GameObject.Find("Camera-Gameplay").GetComponent<Camera>();

		ccms  = transform.GetComponent<GamePlay>();

		helpRoot = new GameObject("helpNewRainbow");

		// Parented under the gameplay root at local z -0.3, so all overlay depths below are
		// relative to the board.
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3(0, 0f, -0.3f);

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		// The collider on the full-screen dim sprite is the part that covers the board behind it.
		blackBg.AddComponent<BoxCollider2D>();

		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f); 
		
		// Resulting depth order, nearest first: hand -8, dialog -7.6, black background -6, masks
		// -5.5, candies -2.5, tiles -2.
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f); 
		

		// First swipe tile. The tile is lifted to -2 and its candy to -2.5, so the candy stays
		// just in front of its tile.
		block1 = ccms._BlockList[2][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = ccms._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y, -5.5f);	
		GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		// Hand starts 0.25 to the right of the first tile's centre.
		hand.transform.localPosition = new Vector3(block1.localPosition.x+0.25f,block1.localPosition.y, -8f);


		// Second swipe tile, directly below in row 3; the hand animation runs from block1 to here.
		block2 = ccms._BlockList[3][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y, -5.5f);	

		// The other row-3 tiles get the same lift and mask as the swipe pair but no hand.
		block = ccms._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -5.5f);	

		block = ccms._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -5.5f);	

		block = ccms._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -5.5f);	


		block = ccms._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -5.5f);	





		// Together with [3][2] and [3][4], these eight are every neighbour of [2][3] and [3][3]
		// except each other; the two swipe tiles keep their colliders. finish1Start2 must re-add
		// exactly these eight.
		block = ccms._BlockList[3][1]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = ccms._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[2][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		


		// First help box sits low on the board, at y -2.5.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.parent = helpRoot.transform;
		helpDialog.transform.localPosition = new Vector3(-0.35f, -2.5f, -7.6f); 


		helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(560f,180f);

		TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
		helpText.transform.localPosition = new Vector3(-0.4f, helpText.transform.localPosition.y, helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.characterSize = 0.095f;
		// LocaleText is added at run time, so it must exist before SetLocaleTextID is called on
		// it.
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("help51",4f);

		Transform girl = helpDialog.transform.Find("girl");
		girl.localPosition = new Vector3(2.62f, -0.15f, girl.localPosition.z);
		tk2dSprite girlSprite = girl.gameObject.GetComponent<tk2dSprite>();
		girlSprite.SetSprite("girl-left");



		// The four offsets place the hand relative to the start and end tiles; here both carry the
		// 0.25 x shift used for the hand above.
		gameObject.AddComponent<HandAnim>().StartHandAnim(block1,block2,hand,0.25f,0f,0.25f,-0.25f);

		// Input is switched on only after the whole overlay and hand are in place.
		ccms.EnableGameInput();
	}
		
	/// <summary>
	/// Ends stage one and starts stage two; it has to run after Start, since it resets what Start
	/// changed.
	/// </summary>
	public void finish1Start2(){
		// Destroy is deferred to the end of the frame, so removing children while iterating is
		// fine; helpRoot itself is kept for the next stage.
		foreach(Transform go in helpRoot.transform){
			Destroy(go.gameObject);
		}
		// The six tiles lifted in Start go back to z 0. This is a fixed value rather than a saved
		// one, so it assumes tiles and candies rest at z 0.
		block = ccms._BlockList[2][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[2][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][1]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][1]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);



		// Restores the eight colliders removed in Start, each sized 0.75 by 0.75.
		block = ccms._BlockList[3][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = ccms._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[2][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by name, so only a string-based StopCoroutine("Start2") can halt it.
		StartCoroutine("Start2");



	}
	/// <summary>
	/// Polls canBeSwiped once per frame with input off. If it never returns true, stage two never
	/// appears.
	/// </summary>
	IEnumerator Start2(){
		ccms.DisableGameInput();
		while(!ccms.canBeSwiped()){
			yield return null;
		}
		ccms.DisableGameInput();
		// After the board is ready, waits one more second with input off, then re-enables it
		// before building the overlay.
		yield return new WaitForSeconds(1f);
		ccms.EnableGameInput();

		// Same dim background, alpha and depth as in Start.
		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();




		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f); 
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f); 


		// Second help box uses the HelpBox2 prefab, placed near the top at y 2.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		helpDialog.transform.parent = helpRoot.transform;
		helpDialog.transform.localPosition = new Vector3(0f, 2f, -7.6f);
		helpDialog.GetComponent<helpBox>().OrigionalScale = new Vector3(0.8f,0.8f,1f);
		helpDialog.GetComponent<helpBox>().LandscapeScale = new Vector3(0.8f,0.8f,1f);
		helpDialog.GetComponent<helpBox>().OverwriteAniamtions = true;
		// Taller box (500 by 350) leaves room for the line, circle and candy icon under the text.
		helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(500f,350f);
		GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
		TextMesh helpText = helptextObj.GetComponent<TextMesh>();
		helpText.transform.localPosition = new Vector3(0f, -0.7f, helpText.transform.localPosition.z);
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("help53",4.5f);

		Transform girl = helpDialog.transform.Find("girl");
		// This box shows no girl.
		girl.gameObject.SetActive(false);
		// English gets an extra text line copied from HelpText, and its circle is shifted left
		// below to make room; other locales centre the circle.
		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN){
			GameObject help1 = Instantiate(helptextObj);
			help1.transform.parent = helpDialog.transform;
			TextMesh help1Text = help1.GetComponent<TextMesh>();
			help1Text.transform.localPosition = new Vector3(0.46f, 0.96f, -0.02f);
			help1Text.gameObject.AddComponent<LocaleText>();
			help1Text.gameObject.GetComponent<LocaleText>().SetLocaleTextID("help52",0f);
		}

		// The line and circle children exist in the prefab and are switched on here; the circle's
		// x depends on the locale branch below.
		GameObject line = helpDialog.transform.Find("line").gameObject;
		line.SetActive(true);
		line.transform.localPosition = new Vector3(0f, 0.27f, line.transform.localPosition.z);
		line.transform.localScale = new Vector3(0.8f, 1f, 1f);

		GameObject circle = helpDialog.transform.Find("circle").gameObject;
		circle.SetActive(true);

		if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN){
			circle.transform.localPosition = new Vector3(-1.72f, 0.93f, circle.transform.localPosition.z);
		}else{
			circle.transform.localPosition = new Vector3(0f, 0.93f, circle.transform.localPosition.z);
		}
		// Icon-only candy shown inside the circle, using sprite "butterflyMain" at z -0.01 so it
		// sits just in front of the circle.
		GameObject Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		tk2dSprite CandySprite = Candy.GetComponent<tk2dSprite>();
		CandySprite.spriteId = CandySprite.GetSpriteIdByName("butterflyMain");
		Candy.transform.parent = circle.transform;
		Candy.transform.localPosition = new Vector3(0f, 0f, -0.01f);

		// Only [3][3] is highlighted in this stage. It uses the HandAnimMove prefab placed 0.25 to
		// the right, with no HandAnim call.
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HandAnimMove"));
		hand.transform.parent = helpRoot.transform;
		hand.transform.localPosition = new Vector3(block.localPosition.x+0.25f,block.localPosition.y, -8f);

		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y, -5.5f);	


		// Removes the colliders of the four neighbours of [3][3]; finish3Start4 re-adds the same
		// four.
		block = ccms._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
	}

	/// <summary>
	/// Ends stage two and starts stage three; it must follow finish1Start2, because it restores
	/// only what Start2 changed.
	/// </summary>
	public void finish3Start4(){
		foreach(Transform go in helpRoot.transform){
			Destroy(go.gameObject);
		}

		// Only [3][3] was lifted in Start2, so only it returns to z 0.
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[3][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[4][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		// Started by name, like Start2.
		StartCoroutine("Start4");


	}
	IEnumerator Start4(){
		// Yields before building anything, so the children destroyed in finish3Start4 are gone by
		// the time the new overlay is added.
		yield return new WaitForSeconds(0);

		GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();




		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f); 
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f); 


		// Reuses HelpBox1, now near the top at y 2.15 and wider (580) than in Start.
		GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
		helpDialog.transform.parent = helpRoot.transform;
		helpDialog.transform.localPosition = new Vector3(0f, 2.15f, -7.6f); 


		helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(580f,180f);

		TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
		helpText.gameObject.AddComponent<LocaleText>();
		helpText.characterSize = 0.09f;
		helpText.transform.localPosition = new Vector3(0.61f, helpText.transform.localPosition.y, helpText.transform.localPosition.z);
		helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("help54",4.5f);

		// Girl moves to the left side of the box, mirroring the right-side placement in Start.
		helpDialog.transform.Find("girl").localPosition = new Vector3(-2.51f, 0.28f, helpDialog.transform.Find("girl").localPosition.z);



		// Swipe pair for this stage: [3][3] to its right-hand neighbour [3][4].
		block1 = ccms._BlockList[3][3]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y, -5.5f);	
		GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		// Here the hand sits 0.25 below block1, matching the y offset passed to HandAnim
		// below.
		hand.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y-0.25f, -8f);




		block2 = ccms._BlockList[3][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
		maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y, -5.5f);	




		// These six are every neighbour of [3][3] and [3][4] except each other; finish4End must
		// re-add exactly this set.
		block = ccms._BlockList[2][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());


		block = ccms._BlockList[3][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		block = ccms._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[4][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());

		// Reuses the HandAnim added in Start, so that component must still be on this GameObject.
		// The start offsets (0, -0.25) match the hand placement above.
		gameObject.GetComponent<HandAnim>().StartHandAnim(block1,block2,hand,0f,-0.25f,0.25f,-0.25f);

	}
	/// <summary>
	/// Final teardown; it must follow finish3Start4, because it undoes the stage that Start4 built.
	/// </summary>
	public void finish4End(){
		// Removes helpRoot with all remaining overlay children, not only the children as in the
		// earlier finish methods.
		Destroy(helpRoot);
		block = ccms._BlockList[3][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		block = ccms._BlockList[3][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

		// Re-adds the six colliders removed in Start4, sized 0.75 by 0.75 like the others.
		block = ccms._BlockList[2][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
		block = ccms._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

		block = ccms._BlockList[3][2]._Block;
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

		// Clears the GamePlay help flag once the board is back to normal.
		ccms.helpIsOn = false;

		// Removes this component, so none of its methods can run again on this object.
		Destroy(transform.GetComponent<helpNewRainbow>());
	}
}
