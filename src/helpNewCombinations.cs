/*
 * Shows a one-screen tutorial over the board. When the component starts, it dims the board and
 * lifts the blocks and candies of grid cells [0][2] and [0][3] forward, each with a mask. It turns
 * off the colliders of four neighbouring cells and opens a help box with six example candy pairs
 * and an OK button, while a hand animates between the two lifted blocks. Touch and mouse releases
 * go to OnTouchUpEvent, which raycasts through the board camera; a hit on the button runs
 * finish1Start2, which undoes the board changes and then calls finishThisHelp to remove the
 * overlay and this component. The component must share its GameObject with GamePlay, whose block
 * grid it reads and edits.
 */
using UnityEngine;

public class helpNewCombinations : MonoBehaviour
{
	/// <summary>
	/// Scratch references reused for every cell this class touches, so after any step they hold
	/// only the last cell handled.
	/// </summary>
	Transform block;
	Transform candy;
	/// <summary>
	/// Holds only the second mask created; both masks are children of helpRoot and go away with it.
	/// </summary>
	GameObject maskBg;
	/// <summary>
	/// Parent of every overlay object, so destroying its children or the root clears the overlay in
	/// one step.
	/// </summary>
	GameObject helpRoot;
	
	GamePlay ccms; 
	/// <summary>
	/// Endpoints handed to HandAnim; the hand moves from block1 to block2.
	/// </summary>
	Transform block1;
	Transform block2;
	Camera boardCam;
	bool canPressBack;
	
	void Start () {
		// The camera is found by name, and OnTouchUpEvent converts screen points into rays with
		// it.
		boardCam=GameObject.Find("Camera-Gameplay").GetComponent<Camera>();
		ccms = transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject("helpNewCombinations");
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3(0,0,-0.3f);
		
		GameObject bg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		bg.transform.parent = helpRoot.transform;
		bg.AddComponent<BoxCollider2D>();
		SpriteRenderer spr = bg.GetComponent<SpriteRenderer>();
		// Keeps the prefab's RGB and sets only alpha to 0.6, giving a translucent dim layer.
		spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, 0.6f);
		bg.transform.localPosition = new Vector3(bg.transform.localPosition.x,bg.transform.localPosition.y,-6);
		
		
		
		
		//功能表演示1
		
