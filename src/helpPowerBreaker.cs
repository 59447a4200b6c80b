/*
 * Runs a two-stage power breaker tutorial on the board held by the GamePlay component on the same
 * object. Start builds stage one under a new helpRoot object: a dimmed background, masks and
 * changed z values on a set of board cells, a hand moving between two cells, and a help dialog. It
 * also strips touch colliders from nearby cells. finish1Start2 clears stage one, restores those
 * cells and colliders, and launches the Start2 coroutine, which waits until the board can be
 * swiped before building stage two the same way on other cells. finish2End undoes stage two and
 * schedules finishThisHelp, which starts hints, clears helpIsOn and removes helpRoot and this
 * component. Each finish method puts back z values and colliders only for the cells it lists, so
 * those lists must match the cells its setup method changed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Start reads ccms._BlockList at fixed indices up to [4][4] and [3][7], so the board must already
/// be filled and at least that large when Start runs.
/// </summary>
public class helpPowerBreaker : MonoBehaviour
{
    /// <summary>
    /// Scratch reference reused for every cell being raised, reset or having its collider changed;
    /// its value matters only in the step that just set it.
    /// </summary>
    Transform block;
    /// <summary>
    /// Scratch reference to the candy of the cell just handled, reused the same way as block.
    /// </summary>
    Transform candy;
    /// <summary>
    /// Holds only the most recently created mask; every mask is parented to helpRoot and is removed
    /// with helpRoot's children, not through this field.
    /// </summary>
    GameObject maskBg;
    /// <summary>
    /// Parent of every object the tutorial creates. finish1Start2 and finish2End destroy its
    /// children but keep it, and finishThisHelp destroys it.
    /// </summary>
    GameObject helpRoot;

    /// <summary>
    /// GamePlay component on this same GameObject; it supplies the board cells and the input,
    /// swipe, hint and flag controls.
    /// </summary>
    GamePlay ccms;

    /// <summary>
    /// Cells [2][3] and [2][4] from stage one, kept in their own fields because HandAnim moves the
    /// hand between them.
    /// </summary>
    Transform block1;
    Transform block2;

    void Start()
    {
        // GetComponent needs GamePlay on this same GameObject; without it every ccms access below
        // throws.
        ccms = GetComponent<GamePlay>();
        helpRoot = new GameObject("helpPowerBreaker");
        // helpRoot sits under the gameplay root at local z -0.3, so each child's local z below is
        // shifted by that amount relative to that root.
        helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
        helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f);

        // blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        // The added collider gives the dim sprite its own 2D physics shape; it is destroyed along
        // with the other children of helpRoot.
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();

        // Only alpha is replaced, set to 0.6, so the prefab's RGB stays.
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        // In helpRoot space the dim layer uses z -6, masks -5.5, the help box -7.6 and the hand
        // -8; keep these relative values when changing any one.
        blackBg.transform.localPosition = new Vector3(
                    blackBg.transform.localPosition.x,
                    blackBg.transform.localPosition.y,
                    -6f);

        // candy
        block1 = ccms._BlockList[2][3]._Block;
        // Block and candy of cell [2][3] move to z -2 and -2.5, so the candy sits 0.5 further
        // along negative z than its block; finish1Start2 sets both back to 0.
        block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        // The mask copies block1's local x and y and takes z -5.5 in helpRoot space.
        maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

        // hand
        GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
        hand.transform.parent = helpRoot.transform;
        // The hand starts 0.25 right of and 0.45 below block1, the same offsets passed to HandAnim
        // as its first pair.
        hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y - 0.45f, -8f);

        // Cell [2][4] gets the same raise and mask, and block2 keeps it for HandAnim.
        block2 = ccms._BlockList[2][4]._Block;
        block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);
        // candy is overwritten here; the [2][3] candy is reached again only through _BlockList.
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        //mask bg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);


        //2p1 action - up
        block = ccms._BlockList[0][4]._Block;
        // The same raise-and-mask step repeats for [0][4], [1][4], [3][4], [3][3] and [3][5];
        // finish1Start2 resets each of these, so a cell added here needs a matching reset there.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[0][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);


        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        //2p1 action - down
        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        // box check block
        block = ccms._BlockList[0][4]._Block;
        // Colliders are destroyed on the five cells just raised plus [1][3], [2][2] and [2][5], so
        // [2][3] and [2][4] keep theirs; finish1Start2 adds a 0.75 by 0.75 collider back to
        // exactly these eight.
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[1][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[3][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[3][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[3][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[1][3]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[2][2]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[2][5]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());


        // help box
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.transform.parent = helpRoot.transform;
        helpBox helpbox = helpDialog.GetComponent<helpBox>();

        // These helpBox settings are made only in stage one; Start2 sets positions only.
        helpbox.OverwriteAniamtions = true;
        helpbox.LandscapeScale = new Vector3(0.8f, 0.8f, 1);
        helpbox.UpdatePosition = true;
        helpbox.UpdateToCameraPosition = false;

        // Landscape and portrait positions are stored on helpBox and on the added
        // HelpOrientationPosChanges, then one of them is applied right away for the current
        // orientation.
        helpbox.LandScapePosition = new Vector3(-0f, -1.4f, -7.6f);
        helpbox.PortraitPosition = new Vector3(0f, -2.0f, -7.6f);

        helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = helpbox.PortraitPosition;
        helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = helpbox.LandScapePosition;

        // Only LandscapeLeft and Portrait are matched; for any other orientation value the dialog
        // keeps the prefab's local position here.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            helpDialog.transform.localPosition = helpbox.LandScapePosition;
        } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            helpDialog.transform.localPosition = helpbox.PortraitPosition;
        }
       
        // The sliced sprite is 630 by 350 in stage one; stage two uses 545 by 330.
        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(630f, 350f);

        // Find returns null when the prefab has no child named HelpText, and .gameObject would
        // then throw; the same holds for girl, line and circle below.
        GameObject helptextObj = helpDialog.transform.Find("HelpText").gameObject;
        TextMesh helpText = helptextObj.GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0, -0.8f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        // The text comes from key txtPowerBreaker; the second argument is 5.5 here and 5 in stage
        // two and is passed on unchanged.
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtPowerBreaker", 5.5f);
        helpText.characterSize = 0.08f;

        Transform girl = helpDialog.transform.Find("girl");
        girl.gameObject.SetActive(false);

        // For the JA locale only, HelpText is cloned into an extra text object keyed
        // txtPowerBreakerName, and the circle below moves to x -1.98 instead of 0.
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.JA)
        {
            GameObject helptextName = GameObject.Instantiate<GameObject>(helptextObj);
            helptextName.transform.parent = helpDialog.transform;
            TextMesh helpNameText = helptextName.GetComponent<TextMesh>();
            helpNameText.transform.localPosition = new Vector3(0.23f, 0.8f, -0.02f);
            helpNameText.gameObject.AddComponent<LocaleText>();
            helpNameText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtPowerBreakerName", 0);
        }

        // line is switched on at unit scale here; stage two scales it to 0.8 in x.
        GameObject line = helpDialog.transform.Find("line").gameObject;
        line.SetActive(true);
        line.transform.localPosition = new Vector3(0f, 0.09f, line.transform.localPosition.z);
        line.transform.localScale = new Vector3(1, 1, 1);

        GameObject circle = helpDialog.transform.Find("circle").gameObject;
        circle.SetActive(true);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.JA)
        {
            circle.transform.localPosition = new Vector3(-1.98f, 0.8f, circle.transform.localPosition.z);
        }
        else
        {
            circle.transform.localPosition = new Vector3(0.0f, 0.8f, circle.transform.localPosition.z);
        }

        // The icon prefab is parented to circle at local z -0.01, a small offset along negative z
        // from the circle.
        GameObject Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/powerBreakerHelp"));
        Candy.transform.parent = circle.transform;
        Candy.transform.localPosition = new Vector3(0, 0, -0.01f);

        // HandAnim gets both cells, the hand and two offset pairs: (0.25, -0.45), which matches
        // the hand's start offset from block1, and (0.25, -0.25).
        gameObject.AddComponent<HandAnim>().StartHandAnim(block1, block2, hand, 0.25f, -0.45f, 0.25f, -0.25f);

        // Input is turned on only after every overlay and collider change above is in place.
        ccms.EnableGameInput();
    }

    /// <summary>
    /// Ends stage one and starts stage two. helpRoot is used without a null check, so this must run
    /// only after Start.
    /// </summary>
    public void finish1Start2()
    {
        // Destroy takes effect at the end of the frame, so destroying children inside this loop
        // does not disturb it; helpRoot itself stays for stage two.
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Z goes back to 0 for the seven cells Start raised, block first and then candy for each.
        block = ccms._BlockList[2][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[2][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[2][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        //2p1 action - up
        block = ccms._BlockList[0][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[0][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[1][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[1][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        //2p1 action - down
        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // repair box check block
        block = ccms._BlockList[3][4]._Block;
        // The eight cells stripped in Start get a new BoxCollider2D sized 0.75 by 0.75;
        // GetComponent finds it because the old collider was destroyed in an earlier frame.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[0][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[1][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[3][3]._Block;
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

        block = ccms._BlockList[2][5]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Started by name, so the method must stay named Start2, and only StopCoroutine with that
        // same string can stop it.
        StartCoroutine("Start2");
    }


    /// <summary>
    /// Builds stage two after the board settles, using the same helpRoot as stage one.
    /// </summary>
    private IEnumerator Start2()
    {
        // Input is off while canBeSwiped is polled once per frame, turned off again once it
        // returns true, then turned back on after a one second wait; only then is the stage-two
        // overlay built.
        ccms.DisableGameInput();
        while (!ccms.canBeSwiped())
        {
            yield return null;
        }
        ccms.DisableGameInput();

        yield return new WaitForSeconds(1f);
        ccms.EnableGameInput();

        // blackbg
        GameObject blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        blackBg.transform.parent = helpRoot.transform;
        blackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = blackBg.GetComponent<SpriteRenderer>();

        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        blackBg.transform.localPosition = new Vector3(
                    blackBg.transform.localPosition.x,
                    blackBg.transform.localPosition.y,
                    -6f);

        // candy 
        block = ccms._BlockList[3][4]._Block;
        // Cell [3][4] is raised first so the hand can be placed from its position before block
        // moves on to the next cell.
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

        // hand
        GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HandAnimMove"));
        hand.transform.parent = helpRoot.transform;
        // The HandAnimMove prefab sits 0.25 right of [3][4] with no vertical offset; no HandAnim
        // component is added in this stage.
        hand.transform.localPosition = new Vector3(block.localPosition.x + 0.25f, block.localPosition.y, -8f);


        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][1]._Block;
        // Cells [3][1], [3][3], [3][5] and [3][7] get the same raise and mask; finish2End resets
        // exactly these plus [3][4].
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);

        block = ccms._BlockList[3][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);
        candy = ccms._BlockList[3][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);
        // maskBg
        maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
        maskBg.transform.parent = helpRoot.transform;
        maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);


        // help HELP BOX
        GameObject helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
        helpDialog.transform.parent = helpRoot.transform;
        helpBox helpbox = helpDialog.GetComponent<helpBox>();

        // Only positions are set on helpBox here; the flags and scale set in Start keep the fresh
        // prefab's values.
        helpbox.LandScapePosition = new Vector3(-3.42f, -1.5f, -7.6f);
        helpbox.PortraitPosition = new Vector3(0f, -2.3f, -7.6f);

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

        // Stage two uses a smaller dialog, 545 by 330 against 630 by 350, with the text, line and
        // circle placed to match.
        helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(545f, 330f);

        GameObject helptextObj =helpDialog.transform.Find("HelpText").gameObject;
        TextMesh helpText = helptextObj.GetComponent<TextMesh>();
        Transform girl = helpDialog.transform.Find("girl");
        girl.gameObject.SetActive(false);
        helpText.transform.localPosition = new Vector3(0.06f, -0.56f, helpText.transform.localPosition.z);
        helpText.gameObject.AddComponent<LocaleText>();
        // Same text key as stage one, with 5 instead of 5.5 as the second argument.
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtPowerBreaker", 5);

        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.JA)
        {
            GameObject helptextName = GameObject.Instantiate<GameObject>(helptextObj);
            helptextName.transform.parent = helpDialog.transform;
            TextMesh helpNameText = helptextName.GetComponent<TextMesh>();
            helpNameText.transform.localPosition = new Vector3(0.43f, 0.85f, -0.02f);
            helpNameText.gameObject.AddComponent<LocaleText>();
            helpNameText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("txtPowerBreakerName", 0);
        }

        GameObject line = helpDialog.transform.Find("line").gameObject;
        line.SetActive(true);
        line.transform.localPosition = new Vector3(-0.02f, 0.22f, line.transform.localPosition.z);
        line.transform.localScale = new Vector3(0.8f, 1, 1);

        GameObject circle = helpDialog.transform.Find("circle").gameObject;
        circle.SetActive(true);
        if (LocaleManager.instance.currentLocale == LocaleManager.Locales.JA)
        {
            // As in stage one, JA moves the circle left, here to x -1.76 instead of 0.
            circle.transform.localPosition = new Vector3(-1.76f, 0.87f, circle.transform.localPosition.z);
        }
        else
        {
            circle.transform.localPosition = new Vector3(0.0f, 0.87f, circle.transform.localPosition.z);
        }

        GameObject Candy = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/powerBreakerHelp"));
        Candy.transform.parent = circle.transform;
        Candy.transform.localPosition = new Vector3(0, 0, -0.01f);

        block = ccms._BlockList[2][4]._Block;
        // Only [2][4] and [4][4] lose their colliders in this stage; finish2End gives both back a
        // 0.75 collider.
        Destroy(block.GetComponent<BoxCollider2D>());

        block = ccms._BlockList[4][4]._Block;
        Destroy(block.GetComponent<BoxCollider2D>());



    }

    /// <summary>
    /// Ends stage two. helpRoot is null-checked before its children are cleared, but the resets
    /// below run either way.
    /// </summary>
    public void finish2End()
    {
        if(helpRoot!=null)
        foreach (Transform child in helpRoot.transform)
        {
            Destroy(child.gameObject);
        }

        // Z goes back to 0 for the five cells Start2 raised.
        block = ccms._BlockList[3][4]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0f);
        candy = ccms._BlockList[3][4]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0f);

        block = ccms._BlockList[3][1]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][1]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][3]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][3]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][5]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][5]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        block = ccms._BlockList[3][7]._Block;
        block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);
        candy = ccms._BlockList[3][7]._Candy.transform;
        candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);

        // repair box check block
        block = ccms._BlockList[2][4]._Block;
        // Same add-then-size pattern as finish1Start2, for the two cells stripped in Start2.
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        block = ccms._BlockList[4][4]._Block;
        block.gameObject.AddComponent<BoxCollider2D>();
        block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

        // Touch is blocked for 0.6 s, longer than the 0.5 s wait before finishThisHelp runs.
        GameController.instance.DisableTouchForDelay(0.6f);

        // Resets the power breaker stage counter on GamePlay to 0; this class only writes it and
        // never reads it.
        ccms.helpPowerBreakerStage = 0;

        // Invoke resolves the method by name, so finishThisHelp must keep that name.
        Invoke("finishThisHelp", 0.5f);
    }

    public void finishThisHelp()
    {
        // Hints start before helpRoot is destroyed and helpIsOn is cleared.
        ccms.StartHint();

        Destroy(helpRoot);
        ccms.helpIsOn = false;
        // Destroy is deferred, so this line can come last; running the tutorial again needs a new
        // helpPowerBreaker whose Start builds stage one.
        Destroy(transform.GetComponent<helpPowerBreaker>());
    }
}
