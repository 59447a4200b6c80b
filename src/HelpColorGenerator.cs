/*
 * Runs a one-off guided move on the GamePlay board that shares this GameObject. Start dims the
 * board with a semi-transparent blocker and lifts five cells around [4][3] and [4][4] in z,
 * putting a mask under each. It then removes the colliders from the pair's six other orthogonal
 * neighbours, shows a localized dialog with a ColorGenerator3 preview, and starts a hand animation
 * between the two cells. Every temporary object is parented to helpRoot. finish1End, called from
 * outside once the move is done, undoes the z and collider changes, then EndThisHelp hands control
 * back and removes this component.
 */
using UnityEngine;

public class HelpColorGenerator : MonoBehaviour {
    /// <summary>
    /// block and candy are scratch references reassigned for each cell in turn, and maskBg holds
    /// only the most recently created mask; only block1 and block2 keep their cells for the
    /// component's lifetime.
    /// </summary>
    private Transform block;
    private Transform candy;
    private GameObject maskBg;

    /// <summary>
    /// Parent of every object this help creates, so finish1End can clear them by iterating its
    /// children and EndThisHelp by destroying it.
    /// </summary>
    private GameObject helpRoot;

    private GamePlay ccms;

    /// <summary>
    /// block1 is cell [4][4] and block2 is cell [4][3]; both go to HandAnim, block2 first.
    /// </summary>
    private Transform block1, block2;
    // Use this for initialization
    void Start () {

        // Expects GamePlay on the same GameObject with _BlockList already filled, because every
        // cell lookup below indexes it directly with no bounds or null checks.
        ccms = this.transform.GetComponent<GamePlay>();

        helpRoot = new GameObject("HelpColorGenerator"); 
        helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
        helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f); 

        GameObject BlackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        BlackBg.transform.parent = helpRoot.transform;
        // The full-screen dim gets a collider, and its alpha becomes 0.6 while the prefab's RGB is
        // kept.
        BlackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = BlackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        BlackBg.transform.localPosition = new Vector3(BlackBg.transform.localPosition.x, BlackBg.transform.localPosition.y, -6f);


