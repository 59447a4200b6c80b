/*
 * Runs a banner carousel that slides on its own every five seconds and can also be swiped, with
 * page dots and an action button label that follow the banner on screen. OnEnable schedules the
 * first steps with Invoke, and StartAnimation schedules itself again, so the auto-slide runs as a
 * timer chain. CurrentOnScreenimage and direction are shared by the timer, the swipe handlers and
 * the button handler. After each slide, animComp updates the dots and the label. The banner button
 * opens the store page for whichever index is current when its delayed handler runs.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class SpotBannerContainer:MonoBehaviour,IDragHandler, IBeginDragHandler {

	private float swipDuration;
	private bool HasSwiped;
	public Transform BannerContainer;
	public List<Transform> Images = new List<Transform>();
	public List<Transform> Pages = new List <Transform>();
	/// <summary>
	/// 1 steps to the next image and -1 to the previous one; StartAnimation flips it at either end,
	/// so the auto-slide goes back and forth.
	/// </summary>
	private int direction = 1;
	private Vector2 touchDownPos = Vector2.zero;
	private Vector2 SwipeMovePosition = Vector2.zero;
	public Sprite circle1Img,circle2Img;
	/// <summary>
	/// animComp and OnDownloadButtonClicked handle only indices 0 to 3; any other value changes
	/// neither the dots nor the link.
	/// </summary>
	public int CurrentOnScreenimage = 0;
	public LocaleText_UGUI btnUpdate;
	public GameObject TitleText;

	void OnEnable()
	{
		// Invoke with a zero delay still defers ArrangeBanners instead of calling it at once, and
		// the first auto-slide waits five seconds.
		Invoke("TilteTextDisplay", 0.2f);
		Invoke("ArrangeBanners", 0f);
		Invoke("StartAnimation", 5);
	}

	// The auto-slide chain stops while hidden; OnEnable starts it again.
	void OnDisable()
	{
		CancelInvoke("StartAnimation");
	}

	void TilteTextDisplay(){
		TitleText.GetComponent<LocaleText_UGUI>().SetLocaleTextID("txtSpotAdTitle");
	}

	void ArrangeBanners()
	{
		// Only the installed case changes the label here; otherwise the label set in the scene
		// stays until the first animComp.
		if(spotAdmanager.instance.CheckForAppInstalled("com.lannolin.tap.blast.match3.puzzle"))
		{
			btnUpdate.DoChangeFontForIndia=true;
			btnUpdate.SetLocaleTextID("txt_PlayNow");
		}
	}

	/// <summary>
	/// Each call shifts every image by 600 local units and changes the index by one. With four
	/// images the index runs 0,1,2,3,2,1,0,1 and so on. Touch is blocked for 0.8 s, which covers
	/// the 0.3 s tween. Because the method schedules itself again, callers must cancel the pending
	/// call first or two chains would run.
	/// </summary>
	void StartAnimation()
	{
		GameController.instance.DisableTouchForDelay (0.8f);
		if(direction == 1)
		{
			if(CurrentOnScreenimage < Images.Count - 1)
			{
				CurrentOnScreenimage++;
				foreach(Transform go in Images)
				{
					// Moving the whole strip left by 600 brings the next image into view, which
					// assumes the images are placed 600 units apart.
					Vector3 targetPosition = new Vector3(go.localPosition.x-600,go.localPosition.y,go.localPosition.z);
					iTween.MoveTo(go.gameObject,iTween.Hash("position",targetPosition,"easetype",iTween.EaseType.linear,"islocal",true,"time",0.3f));
				}
			}
			else if(CurrentOnScreenimage == Images.Count-1)
			{
				direction = -1;
				CurrentOnScreenimage--;
				foreach(Transform go in Images)
				{
					Vector3 targetPosition = new Vector3(go.localPosition.x+600,go.localPosition.y,go.localPosition.z);
					iTween.MoveTo(go.gameObject,iTween.Hash("position",targetPosition,"easetype",iTween.EaseType.linear,"islocal",true,"time",0.3f));
				}
			}

		}
		else
		{
			if(CurrentOnScreenimage > 0)
			{
				CurrentOnScreenimage--;
				foreach(Transform go in Images)
				{
					Vector3 targetPosition = new Vector3(go.localPosition.x+600,go.localPosition.y,go.localPosition.z);
					iTween.MoveTo(go.gameObject,iTween.Hash("position",targetPosition,"easetype",iTween.EaseType.linear,"islocal",true,"time",0.3f));
				}
			}
			else if(CurrentOnScreenimage == 0)
			{
				direction = 1;
				CurrentOnScreenimage++;
				foreach(Transform go in Images)
				{
					Vector3 targetPosition = new Vector3(go.localPosition.x-600,go.localPosition.y,go.localPosition.z);
					iTween.MoveTo(go.gameObject,iTween.Hash("position",targetPosition,"easetype",iTween.EaseType.linear,"islocal",true,"time",0.3f));
				}
			}
		}
		// animComp runs at 0.5 s, after the 0.3 s tween has finished, so the dots and label change
		// once the slide has landed.
		Invoke("animComp", 0.5f);
		Invoke("StartAnimation", 5);
	}
	void animComp()
	{
		// The current index gets circle1Img and every other dot gets circle2Img, so Pages needs at
		// least four entries. The label reads play when that banner's app is installed and
		// download otherwise.
		if(CurrentOnScreenimage == 0)
		{
			if(Pages[0].gameObject!=null && Pages[1].gameObject!=null)
			{
				if(spotAdmanager.instance.CheckForAppInstalled("com.lannolin.tap.blast.match3.puzzle"))
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_PlayNow");
				}
				else
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_download");
				}

				Pages [0].gameObject.GetComponent<Image> ().sprite = circle1Img;
				Pages [1].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [2].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [3].gameObject.GetComponent<Image> ().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage == 1)
		{
			if(Pages[0].gameObject!=null && Pages[1].gameObject!=null)
			{
				if(spotAdmanager.instance.CheckForAppInstalled("com.lannolin.christmascookie"))
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_PlayNow");
				}
				else
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_download");
				}

				Pages [0].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [1].gameObject.GetComponent<Image> ().sprite = circle1Img;
				Pages [2].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [3].gameObject.GetComponent<Image> ().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage == 2)
		{
			if(Pages[0].gameObject!=null && Pages[1].gameObject!=null)
			{
				if(spotAdmanager.instance.CheckForAppInstalled("com.lannolin.ice.cream.paradise.match3"))
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_PlayNow");
				}
				else
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_download");
				}

				Pages [0].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [1].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [2].gameObject.GetComponent<Image> ().sprite = circle1Img;
				Pages [3].gameObject.GetComponent<Image> ().sprite = circle2Img;
			}
		}
		else if(CurrentOnScreenimage == 3)
		{
			if(Pages[0].gameObject!=null && Pages[1].gameObject!=null)
			{
				if(spotAdmanager.instance.CheckForAppInstalled("com.lannolin.gummy.paradise.drag.match"))
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_PlayNow");
				}
				else
				{
					btnUpdate.DoChangeFontForIndia=true;
					btnUpdate.SetLocaleTextID("txt_download");
				}

				Pages [0].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [1].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [2].gameObject.GetComponent<Image> ().sprite = circle2Img;
				Pages [3].gameObject.GetComponent<Image> ().sprite = circle1Img;
			}
		}
	}

	void  IBeginDragHandler.OnBeginDrag (PointerEventData eventData) {
		
		if (GameController.instance.isTouchAvailable ()) {
			// The start point is recorded only while touch is allowed, and later drag events
			// compare against this same point.
			touchDownPos = eventData.position;
		}
	}


	/// <summary>
	/// A drag to the right (positive x change) goes to the previous image, and a drag to the left
	/// goes to the next. The one-second touch block stops later drag events in the same gesture
	/// from sliding again.
	/// </summary>
	void  IDragHandler.OnDrag (PointerEventData eventData) {
		if (GameController.instance.isTouchAvailable ()) {
			SwipeMovePosition = eventData.position;
			if ((SwipeMovePosition.x - touchDownPos.x) > 0) {
				GameController.instance.DisableTouchForDelay (1);
				OnSwipe (-1);
			} else if ((SwipeMovePosition.x - touchDownPos.x) < 0) {
				GameController.instance.DisableTouchForDelay (1);
				OnSwipe (1);
			}
		}
	}

	// On Swipe Methods
	void OnSwipe(int SwipeDirection)
	{
		// Swipes past either end are ignored rather than bounced. Cancelling the pending call
		// restarts the five-second timer from the swipe.
		if(SwipeDirection == 1)
		{
			if (CurrentOnScreenimage < Images.Count - 1) 
			{
				CancelInvoke("StartAnimation");
				direction = SwipeDirection;
				StartAnimation();

			}
		}
		else
		{
			if (CurrentOnScreenimage > 0) 
			{
				CancelInvoke("StartAnimation");
				direction = SwipeDirection;
				StartAnimation();
			}
		}
	}
		
	// On Button press Methods
	public void OnCloseButtonPressed(Transform btn)
	{
		// The touch effect plays first, and the close action waits GameController's Invokedelay.
		if (GameController.instance.isTouchAvailable ()) {
			OnButtonClick (btn);
			Invoke ("OnCloseClick", GameController.instance.Invokedelay);
		}
	}

	public void OnBannerButtonPressed(Transform btn)
	{
		if (GameController.instance.isTouchAvailable ()) {
			OnButtonClick (btn);
			Invoke ("OnDownloadButtonClicked", GameController.instance.Invokedelay);
		}
	}

	void OnDownloadButtonClicked()
	{
		// The popup closes before the store page opens; for an index outside 0 to 3, only the
		// close happens.
		GameController.instance.OnCloseButtonPressed (true);
		if(CurrentOnScreenimage == 0)
		{
			Application.OpenURL("market://details?id=com.lannolin.tap.blast.match3.puzzle");
		}
		else if(CurrentOnScreenimage == 1)
		{
			Application.OpenURL("market://details?id=com.lannolin.christmascookie&referrer=utm_source%3Dspotad%26utm_campaign%3Dballoonparadise");
		}
		else if(CurrentOnScreenimage == 2)
		{
			Application.OpenURL("market://details?id=com.lannolin.ice.cream.paradise.match3&referrer=utm_source%3Dspotad%26utm_campaign%3Dballoonparadise");
		}
		else if(CurrentOnScreenimage == 3)
		{
			Application.OpenURL("market://details?id=com.lannolin.gummy.paradise.drag.match&referrer=utm_source%3Dspotad%26utm_campaign%3Dballoonparadise");
		}
	}

	private void OnCloseClick()
	{
		GameController.instance.OnCloseButtonPressed (true);
	}

	private void OnButtonClick(Transform tapped_object)
	{
		// Touch is disabled here, so a second tap during the delay cannot queue another action.
		GameController.instance.DisableTouch();
		GameController.instance.AddButtonTouchEffect (tapped_object, true);
	}

}
