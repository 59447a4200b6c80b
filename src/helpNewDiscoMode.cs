/*
 * Runs a staged in-game tutorial on the GamePlay component of the same object. It dims the board
 * and lifts four cells, [2][3], [3][3], [3][2] and [3][4], with mask objects over them, then
 * strips colliders from six cells so that [2][3] and [3][3] are the only lifted cells that keep
 * theirs. A hand and a localized dialog are then pointed at the lifted cells. Three public methods
 * advance the stages: finish1Start2, finish3Start4 and finishThisHelp, and each of them first
 * destroys every child of helpRoot. The first two start the Start3 and Start4 coroutines, which
 * build the next stage after delays; finishThisHelp restores depths and colliders and removes this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class helpNewDiscoMode : MonoBehaviour {
  /// <summary>
  /// Scratch reference reused for whichever cell's block is being changed; its value is not read
  /// across methods.
  /// </summary>
  private Transform block;
  /// <summary>
  /// Scratch reference for the candy transform of the cell currently being changed.
  /// </summary>
  private Transform candy;
  /// <summary>
  /// Holds the last created mask only; each mask is parented to helpRoot, so clearing helpRoot's
  /// children removes all of them.
  /// </summary>
  private GameObject maskBg;
  /// <summary>
  /// Container for every overlay object of the tutorial; each stage tears down by destroying its
  /// children, and finishThisHelp destroys it as well.
  /// </summary>
  private GameObject helpRoot;
  /// <summary>
  /// GamePlay component on this same object, fetched in Start; every board cell, input toggle and
  /// hint flag goes through it.
  /// </summary>
  private GamePlay ccms;
  /// <summary>
  /// Dragon button found by name in Start3 and null until then, which is why finish3Start4 and
  /// finishThisHelp check it before restoring its layer and depth.
  /// </summary>
  private GameObject dragonBtn;
  /// <summary>
  /// Hand pointing at the dragon button in the Start3 stage; OnOrientationChanged moves it only
  /// while both it and dragonBtn exist.
  /// </summary>
  private GameObject hand_new;
  /// <summary>
  /// Cells handed to HandAnim: block1 is cell [2][3] and block2 is cell [3][3], set in Start and
  /// again in Start4.
  /// </summary>
  private Transform block1;
  private Transform block2;

  /// <summary>
  /// Builds stage one as soon as the component starts: dim layer, four lifted and masked cells, a
  /// hand over [2][3], and a dialog whose layout depends on locale and orientation.
  /// </summary>
  private void Start() {
    ccms = transform.GetComponent<GamePlay>();

    // Every child depth below is local to this root, so values such as -6 and -8 are offsets from
    // its own -0.3.
    helpRoot = new GameObject("helpNewDiscoMode");
    helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
    helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f);

    //Маска фона
    var bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
    bg.transform.parent = helpRoot.transform;
    // The added BoxCollider2D takes the sprite's bounds, making the whole dimmed area a 2D physics
    // target, while alpha 0.6 keeps the board partly visible.
    bg.AddComponent<BoxCollider2D>();
    SpriteRenderer blackBgSprite = bg.GetComponent<SpriteRenderer>();
    blackBgSprite.color = new Color(blackBgSprite.color.r, blackBgSprite.color.g, blackBgSprite.color.b, 0.6f);
    bg.transform.localPosition = new Vector3(bg.transform.localPosition.x, bg.transform.localPosition.y, -6f);

    // Блок
    block1 = ccms._BlockList[2][3]._Block;
    block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[2][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    // Each mask takes the x and y of the cell it marks at z -5.5, between the lifted cells and the
    // -6 dim layer.
    maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

    // Рука
    GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
    hand.transform.parent = helpRoot.transform;
    // The hand starts 0.25 along x from cell [2][3] at z -8, the most negative depth of this
    // stage's overlay objects.
    hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y, -8f);




    // Блок
    block2 = ccms._BlockList[3][3]._Block;
    block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);




    // Блок
    block = ccms._BlockList[3][2]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][2]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);





    // Блок
    block = ccms._BlockList[3][4]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][4]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);










    // Удаляем мешающие боксколайдеры
    block = ccms._BlockList[3][2]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[3][4]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[1][3]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[2][2]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[2][4]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[4][3]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());

    // Спавним окошко с текстом
    var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox2"));
    helpDialog.transform.parent = helpRoot.transform;
    helpBox helpBoxScript = helpDialog.GetComponent<helpBox>();
    helpBoxScript.OverwriteAniamtions = true;
    helpBoxScript.LandscapeScale = new Vector3(0.8f, 0.8f, 1f);
    helpBoxScript.UpdatePosition = true;
    helpBoxScript.UpdateToCameraPosition = false;
    helpBoxScript.LandScapePosition = new Vector3(1.5f, -2, -7.6f);
    helpBoxScript.PortraitPosition = new Vector3(0, 3, -7.6f);
    helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(580, 310);

    var helpTextObject = helpDialog.transform.Find("HelpText").gameObject;

    TextMesh helpText = helpTextObject.GetComponent<TextMesh>();
    helpText.transform.localPosition = new Vector3(0, -0.65f, helpText.transform.localPosition.z);
    helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = helpBoxScript.PortraitPosition;
    helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = helpBoxScript.LandScapePosition;

    // Places the dialog once for the current orientation; any orientation other than Portrait and
    // LandscapeLeft leaves it where it was instantiated.
    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait) {
      helpDialog.transform.localPosition = helpBoxScript.PortraitPosition;
    } else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
      helpDialog.transform.localPosition = helpBoxScript.LandScapePosition;
    };


    helpText.gameObject.AddComponent<LocaleText>();
    helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpDragon2", 5.8f);


    // RU locale only: the text object is cloned under the dialog at (0.65, 0.62) with key
    // helpDragon1, and the main text shrinks to character size 0.08; other locales keep one text
    // line.
    if (LocaleManager.instance.currentLocale == LocaleManager.Locales.RU) {
      GameObject TextClone = Instantiate(helpTextObject);
      TextClone.transform.parent = helpDialog.transform;
      TextMesh TextCloneTextMesh = TextClone.GetComponent<TextMesh>();
      TextCloneTextMesh.transform.localPosition = new Vector3(0.65f, 0.62f, -0.02f);
      helpText.characterSize = 0.08f;
      TextCloneTextMesh.gameObject.AddComponent<LocaleText>();
      TextCloneTextMesh.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpDragon1", 0);
    }





    // Линия под текстом
    var lineObject = helpDialog.transform.Find("line").gameObject;
    lineObject.SetActive(true);
    lineObject.transform.localPosition = new Vector3(0f, -0.02f, lineObject.transform.localPosition.z);
    lineObject.transform.localScale = new Vector3(0.8f, 1f, 1f);

    // кружочек над которым будет конфета которая будет показана
    var circleObject = helpDialog.transform.Find("circle").gameObject;
    circleObject.SetActive(true);

    // The circle sits at x -1.6 when the RU second text is present and is centred at x 0
    // otherwise, always at y 0.66.
    if (LocaleManager.instance.currentLocale == LocaleManager.Locales.RU) {
      circleObject.transform.localPosition = new Vector3(-1.6f, 0.66f, circleObject.transform.localPosition.z);
    } else {
      circleObject.transform.localPosition = new Vector3(0f, 0.66f, circleObject.transform.localPosition.z);
    }

    // This dialog's girl image is hidden; Start3 and Start4 use other dialog prefabs and
    // reposition their girl instead.
    var oldGirl = helpDialog.transform.Find("girl").gameObject;
    oldGirl.gameObject.SetActive(false);

    // Конфета
    var pattern = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Candy_1"));
    tk2dSprite patternSprite = pattern.GetComponent<tk2dSprite>();
    patternSprite.spriteId = patternSprite.GetSpriteIdByName("dragon-balloon");
    pattern.transform.parent = circleObject.transform;
    pattern.transform.localPosition = new Vector3(0, 0, -0.01f);


    // The hand is animated between block1 and block2 by a HandAnim added to this object; the hand
    // itself is a helpRoot child and is destroyed in finish1Start2.
    gameObject.AddComponent<HandAnim>().StartHandAnim(block1, block2, hand, 0.25f, 0f, 0.25f, -0.25f);

    // Input is enabled only after every overlay object of this stage exists.
    ccms.EnableGameInput();

    // For this stage the dragon button is put on UILayer; finish1Start2 moves it to
    // BackgroundLayer.
    var dragonObject = transform.Find("GamePlayUI/BottomUI/Dragon").gameObject;
    dragonObject.SetLayerRecursively(LayerMask.NameToLayer("UILayer"));

    //hide hint
    ccms.helpTouch = false;
  }


  /// <summary>
  /// Ends stage one: clears the overlay, returns the four lifted cells and candies to z 0, restores
  /// the six colliders and starts Start3 by name.
  /// </summary>
  public void finish1Start2() {
    var dragonObject = transform.Find("GamePlayUI/BottomUI/Dragon").gameObject;
    dragonObject.SetLayerRecursively(LayerMask.NameToLayer("BackgroundLayer"));

    // Destroy takes effect at the end of the frame, so the child list does not shrink during this
    // loop; helpRoot itself stays for the next stage.
    foreach (Transform child in helpRoot.transform) {
      Destroy(child.gameObject);
    }

    block = ccms._BlockList[2][3]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[2][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);





    block = ccms._BlockList[3][3]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);




    block = ccms._BlockList[3][2]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][2]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);





    block = ccms._BlockList[3][4]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][4]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);












    // New colliders are always 0.75 by 0.75 in the block's local units, whatever size the removed
    // ones had.
    block = ccms._BlockList[3][2]._Block;
    block.gameObject.AddComponent<BoxCollider2D>();
    block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

    block = ccms._BlockList[3][4]._Block;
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

    // Starting by name means StopCoroutine("Start3") can stop it.
    StartCoroutine("Start3");
  }

  /// <summary>
  /// Stage two keeps input off until canBeSwiped returns true, checked once per frame. It then
  /// waits one more second, builds two transparent overlays, and two seconds later dims one of them
  /// and highlights the dragon button.
  /// </summary>
  private IEnumerator Start3() {
    ccms.DisableGameInput();

    while (!ccms.canBeSwiped()) {
      yield return null;
    }

    ccms.DisableGameInput();

    yield return new WaitForSeconds(1f);

    // Input comes back while both overlays are still fully transparent, so play continues during
    // the two-second wait below.
    ccms.EnableGameInput();

    // Маска фона
    var blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
    blackBg.layer = 9;
    blackBg.transform.parent = helpRoot.transform;
    blackBg.AddComponent<BoxCollider2D>();
    SpriteRenderer blackBgSprite = blackBg.GetComponent<SpriteRenderer>();
    blackBgSprite.color = new Color(blackBgSprite.color.r, blackBgSprite.color.g, blackBgSprite.color.b, 0f);
    blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -7.5f);






    // Маска фона
    blackBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
    blackBg.transform.parent = helpRoot.transform;
    blackBg.AddComponent<BoxCollider2D>();
    SpriteRenderer blackBgSprite1 = blackBg.GetComponent<SpriteRenderer>();
    blackBgSprite1.color = new Color(blackBgSprite1.color.r, blackBgSprite1.color.g, blackBgSprite1.color.b, 0f);
    blackBg.transform.localPosition = new Vector3(blackBg.transform.localPosition.x, blackBg.transform.localPosition.y, -6f);





    yield return new WaitForSeconds(2f);

    blackBgSprite.color = new Color(blackBgSprite.color.r, blackBgSprite.color.g, blackBgSprite.color.b, 0.6f);


    // The dragon button is looked up by name across the whole scene and moved to local z -8.5;
    // finish3Start4 and finishThisHelp return it to -0.13.
    dragonBtn = GameObject.Find("Dragon");
    dragonBtn.transform.localPosition = new Vector3(dragonBtn.transform.localPosition.x, dragonBtn.transform.localPosition.y, -8.5f);

    Transform dragonHead = dragonBtn.transform.Find("head");

    // Рука
    hand_new = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HandAnimMove"));
    // The hand and all its children go to layer 9, the same layer as the first overlay, the dialog
    // and the dragon button.
    hand_new.SetLayerRecursively(9);
    hand_new.layer = 9;
    hand_new.transform.parent = helpRoot.transform;

    Transform handRoot = hand_new.transform.Find("root");
    handRoot.localPosition = new Vector3(handRoot.localPosition.x, handRoot.localPosition.y, -5f);

    // Both branches put the hand 0.3 along x from the dragon head in world space, 0.1 lower on z
    // than the button, and rotated 90 degrees; OnOrientationChanged repeats the same placement.
    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
      hand_new.transform.position = new Vector3(dragonHead.transform.position.x + 0.3f, dragonHead.transform.position.y, dragonBtn.transform.position.z - 0.1f);
      hand_new.transform.eulerAngles = new Vector3(0f, 0f, 90f);
    } else {
      hand_new.transform.position = new Vector3(dragonHead.transform.position.x + 0.3f, dragonHead.transform.position.y, dragonBtn.transform.position.z - 0.1f);
      hand_new.transform.eulerAngles = new Vector3(0f, 0f, 90f);
    }





    // HelpBox1 is placed at a fixed local (0.5, 0, -7.6) and gets no orientation component, unlike
    // the other two dialogs.
    var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
    SetLayerRecursively(helpDialog, 9);
    helpDialog.transform.parent = helpRoot.transform;
    helpDialog.transform.localPosition = new Vector3(0.5f, 0f, -7.6f);
    helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(500, 200);

    TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
    helpText.transform.localPosition = new Vector3(0.30f, 0f, -0.02f);
    helpText.gameObject.AddComponent<LocaleText>();
    helpText.characterSize = 0.09f;
    helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpDragon4", 4f);
    var girl = helpDialog.transform.Find("girl");
    girl.localPosition = new Vector3(-2.34f, 0.20f, girl.localPosition.z);






    // The dragon button joins layer 9 last, after which input is enabled and helpTouch is set back
    // to true.
    SetLayerRecursively(dragonBtn, 9);
    ccms.EnableGameInput();

    ccms.helpTouch = true;
  }

  /// <summary>
  /// Walks the hierarchy depth-first and gives each descendant the same layer; a null root does
  /// nothing.
  /// </summary>
  private void SetLayerRecursively(GameObject gameObject, int layer) {
    if (gameObject != null) {
      gameObject.layer = layer;
      foreach (Transform child in gameObject.transform) {
        SetLayerRecursively(child.gameObject, layer);
      }
    }
  }

  /// <summary>
  /// Ends stage two: clears the overlay including hand_new, moves the dragon button to layer 13 and
  /// z -0.13 if it was found, and starts Start4 by name.
  /// </summary>
  public void finish3Start4() {
    foreach (Transform child in helpRoot.transform) {
      Destroy(child.gameObject);
    }

    if (dragonBtn != null) {
      SetLayerRecursively(dragonBtn, 13);
      dragonBtn.transform.localPosition = new Vector3(dragonBtn.transform.localPosition.x, dragonBtn.transform.localPosition.y, -0.13f);
    }

    StartCoroutine("Start4");
  }

  /// <summary>
  /// Stage three keeps input off for 4.2 seconds and then freezes scaled time. It rebuilds the
  /// stage-one highlight with a white 0.7 overlay, a downward hand sprite and the HelpBox1Time
  /// dialog.
  /// </summary>
  private IEnumerator Start4() {
    ccms.DisableGameInput();

    yield return new WaitForSeconds(4.2f);

    // Set only after the wait, because WaitForSeconds counts scaled time and would not finish once
    // timeScale is 0.
    Time.timeScale = 0f;

    // Маска фона
    var bg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
    bg.transform.parent = helpRoot.transform;
    bg.AddComponent<BoxCollider2D>();
    SpriteRenderer blackBgSprite = bg.GetComponent<SpriteRenderer>();
    // Unlike the earlier dim layers, the prefab's RGB is replaced here: white at alpha 0.7.
    blackBgSprite.color = new Color(1, 1, 1, 0.7f);

    bg.transform.localPosition = new Vector3(bg.transform.localPosition.x, bg.transform.localPosition.y, -6f);

    // Блок
    block1 = ccms._BlockList[2][3]._Block;
    block1.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[2][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block1.localPosition.x, block1.localPosition.y, -5.5f);

    // Рука
    GameObject hand = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/Hand"));
    // The sprite name passed to SetSprite, including its space, has to match the sprite collection
    // entry exactly.
    hand.GetComponent<tk2dSprite>().SetSprite("Hand_ down");
    hand.transform.parent = helpRoot.transform;
    hand.transform.localPosition = new Vector3(block1.localPosition.x + 0.25f, block1.localPosition.y, -8f);

    // Блок
    block2 = ccms._BlockList[3][3]._Block;
    block2.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block2.localPosition.x, block2.localPosition.y, -5.5f);

    // Блок
    block = ccms._BlockList[3][2]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][2]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);





    // Блок
    block = ccms._BlockList[3][4]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -2f);

    // Конфеты
    candy = ccms._BlockList[3][4]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, -2.5f);

    // Дырка для блока
    maskBg = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/BgBoxMask"));
    maskBg.transform.parent = helpRoot.transform;
    maskBg.transform.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, -5.5f);










    // Удаляем мешающие боксколайдеры
    block = ccms._BlockList[3][2]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[3][4]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[1][3]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[2][2]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[2][4]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());
    block = ccms._BlockList[4][3]._Block;
    Destroy(block.GetComponent<BoxCollider2D>());











    // Спавним окошко с текстом
    var helpDialog = (GameObject)Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1Time"));
    helpDialog.transform.parent = helpRoot.transform;
    helpDialog.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(570, 220);

    // Positions go both into the orientation component and onto the transform: LandscapeLeft gets
    // (0.37, -2.2), and every other orientation, Portrait included, gets (0.37, 2.5).
    helpDialog.AddComponent<HelpOrientationPosChanges>().potraitPosition = new Vector3(0.37f, 2.5f, -7.6f);
    helpDialog.GetComponent<HelpOrientationPosChanges>().landscapePosition = new Vector3(0.37f, -2.2f, -7.6f);

    if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
      helpDialog.transform.localPosition = new Vector3(0.37f, -2.2f, -7.6f);
    } else {
      helpDialog.transform.localPosition = new Vector3(0.37f, 2.5f, -7.6f);
    }


    TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
    helpText.gameObject.AddComponent<LocaleText>();
    helpText.characterSize = 0.075f;
    helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("helpDragon5", 4f);
    helpText.transform.localPosition = new Vector3(0.24f, 0f, helpText.transform.localPosition.z);
    var GirlObj = helpDialog.transform.Find("girl");
    GirlObj.localPosition = new Vector3(-2.77f, 0.06f, GirlObj.localPosition.z);







    // A new HandAnim is added for the new hand, between the same cells [2][3] and [3][3].
    gameObject.AddComponent<HandAnim>().StartHandAnim(block1, block2, hand, 0.25f, 0f, 0.25f, -0.25f);

    // Input is enabled while timeScale is still 0.
    ccms.EnableGameInput();
  }

  /// <summary>
  /// Final teardown: destroys helpRoot and its children, returns the four cells to z 0, restores
  /// the six colliders, starts the regular hint, resets the dragon button, clears helpIsOn and
  /// removes this component.
  /// </summary>
  public void finishThisHelp() {
    foreach (Transform child in helpRoot.transform) {
      Destroy(child.gameObject);
    }
    // After this, any method that touches helpRoot would find it destroyed.
    Destroy(helpRoot);

    block = ccms._BlockList[2][3]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[2][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);





    block = ccms._BlockList[3][3]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][3]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);




    block = ccms._BlockList[3][2]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][2]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);





    block = ccms._BlockList[3][4]._Block;
    block.localPosition = new Vector3(block.localPosition.x, block.localPosition.y, 0);

    // Конфеты
    candy = ccms._BlockList[3][4]._Candy.transform;
    candy.localPosition = new Vector3(candy.localPosition.x, candy.localPosition.y, 0);



    block = ccms._BlockList[3][2]._Block;
    block.gameObject.AddComponent<BoxCollider2D>();
    block.gameObject.GetComponent<BoxCollider2D>().size = new Vector2(0.75f, 0.75f);

    block = ccms._BlockList[3][4]._Block;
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

    ccms.StartHint();

    if (dragonBtn != null) {
      SetLayerRecursively(dragonBtn, 13);
      dragonBtn.transform.localPosition = new Vector3(dragonBtn.transform.localPosition.x, dragonBtn.transform.localPosition.y, -0.13f);
    }

    ccms.helpIsOn = false;

    // Destroying the component runs OnDisable first, which unsubscribes the orientation handler.
    Destroy(transform.GetComponent<helpNewDiscoMode>());
  }

  /// <summary>
  /// Subscribed only while enabled, so a disabled or destroyed component receives no orientation
  /// events.
  /// </summary>
  private void OnEnable() { OrientationDetector.OnOrientationChanged += OnOrientationChanged; }

  private void OnDisable() { OrientationDetector.OnOrientationChanged -= OnOrientationChanged; }


  /// <summary>
  /// Re-applies the stage-two hand placement using the dragon head's current world position. Unity
  /// treats destroyed objects as equal to null, so once finish3Start4 has destroyed hand_new this
  /// does nothing.
  /// </summary>
  private void OnOrientationChanged(ScreenOrientation currentOrientation) {
    
    if (hand_new != null && dragonBtn != null) {
      Transform dragonHead = dragonBtn.transform.Find("head");
      if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft) {
        hand_new.transform.position = new Vector3(dragonHead.transform.position.x + 0.3f, dragonHead.transform.position.y, dragonBtn.transform.position.z - 0.1f);
        hand_new.transform.eulerAngles = new Vector3(0f, 0f, 90f);
      } else {
        hand_new.transform.position = new Vector3(dragonHead.transform.position.x + 0.3f, dragonHead.transform.position.y, dragonBtn.transform.position.z - 0.1f);
        hand_new.transform.eulerAngles = new Vector3(0f, 0f, 90f);
      }
    }
  }
}
