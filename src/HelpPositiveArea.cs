/*
 * Runs a one-time tutorial step that dims the board, lifts four cells above the dimming, and shows
 * a help box with a hand animation between two of those cells. Start builds every overlay object
 * under a single root and strips the colliders from six neighbouring cells, so only the taught
 * move stays possible. finish1End is the public exit: it deletes the overlay, puts the cells back
 * at depth 0 and restores those same six colliders. It then calls EndThisHelp, which hands control
 * back to GamePlay and removes this component.
 */
using UnityEngine;

public class HelpPositiveArea : MonoBehaviour
{	
	/// <summary>
	/// Reusable handle for whichever grid cell is being changed at the moment; its value after
	/// Start or finish1End carries no meaning.
	/// </summary>
	private Transform block;
	/// <summary>
	/// Reused the same way for each cell's candy transform.
	/// </summary>
	private Transform candy;
	/// <summary>
	/// Holds only the last mask made, but every mask is a child of helpRoot, so finish1End can
	/// still reach all of them.
	/// </summary>
	private GameObject maskBg;
	/// <summary>
	/// Parent of every object this help creates, so removing its children and then the root clears
	/// the whole overlay.
	/// </summary>
	private GameObject helpRoot;
	
	private GamePlay ccms;
	/// <summary>
	/// block1 and block2 are the cells at [3][4] and [4][4], kept so the hand animation can move
	/// between them.
	/// </summary>
	private Transform block1;
	private Transform block2;
	void Start(){
		
		// The GamePlay component must sit on the same GameObject as this help, because the whole
		// grid is read from it.
		ccms = transform.GetComponent<GamePlay>();
		
		helpRoot = new GameObject(("HelpPositiveArea"));
		helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
		helpRoot.transform.localPosition = new Vector3(0f,0f,-0.3f);

		// The dimmed layer sits at z -6 with alpha 0.6. It gets a collider that its prefab is not
		// shown to have.
		GameObject blackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
		blackBg.transform.parent = helpRoot.transform;
		blackBg.AddComponent<BoxCollider2D>();
		SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r,sr.color.g,sr.color.b,0.6f);
		blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x,blackBg.transform.localPosition.y,-6f);
		
		// Each lifted cell follows the same pattern: block to z -2, candy to -2.5, and a mask
		// under helpRoot at the block's x and y at z -5.5.
		block1 = ccms._BlockList[3][4]._Block;
		block1.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-2f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block1.localPosition.x,block1.localPosition.y,-5.5f);

		GameObject hand = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
		hand.transform.parent = helpRoot.transform;
		// The hand starts 0.2 right of and 0.15 below block1. These match the first two offsets
		// passed to StartHandAnim.
		hand.transform.localPosition = new Vector3(block1.localPosition.x+0.2f,block1.localPosition.y-0.15f,-8f);

		block2 = ccms._BlockList[4][4]._Block;
		block2.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-2f);
		candy = ccms._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block2.localPosition.x,block2.localPosition.y,-5.5f);

		block = ccms._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = ccms._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);

		block = ccms._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-2f);
		candy = ccms._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,-2.5f);
		maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
		maskBg.transform.parent = helpRoot.transform;
		maskBg.transform.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,-5.5f);
		
		// These six cells are the side neighbours of [3][4] and [4][4], other than those two cells
		// themselves. Without colliders they cannot take part in a move, which leaves only the
		// swap between the two taught cells. finish1End must restore exactly this set.
		block = ccms._BlockList[4][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[4][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[2][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][3]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[3][5]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		block = ccms._BlockList[5][4]._Block;
		Destroy(block.GetComponent<BoxCollider2D>());
		
		GameObject HelpBox = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
		HelpBox.transform.parent = helpRoot.transform;
		helpBox helpBoxScript = HelpBox.GetComponent<helpBox>();
		helpBoxScript.OverwriteAniamtions = true;
		helpBoxScript.LandscapeScale = new Vector3(0.8f,0.8f,1f);
		helpBoxScript.UpdatePosition = true;
		helpBoxScript.UpdateToCameraPosition = false;
		helpBoxScript.LandScapePosition = new Vector3(-3.2f,2f,-7.6f);
		helpBoxScript.PortraitPosition = new Vector3(0f,3.1f,-7.6f);
		// For any orientation other than Landscape or Portrait, the box keeps the position it has
		// in its prefab.
		if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Landscape)
		{
			HelpBox.transform.localPosition = helpBoxScript.LandScapePosition;
		}
		else if(OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
		{
			HelpBox.transform.localPosition = helpBoxScript.PortraitPosition;
		}
		// The box is enlarged to 630 by 350 to fit the help text. The text is then moved down to
		// -0.8, below the line and circle.
		HelpBox.GetComponent<tk2dSlicedSprite>().dimensions= new Vector2(630,350);
		GameObject text = HelpBox.transform.Find("HelpText").gameObject;
		TextMesh text1TextMesh = text.GetComponent<TextMesh>();
		text1TextMesh.transform.localPosition = new Vector3(0,-0.8f,text1TextMesh.transform.localPosition.z);
		text1TextMesh.gameObject.AddComponent<LocaleText>();
		text1TextMesh.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
		text1TextMesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtOasisHelp",6);
		text1TextMesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtOasisHelp",6);
		text1TextMesh.characterSize = 0.08f;
		
		Transform girl = HelpBox.transform.Find("girl");
		girl.gameObject.SetActive(false);
		
		// Only the EN locale gets a second text line with the area name above the help text.
		// The circle moves left to -1.98 to make room for it, and other locales center it at 0.
		if(LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
		{
			GameObject textDown = GameObject.Instantiate(text);
			textDown.transform.parent = HelpBox.transform;
			TextMesh text2TextMesh = textDown.GetComponent<TextMesh>();
			text2TextMesh.transform.localPosition = new Vector3(0.23f,0.8f,-0.02f);
			text2TextMesh.gameObject.AddComponent<LocaleText>();
			text1TextMesh.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
			text2TextMesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtOasisName",4);
		}
		
		GameObject line = HelpBox.transform.Find("line").gameObject;
		line.SetActive(true);
		line.transform.localPosition = new Vector3(0,0.09f,line.transform.localPosition.z);
		line.transform.localScale = new Vector3(1,1,1);
		
		GameObject circle = HelpBox.transform.Find("circle").gameObject;
		circle.SetActive(true);
		if(LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
		{
			circle.transform.localPosition = new Vector3(-1.98f,0.8f,circle.transform.localPosition.z);

		}
		else
		{
			circle.transform.localPosition = new Vector3(0,0.8f,circle.transform.localPosition.z);
		}
		
		// A BgBox prefab is reused as a plain sprite, with its sprite swapped by name for the
		// pattern picture shown inside the circle. At z -0.01 it draws just in front of the
		// circle, at 0.8 of its size.
		GameObject posPatten = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBox"));
		tk2dSprite ps = posPatten.GetComponent<tk2dSprite>();
		ps.spriteId = ps.GetSpriteIdByName("Positive-area-pattern");
		posPatten.transform.parent = circle.transform;
		posPatten.transform.localPosition = new Vector3(0f,0f,-0.01f);
		posPatten.transform.localScale = new Vector3(0.8f,0.8f,1f);	
		
		// The last four numbers are the hand offsets; the first pair matches the hand's starting
		// offset from block1.
		gameObject.AddComponent<HandAnim>().StartHandAnim(block1, block2,hand,0.2f,-0.15f,0.25f,-0.25f);
		ccms.EnableGameInput();
	}

	/// <summary>
	/// Expected to be called once the taught move is finished. It relies on helpRoot and the cells
	/// set up in Start.
	/// </summary>
	public void finish1End()
	{
		// Destroy is deferred until the end of the frame, so removing children while looping over
		// helpRoot's transform does not change the loop.
		foreach(Transform children in helpRoot.transform)
		{
			Destroy(children.gameObject);
		}

		block = ccms._BlockList[3][4]._Block;
		// Sets the z of each lifted cell and its candy straight to 0; any depth they had before
		// Start is not stored.
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[3][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[4][4]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[4][4]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[4][3]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[4][3]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[4][5]._Block;
		block.localPosition = new Vector3(block.localPosition.x,block.localPosition.y,0f);
		candy = ccms._BlockList[4][5]._Candy.transform;
		candy.localPosition = new Vector3(candy.localPosition.x,candy.localPosition.y,0f);
		
		block = ccms._BlockList[4][3]._Block;
		// Added colliders are given a 0.75 by 0.75 size for each of the six cells.
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[4][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[2][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[3][3]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[3][5]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		block = ccms._BlockList[5][4]._Block;
		block.gameObject.AddComponent<BoxCollider2D>();
		block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f,0.75f);
		
		EndThisHelp();
	}
	
	/// <summary>
	/// Called only from finish1End, after the overlay is gone and the colliders are back.
	/// </summary>
	private void EndThisHelp()
	{
		// The hint system is restarted and input is enabled again before helpIsOn is cleared.
		ccms.StartHint();
		Destroy (helpRoot);
		ccms.EnableGameInput();
		ccms.helpIsOn = false;
		// The component and root are destroyed at the end of the frame, so the lines before this
		// still run on live objects.
		Destroy(transform.GetComponent<HelpPositiveArea>());
	}
}
