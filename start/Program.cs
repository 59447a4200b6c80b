// The start: does the engine's part of launching the game (the boot scene's objects and their
// references), then hands standard input to the player (commands: see README.md).
using System;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The scene is built and one frame is stepped before any command is read from standard input,
	/// so every manager already exists when the player starts.
	/// </summary>
	public static void Main ()
	{
		Boot ();
		Player.Run (Console.In);
	}

	/// <summary>Creates the boot objects and runs the first frame.</summary>
	public static void Boot ()
	{
		if (Environment.GetEnvironmentVariable ("GAME_HOSTS") == null)
			Environment.SetEnvironmentVariable ("GAME_HOSTS", "api.example=" + GameServer.Start ());
		// Every boot object is created inside the callback given to Loop.Run, and Loop.Step then
		// runs one frame over them.
		Loop.Run (() => {
			GameObject cameras = new GameObject ("Cameras");
			GameObject mainCamera = new GameObject ("Main Camera");
			// The camera is tagged MainCamera so that lookups by that tag can find it; its Camera
			// component is added further down and handed to GameController.
			mainCamera.tag = "MainCamera";
			mainCamera.transform.SetParent (cameras.transform);
			GameObject canvas = new GameObject ("UICanvas");
			canvas.AddComponent<Canvas> ();

			new GameObject ("OrientationDetector").AddComponent<OrientationDetector> ();
			new GameObject ("GameDataManager").AddComponent<GameDataManager> ();
			GameObject managers = new GameObject ("Managers");
			managers.AddComponent<DataBaseManager> ();
			managers.AddComponent<FacebookHelper> ();
			managers.AddComponent<InAppoffersManager> ();
			managers.AddComponent<StartupOfferController> ();
			managers.AddComponent<InAppDataManager> ();
			managers.AddComponent<spotAdmanager> ();
			managers.AddComponent<MainMenuDataLoadAsync> ();
			new GameObject ("FirebaseController").AddComponent<FirebaseController> ();
			new GameObject ("GameAnalyticsController").AddComponent<GameAnalyticsController> ();
			new GameObject ("AdMobController").AddComponent<AdMobController> ();
			new GameObject ("LanguageChangeHandler").AddComponent<LanguageChangeHandler> ();

			// GameController is given its canvas, camera and background music by direct
			// assignment. The Camera lives on the Main Camera object, while the AudioSource sits
			// on the controller's own object and loops the clip loaded from Resources.
			GameObject root = new GameObject ("GameController");
			GameController controller = root.AddComponent<GameController> ();
			controller.UICanvas = canvas;
			controller.UICamera = mainCamera.AddComponent<Camera> ();
			controller.BackgroundMusic = root.AddComponent<AudioSource> ();
			controller.BackgroundMusic.clip = Resources.Load<AudioClip> ("Sounds/BackgroundMusic");
			controller.BackgroundMusic.loop = true;
		});
		Loop.Step ();
	}
}
