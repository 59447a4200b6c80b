/*
 * Demo screen that initializes the utility pack's local notifications and draws buttons to check
 * whether the app was started from a notification, to schedule two test notifications, or to load
 * the main demo scene; Escape quits.
 */
using UnityEngine;
using System;

public class LocalNotificationDemo : MonoBehaviour {
	
	private UtilityPack utilityPack = null;
	void Start () {
		this.utilityPack = UtilityPack.getInstance();
		this.utilityPack.init();
		this.utilityPack.initializeLocalNotification();
	}

	void OnGUI() {
		GUI.matrix = Matrix4x4.TRS(Vector3.zero,
		                           Quaternion.AngleAxis(0f, new Vector3(1f, 1f, 1f)),
		                           new Vector3(Screen.width / 320f,
		            Screen.height / 480f,
		            1f));

		if (GUI.Button(new Rect(10f, 10f, 130f, 50f), "Check Result")) {
			if (utilityPack.checkStartedFromNotification()) {
			}
		} else if (GUI.Button(new Rect(10f, 70f, 130f, 50f), "Set")) {
			utilityPack.setNotification(60,"Title 1","Message 1","GENERAL","1000","A",true);
			utilityPack.setNotification(120,"Title 2","Message 2","GENERAL","2000","B",true);

		} else if (GUI.Button(new Rect(10f, 130f, 130f, 50f), "Main Scene")) {
			Application.LoadLevel("UtilityPackDemo");
		}
	}
	/// <summary>
	/// Adds (24 - hour) + 7 when the target hour is after 22, or 7 - hour when it is before 7; hour
	/// 23 adds 8, hour 3 adds 4 and hour 12 adds 0.
	/// </summary>
	private int setTime(int timeToRun)
	{
		DateTime localDateTime = DateTime.Now.AddSeconds(timeToRun);
		int hour = localDateTime.Hour;
		int addTime = 0;
		if (hour > 22) {
			addTime = (24 - hour) + 7;
		}
		
		else if (hour < 7) {
			addTime = (7 - hour);
		}
		timeToRun += addTime;
		return timeToRun;
	}
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
	}

}
