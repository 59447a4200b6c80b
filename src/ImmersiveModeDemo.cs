/*
 * Demo screen that calls the utility pack's init and InitializeImmersiveMode on start, passes
 * focus changes on to it, quits on Escape and draws a button that loads the main demo scene.
 */
using UnityEngine;


public class ImmersiveModeDemo : MonoBehaviour {

	private UtilityPack utilityPack = null;
	private string response = "";
	void Start () {
		this.utilityPack = UtilityPack.getInstance();
		this.utilityPack.init();
		this.utilityPack.InitializeImmersiveMode();
	}
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}

	void OnApplicationFocus(bool focus) {
		this.utilityPack.OnApplicationFocus(focus);
	}



	void OnGUI() {


		// Scales GUI coordinates from a 320 by 480 layout to the real screen; the zero-degree
		// rotation leaves orientation unchanged.
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,
		                           Quaternion.AngleAxis(0f, new Vector3(1f, 1f, 1f)),
		                           new Vector3(Screen.width / 320f,
		            Screen.height / 480f,
		            1f));

		if (GUI.Button(new Rect(10f, 10f, 150f, 50f), "Main Scene")) {
			Application.LoadLevel("UtilityPackDemo");
		}
		GUI.Label (new Rect (120, 10, 100, 100),response);
	}


}