		block1 = ccms._BlockList[0][2]._Block;
		// Lifts the block to z -2 and its candy to -2.5; finish1Start2 later sets both to 0 rather
		// than to their earlier depth.
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2);
		
		candy = ccms._BlockList[0][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);
		
		
		GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
		// The sprite name, space included, must match the sprite collection exactly.
		hand.GetComponent<tk2dSprite>().SetSprite("Hand_ down");
		hand.transform.parent = helpRoot.transform;
		hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y, -8);
		
		
		
		//功能表演示2
		
		block2 = ccms._BlockList[0][3]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2);
		
		candy = ccms._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		
		maskBg = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);
		
		
		block = ccms._BlockList[0][1]._Block;
		// Cells [0][1], [0][4], [1][2] and [1][3] lose their colliders so raycasts cannot hit them
		// during the demo; finish1Start2 adds 0.75 by 0.75 colliders back.
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[0][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[1][2]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		block = ccms._BlockList[1][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		
		
		
		GameObject helpBoxAsset= (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox"));
		helpBoxAsset.transform.parent = helpRoot.transform;
		// Fixed 0.7 scale for both the landscape and original scale, with position updates on.
		helpBoxAsset.GetComponent<helpBox>().OverwriteAniamtions = true;
		helpBoxAsset.GetComponent<helpBox>().LandscapeScale = new Vector3(.7f,.7f,1f);
		helpBoxAsset.GetComponent<helpBox>().UpdatePosition = true;
		helpBoxAsset.GetComponent<helpBox>().OrigionalScale = new Vector3(.7f,.7f,1f);
		
		
		 //customizing helpbox for this tutorial
		helpBoxAsset.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2 (600, 675);
		
		///text mesh 
		TextMesh helpMesh = helpBoxAsset.transform.Find("HelpText").GetComponent<TextMesh>();
		helpMesh.transform.localPosition = new Vector3(0,2.32F,helpMesh.transform.localPosition.z);
		helpMesh.gameObject.AddComponent<LocaleText>();
		// Text comes from locale ID "helpSW2"; the second argument is passed through as given.
		helpMesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpSW2",5.5f);
		
		
		//girl
		Transform girl = helpBoxAsset.transform.Find("girl");
		// The girl figure is hidden and the patti panel becomes the template for each example row.
		girl.gameObject.SetActive(false);
		//patti
		GameObject patti = helpBoxAsset.transform.Find("patti").gameObject;
		patti.SetActive(true);
		patti.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(220,100);
		patti.transform.localPosition = new Vector3(-1.3f,0.95f,-0.01f);
		
		//put candies into patti pc
		GameObject candyIcon = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		// Icons are named candy1 and candy2 so the copies below can find them with Find and swap
		// only their sprites.
		candyIcon.name = "candy1";
		tk2dSprite spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_6_Stripe_Side");
		candyIcon.transform.parent = patti.transform;
		candyIcon.transform.localPosition = new Vector3(-0.6f,0,-0.01f);
		
		//"plus" sign between candies and pc
		GameObject plus = helpBoxAsset.transform.Find("plus").gameObject;
		plus.name = "plus";
		plus.SetActive(true);
		// The plus sign moves under patti, so every copy of patti includes it between the two
		// candies.
		plus.transform.parent = patti.transform;
		plus.transform.localPosition = new Vector3(0,0,-0.01f);
		plus.transform.GetComponent<Renderer>().enabled = true;
		
		candyIcon = (GameObject) Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
		candyIcon.name = "candy2";
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_3_Stripe_Side");
		candyIcon.transform.parent = patti.transform;
		candyIcon.transform.localPosition = new Vector3(0.6f,0,-0.01f);
		
		//patti copy
		GameObject patti1 = Instantiate(patti);
		patti1.transform.parent = helpBoxAsset.transform;
		patti1.transform.localPosition = new Vector3(1.3f,0.95f,-0.01f);
		
		candyIcon = patti1.transform.Find("candy1").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_1_Stripe_Up");
		
		candyIcon = patti1.transform.Find("candy2").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_2_Wrapper");
		
		//patti copy 2
		GameObject patti2 = Instantiate(patti);
		patti2.transform.parent = helpBoxAsset.transform;
		patti2.transform.localPosition = new Vector3(-1.3f,-0.35f,-0.01f);
		
		candyIcon = patti2.transform.Find("candy1").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_4_Wrapper");
		
		candyIcon = patti2.transform.Find("candy2").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_7_Wrapper");
		
		//patti copy 3
		GameObject patti3 = Instantiate(patti);
		patti3.transform.parent = helpBoxAsset.transform;
		patti3.transform.localPosition = new Vector3(1.3f,-0.35f,-0.01f);
		
		candyIcon = patti3.transform.Find("candy1").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_2_Fish_Wrapper");
		
		candyIcon = patti3.transform.Find("candy2").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_5_Stripe_Side");
		
		//patti copy 4
		GameObject patti4 = Instantiate(patti);
		patti4.transform.parent = helpBoxAsset.transform;
		patti4.transform.localPosition = new Vector3(-1.3f,-1.65f,-0.01f);
		
		candyIcon = patti4.transform.Find("candy1").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_6_Fish_Wrapper");
		
		candyIcon = patti4.transform.Find("candy2").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("Candy_3_Wrapper");
		
		//patti copy 5
		GameObject patti5 = Instantiate(patti);
		patti5.transform.parent = helpBoxAsset.transform;
		patti5.transform.localPosition = new Vector3(1.3f,-1.65f,-0.01f);
		
		candyIcon = patti5.transform.Find("candy1").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("butterflyMain");
		
		candyIcon = patti5.transform.Find("candy2").gameObject;
		spro = candyIcon.GetComponent<tk2dSprite>();
		spro.spriteId = spro.GetSpriteIdByName("butterflyMain");
		
		
		
		/// btnPurple section 
		GameObject btnPurple =  (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/btnPurple"));
		btnPurple.transform.parent = helpBoxAsset.transform;
		Transform btnPurpleText  = btnPurple.transform.Find ("btnTxt");
		
		btnPurpleText.gameObject.AddComponent<LocaleText>();
		// The button label uses locale ID "ok" with 0 as the second argument.
		btnPurpleText.GetComponent<LocaleText>().SetLocaleTextID("ok",0);
		
		
		/// end btnPurple section 
		btnPurple.transform.localPosition = new Vector3(0,-2.7f,-8);
		//handle orientation 
		
		helpBoxAsset.AddComponent<HelpOrientationPosChanges>().potraitPosition = new Vector3(0,-1.5f,-7.6f)  ;
		helpBoxAsset.GetComponent<HelpOrientationPosChanges>().landscapePosition = new Vector3(-3,-0.6f,-7.6f);
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
		{
			helpBoxAsset.transform.localPosition = new Vector3(-3,-0.6f,-7.6f);
		}else{
			helpBoxAsset.transform.localPosition = new Vector3(0,-1.5f,-7.6f);
		}
		
		// The hand is a child of helpRoot, so it is destroyed along with the overlay.
		gameObject.AddComponent<HandAnim>().StartHandAnim(block1,block2,hand,0.25f,0.0f,0.25f,0.25f);
		
		canPressBack = true;
	}
	
	/// <summary>
	/// Undoes what Start did to the board and then ends the tutorial. Destroy is deferred to the
	/// end of the frame, so looping over helpRoot's children while destroying them is safe; the
	/// lifted cells go back to z 0 and the four neighbours get colliders again.
	/// </summary>
	public void finish1Start2()
	{
		foreach(Transform _child in helpRoot.transform)
		{
			Destroy(_child.gameObject);
		}
		//还原现在块的碎片
		block = ccms._BlockList[0][2]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = ccms._BlockList[0][2]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = ccms._BlockList[0][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0);
		candy = ccms._BlockList[0][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0);
		
		block = ccms._BlockList[0][1]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[0][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		
		
		block = ccms._BlockList[1][2]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		block = ccms._BlockList[1][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		finishThisHelp();
	}
	
	/// <summary>
	/// Subscribes while enabled; removing the component in finishThisHelp triggers OnDisable, which
	/// detaches the handler.
	/// </summary>
	void OnEnable(){
		Gesture.onTouchUpE += OnTouchUpEvent;
		Gesture.onMouse1UpE+=OnTouchUpEvent;
	}
	void OnDisable(){
		Gesture.onTouchUpE -= OnTouchUpEvent;
		Gesture.onMouse1UpE-=OnTouchUpEvent;
	}
	void OnTouchUpEvent(Vector2 pos)
	{
		Ray _ray = boardCam.ScreenPointToRay(pos);
        // Ray length is 10 and mask 256 limits hits to layer 8 only.
        RaycastHit2D _hit = Physics2D.Raycast(_ray.origin,_ray.direction,10,256);
        
		if(_hit.collider != null)
		{
			// Matches by instantiated name, since Unity appends "(Clone)"; renaming the prefab or
			// the instance stops the button from responding.
			if(_hit.transform.name.Equals("btnPurple(Clone)"))
			{
				if(GameController.instance.isTouchAvailable() && GameController.instance.isGamePaused == false)
				{
					// Locks touch for 0.6 seconds so a second release cannot run the teardown
					// again.
					GameController.instance.DisableTouchForDelay(0.6f);
			
					GameController.instance.AddButtonTouchEffect(_hit.transform, true);
			
					// The help stage goes back to 0 before teardown.
					ccms.helpNewCombinationsStage = 0;
					finish1Start2();
				}
			}
		}
		
	}

	/// <summary>
	/// Public, so callers can end the help directly; that skips finish1Start2, leaving the cells
	/// lifted and the four neighbours without colliders. It destroys the whole overlay root, clears
	/// GamePlay's helpIsOn and removes this component.
	/// </summary>
	public void finishThisHelp()
	{
		Destroy(helpRoot);
		ccms.helpIsOn = false;
		Destroy(transform.GetComponent<helpNewCombinations>());
	}
	
}
