/*
 * Scrolls the textures of two RawImages vertically alongside a ScrollRect. While the ScrollRect
 * moves fast, OnValueChange shifts them by an amount taken from its vertical velocity, in the
 * scroll direction. Otherwise Update drifts them slowly. Both paths share offset, so drift picks
 * up where scrolling left the textures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scrolling : MonoBehaviour 
{
	

    public RawImage waveFront;
    public RawImage waveBack;
    private float startpos;
    private float offset;
    private float yPos;
    private float lastpos;
    public float velocity;
    private bool isScrolling;
    /// <summary>
    /// This is set only when both wave images are assigned, and it guards every texture update.
    /// </summary>
    private bool UpdateOffset;
    [SerializeField]
	public List<MovePositionDetailsNew> objectDetails = new List<MovePositionDetailsNew>();
    private RectTransform currentObj;
    UnityEngine.UI.ScrollRect currentScrollrect;
    float scrollDirection= -1f;
    public float smotthing_factor = 1f;

    /// <summary>
    /// Only y changes at runtime, which shifts where the texture is sampled.
    /// </summary>
    Rect uvRect_front = new Rect(0, 0, 0.99f, 7.5f);
    Rect uvRect_back = new Rect(0, 0, 0.99f, 7.5f);
    void Awake()
    {
        startpos = GetComponent<RectTransform>().anchoredPosition.y;
        if (waveFront != null && waveBack != null)
        {
            UpdateOffset = true;
        }
       currentScrollrect = GetComponent<UnityEngine.UI.ScrollRect>();
        currentObj = GetComponent<RectTransform>();
    }

    void OnEnable()
    {
        yPos = Mathf.Abs(GetComponent<RectTransform>().anchoredPosition.y);
    }

   
    public void OnValueChange(Vector2 pos)
    {
        yPos = transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;

        velocity = Mathf.Abs(currentScrollrect.velocity.y * Time.deltaTime);
        // Slow movement and a child whose rounded y is 0 are ignored.
        if (velocity > 1f && Mathf.RoundToInt(yPos)!=0)
        {
			
			isScrolling = true;
			if ((yPos) > lastpos)
			{
				scrollDirection = 1f;
			}
			else
			{
				scrollDirection = -1f;
			}
			// For example, a speed of 1200 at 60 fps gives 20, and 20/10/60 ≈ 0.033 UV per change.
			velocity=velocity/10f*Time.smoothDeltaTime;
			if (UpdateOffset)
				UpdateOffsetForClouds(velocity);
			yPos = transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition.y;
			// Restarting the timer keeps isScrolling true until 0.05 seconds pass with no fast
			// change.
			CancelInvoke(nameof(OnScrollEnd));
			Invoke(nameof(OnScrollEnd), 0.05f);
			lastpos = (yPos);
        }
    }

    void OnScrollEnd()
	{
		isScrolling = false;
	}

    void Update()
    {
        if (!isScrolling && UpdateOffset)
        {
            // The drift keeps the last scroll direction.
            UpdateOffsetForClouds(Time.deltaTime/10);
        }
    }

	//Offset for cloud
	void UpdateOffsetForClouds(float velocity)
    {
        offset -= velocity * scrollDirection;

        uvRect_front.y = -offset;
        waveFront.uvRect = uvRect_front;

        uvRect_back.y = -offset;
        waveBack.uvRect = uvRect_back;

    }
}
