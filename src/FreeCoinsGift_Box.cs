using DG.Tweening;
using UnityEngine;

public class FreeCoinsGift_Box : MonoBehaviour 
{
	public int LevelToCheck=4;    //DEFAULT LEVEL
	void OnEnable()
	{
		// The 0.5 s delay gives unlock progress time to be set before it is checked.
		Invoke("CheckForLastUnlockeLevel", 0.5f);
		OrientationDetector.OnOrientationChanged += OrientationDetector_OnOrientationChanged;

	}

	void CheckForLastUnlockeLevel()
	{
		//HERE WE ARE CHECKING FOR WHETHER FREECOINS ARE REWARDED OR NOT IF IT IS REWARDED THEN DESTROY THIS OBJECT
		if(GameController.LastUnlockedLevel>=LevelToCheck){
			// Once the last unlocked level reaches LevelToCheck the gift has been earned, so the
			// box is removed.
			Destroy(gameObject);
		}

	}

	void OrientationDetector_OnOrientationChanged (ScreenOrientation obj)
	{
		( gameObject.transform as RectTransform).anchoredPosition3D = new Vector3(0, (-55), 0);
	}
	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OrientationDetector_OnOrientationChanged;		
	}
}