        // Each highlighted cell follows the same pattern: the block goes to z -2, its candy to z
        // -2.5, and a BgBoxMask sits at the block's x,y with z -5.5. finish1End later sets block
        // and candy z to 0.
        block1 = ccms._BlockList[4][4]._Block;
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f); 
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        block2 = ccms._BlockList[4][3]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f); 
        candy = ccms._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

        // The hand starts at block2 shifted by (+0.2, -0.2), the same first offset pair passed to
        // StartHandAnim below.
        GameObject handMove = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
        handMove.transform.parent = helpRoot.transform;
        handMove.transform.localPosition = new Vector3(block2.localPosition.x+0.2f, block2.localPosition.y-0.2f, -8f);


        // [3][3], [5][3] and [4][2] are lifted and masked like the pair, so they stay highlighted
        // beside [4][3], but their colliders are removed below.
        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        maskBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // The six cells stripped here are the orthogonal neighbours of [4][3] and [4][4] other
        // than each other: [3][3], [5][3] and [4][2] around [4][3], and [3][4], [4][5] and [5][4]
        // around [4][4]. finish1End re-adds all six.
        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[4][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());
        block = ccms._BlockList[5][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());



        GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.transform.parent = helpRoot.transform;

        // These settings are stored on helpBox; the two positions are also used right below to
        // place the dialog for the current orientation.
        helpBox helpBoxScript = helpDialog.GetComponent<helpBox>();
        helpBoxScript.OverwriteAniamtions = true;
        helpBoxScript.LandscapeScale = new Vector3(0.8f, 0.8f, 1);
        helpBoxScript.UpdatePosition = true;
        helpBoxScript.UpdateToCameraPosition = false;
        helpBoxScript.LandScapePosition = new Vector3(2.2f, 2f, -7.6f);
        helpBoxScript.PortraitPosition = new Vector3(0f, 3.1f, -7.6f);

        // Only LandscapeLeft and Portrait are handled; any other orientation leaves the dialog at
        // its prefab position.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
            helpDialog.transform.localPosition = helpBoxScript.LandScapePosition;
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
            helpDialog.transform.localPosition = helpBoxScript.PortraitPosition;



        tk2dSlicedSprite sp = helpDialog.GetComponent<tk2dSlicedSprite>();
        sp.dimensions = new Vector2(630, 350f);

        GameObject text1 = helpDialog.transform.Find("HelpText").gameObject;
        TextMesh text1p = text1.GetComponent<TextMesh>();
        text1p.transform.localPosition = new Vector3(0, -0.8f, text1p.transform.localPosition.z);
        text1p.gameObject.AddComponent<LocaleText>();
        text1p.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
        text1p.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSprayHelp", 6f);
        text1p.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSprayHelp", 6f);

        text1p.characterSize = 0.08f;

        // The girl picture is hidden in this dialog, whereas HelpDart keeps it and moves it.
        Transform girlPicTransform = helpDialog.transform.Find("girl");
        girlPicTransform.gameObject.SetActive(false);

        // For English only, a second line cloned from HelpText shows txtSprayName at (0.23, 0.8).
        // The circle below then moves to x -1.98 to sit beside it, while other locales keep the
        // circle centred at x 0.
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
        {
            GameObject text2 = GameObject.Instantiate(text1);
            text2.transform.parent = helpDialog.transform;
            TextMesh text2p = text2.GetComponent<TextMesh>();
            text2p.transform.localPosition = new Vector3(0.23f, 0.8f, -0.02f);
            text2p.gameObject.AddComponent<LocaleText>();
            text1p.gameObject.GetComponent<LocaleText>().DoChangeFontForIndia = false;
            text2p.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtSprayName", 4f);
        }

        GameObject line = helpDialog.transform.Find("line").gameObject;
        line.SetActive(true);
        line.transform.localPosition = new Vector3(0, 0.09f, line.transform.localPosition.z);
        line.transform.localScale = new Vector3(1f, 1f, 1f);

        GameObject circle = helpDialog.transform.Find("circle").gameObject;
        circle.SetActive(true);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.EN)
            circle.transform.localPosition = new Vector3(-1.98f, 0.8f, circle.transform.localPosition.z);
        else
        circle.transform.localPosition = new Vector3(0, 0.8f, circle.transform.localPosition.z);

        // The ColorGenerator3 preview is parented to the circle at z -0.01 relative to it, and its
        // whole hierarchy moves to layer 8.
        GameObject showBox = GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/ColorGenerator3")) as GameObject;
        showBox.transform.parent = circle.transform;
        ExtenstionMethods.SetLayerRecursively(showBox,8);
        showBox.transform.localPosition = new Vector3(0, 0, -0.01f);


        // HandAnim is added to this same GameObject and receives block2 ([4][3]) first, then
        // block1, with offsets 0.2, -0.2, 0.25 and -0.25. Game input is enabled only after the
        // whole overlay is built.
        HandAnim handAnim = this.gameObject.AddComponent<HandAnim>();
        handAnim.StartHandAnim(block2, block1, handMove, 0.2f, -0.2f, 0.25f, -0.25f);
        ccms.EnableGameInput();
	}

    /// <summary>
    /// Requires Start to have run, since it uses helpRoot and the board cells. Destroying
    /// helpRoot's children first removes the dim, masks, hand and dialog. The five lifted cells
    /// then get z 0 for both block and candy.
    /// </summary>
    public void finish1End()
    {
        foreach (Transform child in helpRoot.transform) {
            Destroy(child.gameObject);
        }

        block = ccms._BlockList[4][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -0f); 
        candy = ccms._BlockList[4][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -0f);

        block = ccms._BlockList[4][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -0f);
        candy = ccms._BlockList[4][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -0f);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -0f); 
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -0f); 

        block = ccms._BlockList[5][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -0f); 
        candy = ccms._BlockList[5][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -0f); 

        block = ccms._BlockList[4][2]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -0f); 
        candy = ccms._BlockList[4][2]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -0f);
        


        // Each re-added collider on the six stripped neighbours is explicitly sized 0.75 x 0.75.
        block = ccms._BlockList[3][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[5][3]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[4][2]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[3][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[4][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);
        block = ccms._BlockList[5][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        EndThisHelp();
    }

    /// <summary>
    /// Hints restart and input is re-enabled before helpIsOn clears. Unity defers Destroy to the
    /// end of the frame, so the lines after each Destroy still run. Once the component is removed,
    /// it must be added again to show this help a second time.
    /// </summary>
    private void EndThisHelp()
    {
        ccms.StartHint();
        Destroy(helpRoot);
        ccms.EnableGameInput();
        ccms.helpIsOn = false;
        Destroy(this.transform.GetComponent<HelpColorGenerator>());
    }
}
