/*
 * Places this object at one of nine screen anchor points, using the screen size held by the shared
 * UIAnchorManager, which is created here if it is missing. Enabling the object and each
 * orientation change schedule a repositioning 0.1 seconds later. Positions are measured from the
 * screen centre, and the offsets push inward from the chosen edge.
 */
using UnityEngine;

public class UIAnchorSetter_spot : MonoBehaviour {

	public enum UIAnchor
	{
		TOP_LEFT,
		TOP_CENTER,
		TOP_RIGHT,
		MIDDLE_LEFT,
		MIDDLE_RIGHT,
		MIDDLE_CENTER,
		BOTTOM_LEFT,
		BOTTOM_CENTER,
		BOTTOM_RIGHT,
	};
	
	public UIAnchor uiAnchor;	
	public float heightOffset;
	public float widthOffset;
	public bool doUseWorldPosition = false;
	
	private float positionX;
	private float positionY;
	private Transform thisTransform;
	
	void Awake()
	{
		if(UIAnchorManager.instance == null)
		{
			UIAnchorManager.CreateInstance();
		}
		
		thisTransform = transform;

	}

	/// <summary>
	/// Invoke finds UpdateUIAnchor by its name string, so renaming that method breaks this call and
	/// the one below without a compile error.
	/// </summary>
	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		Invoke ("UpdateUIAnchor",0.1f);
	}
	
	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
	}
	
	void OnOrientationChanged (ScreenOrientation currentOrientation)
	{
		Invoke ("UpdateUIAnchor",0.1f);
	}
	
	/// <summary>
	/// Edge anchors sit at half the screen size from the centre, minus the offset. For example,
	/// screenWidth 800, widthOffset 20 and TOP_RIGHT give x = 400 - 20 = 380.
	/// </summary>
	public void UpdateUIAnchor ()
	{
		switch(uiAnchor)
		{
		case UIAnchor.TOP_LEFT:
			positionX = -(UIAnchorManager.instance.screenWidth/2.0f) + widthOffset;
			positionY = UIAnchorManager.instance.screenHeight/2.0f - heightOffset;
			
			break;
		case UIAnchor.TOP_CENTER:
			positionX = widthOffset;
			positionY = UIAnchorManager.instance.screenHeight/2.0f - heightOffset;
			
			break;
		case UIAnchor.TOP_RIGHT:
			positionX = UIAnchorManager.instance.screenWidth/2.0f - widthOffset;
			positionY = UIAnchorManager.instance.screenHeight/2.0f - heightOffset;
			break;
			
		case UIAnchor.MIDDLE_LEFT:
			positionX = -(UIAnchorManager.instance.screenWidth/2.0f) + widthOffset;
			// In the middle row a positive heightOffset moves the object down. In centre columns a
			// positive widthOffset moves it right.
			positionY = 0.0f - heightOffset;
			
			break;
		case UIAnchor.MIDDLE_CENTER:
			positionX = widthOffset;
			positionY = 0.0f  - heightOffset;
			break;
		case UIAnchor.MIDDLE_RIGHT:
			positionX = UIAnchorManager.instance.screenWidth/2.0f - widthOffset;
			positionY = 0.0f - heightOffset;
			break;
			
		case UIAnchor.BOTTOM_LEFT:
			positionX = -(UIAnchorManager.instance.screenWidth/2.0f) + widthOffset;
			positionY = -(UIAnchorManager.instance.screenHeight/2.0f) + heightOffset;
			break;
		case UIAnchor.BOTTOM_CENTER:
			positionX = widthOffset;
			positionY = -(UIAnchorManager.instance.screenHeight/2.0f) + heightOffset;
			
			break;
		case UIAnchor.BOTTOM_RIGHT:
			positionX = UIAnchorManager.instance.screenWidth/2.0f - widthOffset;
			positionY = -(UIAnchorManager.instance.screenHeight/2.0f) + heightOffset;
			break;
		}
		
		// The current z is kept, so only x and y change.
		if(doUseWorldPosition)
		{
			thisTransform.position = new Vector3(positionX,positionY,thisTransform.position.z);
		}
		else
		{
			thisTransform.localPosition = new Vector3(positionX,positionY,thisTransform.localPosition.z);
		}
	}
}
