/*
 * Shows a one-off pointer to the button named btn1 for the GamePlay component on the same
 * GameObject. After a one-second delay, Start builds two full-screen blockers, a localized
 * HelpBox1 dialog and a hand pointing at btn1, all under helpRoot. It also lifts btn1 to z -8.5
 * and puts btn1 and most of the overlay on layer 9. The hand is re-placed whenever
 * OrientationDetector reports a change. finish2End, called from outside, tears the overlay down
 * and removes this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HelpDart : MonoBehaviour {
    private Transform block;
    private Transform candy;
    private GameObject maskBg;

    private GameObject helpRoot;
    private GamePlay ccms;
    /// <summary>
    /// Found by name in Start. finish2End and the orientation handler both use it, so they need
    /// Start to have passed its one-second wait.
    /// </summary>
    private GameObject btn1;

    private Transform  block1, block2;
    private GameObject hand_new;
	// Use this for initialization
	IEnumerator Start () {
        // Start runs as a coroutine: the GamePlay reference is taken at once, but nothing is built
        // until one second later.
        ccms = this.transform.gameObject.GetComponent<GamePlay>();
        yield return new WaitForSeconds(1);

        helpRoot = new GameObject("HelpDart");
        helpRoot.transform.parent = GamePlayController.instance.GamePlayRoot.transform;
        helpRoot.transform.localPosition = new Vector3(0, 0, -0.3f);

        // The visible dim (alpha 0.6, z -7.5) is on layer 9 with the dialog, hand and btn1. The
        // second copy keeps the prefab's layer and sits fully transparent at z -6, so it
        // contributes only its collider.
        GameObject BlackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        BlackBg.layer = 9;
        BlackBg.transform.parent = helpRoot.transform;
        BlackBg.AddComponent<BoxCollider2D>();
        SpriteRenderer sr = BlackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0.6f);
        BlackBg.transform.localPosition = new Vector3(BlackBg.transform.localPosition.x, BlackBg.transform.localPosition.y, -7.5f);

          BlackBg = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/BlackBg"));
        BlackBg.transform.parent = helpRoot.transform;
        BlackBg.AddComponent<BoxCollider2D>();
         sr = BlackBg.GetComponent<SpriteRenderer>();
        sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
        BlackBg.transform.localPosition = new Vector3(BlackBg.transform.localPosition.x, BlackBg.transform.localPosition.y, -6f);


        btn1 = GameObject.Find("btn1").gameObject;
        // btn1's CircleCollider2D is enabled here, and finish2End later moves its z from -8.5 back
        // to -0.1.
        btn1.GetComponent<CircleCollider2D>().enabled = true;
        btn1.transform.localPosition = new Vector3(btn1.transform.localPosition.x, btn1.transform.localPosition.y, -8.5f);
      
        hand_new = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HandAnimMove"));
        ExtenstionMethods.SetLayerRecursively(hand_new, 9);
        hand_new.transform.parent = helpRoot.transform;



        GameObject helpDialog = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/GamePlay/HelpBox1"));
        SetLayerRecursively(helpDialog, 9);
        helpDialog.transform.parent = helpRoot.transform;
        helpDialog.transform.localPosition = new Vector3(0.5f, -1.3f, -7.6f);
        tk2dSlicedSprite sp = helpDialog.GetComponent<tk2dSlicedSprite>();
        sp.dimensions = new Vector2(475, 150f);

        TextMesh helpText = helpDialog.transform.Find("HelpText").GetComponent<TextMesh>();
        helpText.transform.localPosition = new Vector3(0.2f, 0, -0.02f);
        helpText.gameObject.AddComponent<LocaleText>();
        helpText.gameObject.GetComponent<LocaleText>().SetLocaleTextID("bossHint1", 3.2f);
        Transform girl = helpDialog.transform.Find("girl");
        girl.localPosition = new Vector3(-2.4f, 0.3f, -1);

        SetLayerRecursively(btn1, 9);
        // 270 and -90 degrees are the same rotation, so both orientations give the hand the same
        // pose. It is placed by world position at btn1's x,y with z reduced by 0.1, then mirrored
        // on x.
        if (OrientationDetector.instance.currentOrientation == ScreenOrientation.LandscapeLeft)
        {
            hand_new.transform.position = new Vector3(btn1.transform.position.x, btn1.transform.position.y, btn1.transform.position.z - 0.1f);
            hand_new.transform.eulerAngles = new Vector3(0,0, 270);
            hand_new.transform.localScale = new Vector3(-1, 1, 1);
        }
           
        
        else if (OrientationDetector.instance.currentOrientation == ScreenOrientation.Portrait)
        {
            hand_new.transform.position = new Vector3(btn1.transform.position.x, btn1.transform.position.y, btn1.transform.position.z - 0.1f);
            hand_new.transform.eulerAngles = new Vector3(0, 0, -90);
            hand_new.transform.localScale = new Vector3(-1, 1, 1);
        }
        // Input is enabled only once the overlay exists; until then hand_new is null, which
        // OnOrientationChanged checks.
        ccms.EnableGameInput();
	}
    
    

    /// <summary>
    /// Sets the layer on the object and then, depth first, on every descendant.
    /// </summary>
    private void SetLayerRecursively(GameObject gameObject, int layer)
    {
        gameObject.layer = layer;
        foreach (Transform child in gameObject.transform)
            SetLayerRecursively(child.gameObject, layer);
    }

    /// <summary>
    /// Unlike HelpColorGenerator, this does not call EnableGameInput or StartHint.
    /// </summary>
    public void finish2End()
    {
        Destroy(helpRoot);
        btn1.transform.localPosition = new Vector3(btn1.transform.localPosition.x,btn1.transform.localPosition.y, -0.1f);
        ccms.helpIsOn = false;
        Destroy(this.transform.GetComponent<HelpDart>());
    }

    /// <summary>
    /// The subscription follows the enabled state, so the static event does not call back into a
    /// disabled or destroyed component; destroying this component in finish2End runs OnDisable.
    /// </summary>
    private void OnEnable()
    {
        OrientationDetector.OnOrientationChanged += OnOrientationChanged;
    }

    private void OnDisable()
    {
        OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
    }

    void OnOrientationChanged(ScreenOrientation currentOrientation)
    {
        // hand_new is null before Start's delay ends, and it compares equal to null once
        // finish2End has destroyed helpRoot and the hand with it. Otherwise the hand is re-placed
        // from btn1's current world position.
        if (hand_new != null)
        {
            if (currentOrientation == ScreenOrientation.LandscapeLeft)
            {
                hand_new.transform.position = new Vector3(btn1.transform.position.x, btn1.transform.position.y, btn1.transform.position.z - 0.1f);
                hand_new.transform.eulerAngles = new Vector3(0, 0, 270);
                hand_new.transform.localScale = new Vector3(-1, 1, 1);
            }


            else if (currentOrientation == ScreenOrientation.Portrait)
            {
                hand_new.transform.position = new Vector3(btn1.transform.position.x, btn1.transform.position.y, btn1.transform.position.z - 0.1f);
                hand_new.transform.eulerAngles = new Vector3(0, 0, -90);
                hand_new.transform.localScale = new Vector3(-1, 1, 1);
            }
        }
    }
}
