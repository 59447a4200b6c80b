/*
 * Drives a vertically scrolling tournament level map: it styles each level button from saved event
 * level data, and it keeps active only the virtual episodes whose vertical range covers the
 * current scroll offset. Awake gives each episode a range based on the y position of its first
 * background. OnEnable rebuilds the episodes, starts a scroll poll that repeats every 0.3 s, and
 * after 0.2 s jumps the content to the last unlocked event level. MoveEpisodeToLevel1 clamps the
 * content's anchored y, then passes the unscaled offset to GetEpisodeInScrollRange, the same
 * routine the poll uses. The button-styling code and the particle code share the
 * CurrentLevelParticle transform.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EpisodeScrollManager_Tournament : MonoBehaviour
{

	/// <summary>
	/// Awake assigns this only while it is empty, so the first instance to wake keeps it.
	/// </summary>
	public static EpisodeScrollManager_Tournament Instance;

	/// <summary>
	/// Set in Start from the content's vertical scale; ObserveEpisodeScroll divides the anchored y
	/// by it to get an unscaled offset, and it stays 1 until Start runs.
	/// </summary>
	[HideInInspector] public float episodeScale = 1;

	public GameObject episodeContent;
	public ScrollRect episodeScroll;
	public GameObject levelContainer;	//contains all the GO{s} that define levels
	private RectTransform episodeContentRect;
	/// <summary>
	/// Each entry carries a level span, backgrounds and the velocity range that decides when it is
	/// active.
	/// </summary>
	public List<VirtualEpisodeContent_Tournament> episodeData;

	public GameObject levelButtonContent;

	[SerializeField] Color CompletedLevelButtonStroke;

	[SerializeField] Color UnlockedLevelButtonStroke;
	[SerializeField] Color HardLevelButtonStroke;


	[SerializeField] Sprite completeLevelSprite;
	[SerializeField] Sprite lastUnlockLevelSprite;
	[SerializeField] Sprite hardLevelSprite;
	public Transform CurrentLevelParticle;

	[SerializeField]
	private Sprite lockedlevelSprite;
	public Sprite GetlastUnlockLevelSprite
	{
		get{return lastUnlockLevelSprite;}
	}

	private bool isEpisodeInitialized;
	/// <summary>
	/// The RectTransform is cached before OnEnable starts the scroll poll, which reads it.
	/// </summary>
	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}


		episodeContentRect = episodeContent.GetComponent<RectTransform>();
		
		SetupVelocityRange();

	}

	void Start()
	{
		episodeScale = episodeContent.transform.localScale.y;
	}

	void OnEnable()
	{
		OrientationDetector.OnOrientationChanged += OnOrientationChanged;
		// The IsInvoking check stops a second repeating poll from stacking on one that is already
		// running.
		if(!IsInvoking("ObserveEpisodeScroll"))
		{
			InvokeRepeating("ObserveEpisodeScroll", 0.1f, 0.3f);
		}
		SyncMapProgress(false);//Due to last unlocked login mechanism if  last unlocked = warp need to sync progress with refresh some logic
		StartCoroutine(SetScrollPositionAfterDelay(GameController.Event_LastUnlokedLevel, 0.20f));
	}

	private void OnOrientationChanged(ScreenOrientation obj)
	{
		if(Mathf.Abs(episodeScroll.velocity.y) > 0)
		{
			// stop the velocity tweening that happens when the player drags the screen
			episodeScroll.StopMovement();
			// reset velocity to zero so the screen doesn't keep rolling to display the bg of other episodes which disables all episodes
			episodeScroll.velocity = Vector2.zero;
		}
		// After a rotation the content is placed on the last unlocked event level again, with the
		// same 0.2 s delay that OnEnable uses.
		StartCoroutine(SetScrollPositionAfterDelay(GameController.Event_LastUnlokedLevel, 0.20f));
	}

	void OnDisable()
	{
		OrientationDetector.OnOrientationChanged -= OnOrientationChanged;
		// Clearing the flag on disable makes the episodes rebuild the next time they are used.
		episodeData.ForEach(o => o.isInitialized = false);
		CancelInvoke("ObserveEpisodeScroll");
	}

	/// <summary>
	/// To move the episode 1 scroll positon to the level which got unlocked
	/// </summary>
	/// <returns>The scroll position after delay.</returns>
	/// <param name="CurrentLevel">Current level.</param>
	/// <param name="delay">Delay.</param>
	IEnumerator SetScrollPositionAfterDelay(int CurrentLevel, float delay)
	{
		yield return new WaitForSeconds(delay);
		
		MoveEpisodeToLevel1(CurrentLevel);
	}

	/// <summary>
	/// Resets each episode's flags and rebuilds it; OnEnable passes false because it schedules its
	/// own delayed move.
	/// </summary>
	public void SyncMapProgress(bool refreshEpisode=true)
	{
		episodeData.ForEach(o => {
			o.isInitialized = false;
			o.isActive = false;
			o.InitVirtialEpisode();
		});
		if(refreshEpisode)
			MoveEpisodeToLevel1(GameController.Event_LastUnlokedLevel);
	}
	void ObserveEpisodeScroll()
	{
		// The poll acts only while the scroll is moving, so once velocity is zero the active set
		// stays as last computed.
		if(Mathf.Abs(episodeScroll.velocity.y) > 0)
		{

			// Example: with anchored y 6400 and scale 0.5, the episodes are tested against offset
			// 12800.
			GetEpisodeInScrollRange((int)Mathf.Abs(episodeContentRect.anchoredPosition.y/episodeScale));

		}
	}
	void SetupVelocityRange()
	{

		// Only the first background's y is used: the range starts 3200 below it and ends 6400
		// above it, so a background at y 10000 gives 6800 to 16400.
		foreach (VirtualEpisodeContent_Tournament item in episodeData)
		{
			Transform FirstLevelTrans = levelContainer.transform.Find("Level-" + item.startLevel);
			Transform SecondLevelTrans = levelContainer.transform.Find("Level-" + item.endLevel);

			item.velocityStartRange = item.episodeBg[0].transform.localPosition.y - 3200;
			item.velocityEndRange = item.velocityStartRange+3200+6400;

			// Only episodes that are already active rebuild at setup.
			if(item.isActive)
				item.InitVirtialEpisode();
		}
	}
	void GetEpisodeInScrollRange(int scrollPosition)
	{
		// Both range ends are inclusive; several episodes may match, and if none match, every
		// episode is deactivated.
		List<VirtualEpisodeContent_Tournament> currentEpisode = episodeData.FindAll(o => o.velocityStartRange <= scrollPosition && o.velocityEndRange >= scrollPosition);
		foreach (VirtualEpisodeContent_Tournament item in episodeData)
		{
			if(currentEpisode.Contains(item))
			{
				item.ActivateEpisode();
			}else
			{
				item.DeActivateEpisode();
			}
		}

	}

	public void InitializeEpisodeContent(VirtualEpisodeContent_Tournament content)
	{
		// Buttons are filled only while ResetEventProgress is zero or below; otherwise they keep
		// their current look.
		if(EpisodeScreenManager.instance.ResetEventProgress<=0)
		{
			///HERE WE ARE SETUP LEVEL DATA ACCORDING TO DATABASE OF COMPLETED MISSION
			Transform _levelContent=null;
			GameObject _levelContent2=null;
			// Only the records inside this episode's level span are kept for the per-button lookup
			// below.
			List<LevelData> data = GameDataManager.EventlevelDetails .FindAll(delegate(LevelData o) {return o.LevelNo>=content.startLevel && o.LevelNo <=content.endLevel;});
			content.levelButtons.ForEach(delegate(GameObject obj) {
				if(obj.transform!=null)
				{
					_levelContent=obj.transform.Find("Level-Content");  //CHECK WETHER THIS SLOT IS ALREADY FILLED OR NOT
					_levelContent2=null;
					if(_levelContent!=null)
						_levelContent2=_levelContent.gameObject;
					else
					{
						_levelContent2=GameObject.Instantiate(levelButtonContent);		//IF NOT FILLED THEN INSTANTIATE THE CONATINER OBJECT
						_levelContent2.transform.SetParent(obj.transform);
						_levelContent2.transform.localScale=new Vector3(0.9f,0.9f,0.9f);
						_levelContent2.GetComponent<RectTransform>().anchoredPosition3D=Vector3.zero;
						_levelContent2.SetActive(true);
						_levelContent2.name="Level-Content";
					}

					// The level number comes from the button name, so "Level-12" gives 12.
					int levelNo=obj.name.Replace("Level-",string.Empty).TryParseInt();
					Text txt_level=_levelContent2.transform.Find("txt-level").GetComponent<Text>();
					txt_level.text=levelNo.ToString();
					LevelData _mp= data.Find(delegate(LevelData o1) {return o1.LevelNo==levelNo;});   //GET CURRENT LEVEL DATA 

					bool _isCompletedMap=false;

					if(_mp!=null)      //IF LEVEL DATA IS FOUND
					{

						// Status 1 means unlocked; any other status, or a missing record, takes
						// the locked branch.
						if(_mp.Status==1)  			//IF LEVEL IS UNLOCKED
						{
							Transform _lockContentGO=_levelContent2.transform.Find("disable");   //CONTAINLEVEL IS Lock
							Transform _enableContentGO=_levelContent2.transform.Find("enable");	//IN ACTIVE LEVEL THIS CONTAINER WILL SHOW

							if(_enableContentGO!=null)
							{
								// When the episode's _unlockLevel flag is set, the last unlocked
								// level is still drawn with its lock overlay.
								if(EpisodeScreenManager.instance.EpisodeData._unlockLevel&&_mp.LevelNo==GameController.Event_LastUnlokedLevel)
								{
									_lockContentGO.gameObject.SetActive(true);
									_enableContentGO.gameObject.SetActive(false);
								}else{
									_lockContentGO.gameObject.SetActive(false);
									_enableContentGO.gameObject.SetActive(true);
								}
								int _levelStar=_mp.LevelStar;		//GET NUMBER OF STAR ON THAT LEVEL

								// This is the current level: it gets the last-unlock sprite, the
								// star row with all three stars hidden, and the particle, and the
								// previous level is restyled as completed.
								if(levelNo == GameController.Event_LastUnlokedLevel&&_mp.LevelScore<=0)  //IS THAT LEVEL IS lastUnlockedLevel compare to completedMapLevel  THEN UPDATE THE COMPLETE LEVEL SPRITE TO LAST UNLOCK LEVEL SPRITE
								{
									_enableContentGO.GetComponent<Image>().sprite=lastUnlockLevelSprite;
									if(txt_level.GetComponent<Outline>()!=null)
										txt_level.GetComponent<Outline>().effectColor=UnlockedLevelButtonStroke;

									
										_enableContentGO.transform.Find("star").gameObject.SetActive(true);
										for (int i = 1; i <= 3; i++) {
											_enableContentGO.transform.Find("star/"+i).gameObject.SetActive(false);
										}
									SetCurrentLevelParticle(obj.transform);  //NEW LEVEL ON WHICH PARTICLE COMES
									SetCurrentUnlockLevelImage(_mp.LevelNo);
								}else{
									// Completed levels show stars 1 to LevelStar at full size, so
									// LevelStar 2 turns on star/1 and star/2 and leaves star/3 as
									// it was.
									_enableContentGO.GetComponent<Image>().sprite=completeLevelSprite;//COMPLETE LEVEL SPRITE
									if(txt_level.GetComponent<Outline>()!=null)
										txt_level.GetComponent<Outline>().effectColor=CompletedLevelButtonStroke;
										//Adding Number of star
										_enableContentGO.transform.Find("star").gameObject.SetActive(true);
										for (int j = 1; j <= _levelStar; j++) {
											_enableContentGO.transform.Find("star/"+j).gameObject.SetActive(true);
											_enableContentGO.transform.Find("star/"+j).localScale=Vector3.one;
										}
								}
							}

							txt_level.gameObject.SetActive(true);
						}else{
							Transform _enableContentGO=_levelContent2.transform.Find("enable");
							// Locking runs only when the enable child is active, so a button that
							// is already locked is skipped.
							if(_enableContentGO.gameObject.activeSelf)
							{
								Transform _lockContentGO=_levelContent2.transform.Find("disable");
								_lockContentGO.gameObject.SetActive(true);
								if(_enableContentGO!=null)
								{
									for (int i = 1; i <= 3; i++) {
										_enableContentGO.transform.Find("star/"+i).gameObject.SetActive(false);
									}
									_enableContentGO.gameObject.SetActive(false);
								}
								txt_level.gameObject.SetActive(false);
							}
						}
					}else{

						Transform _enableContentGO=_levelContent2.transform.Find("enable");
						if(_enableContentGO.gameObject.activeSelf)
						{
							Transform _lockContentGO=_levelContent2.transform.Find("disable");
							_lockContentGO.gameObject.SetActive(true);
							if(_enableContentGO!=null)
							{
								for (int i = 1; i <= 3; i++) {
									_enableContentGO.transform.Find("star/"+i).gameObject.SetActive(false);
								}
								_enableContentGO.gameObject.SetActive(false);
							}
							txt_level.gameObject.SetActive(false);
						}
					}

				}
										

			});
		
		}
			
	}

	/// <summary>
	/// Reparents the particle onto the button and centres it; the particle stays hidden while
	/// _unlockLevel is set.
	/// </summary>
	public void SetCurrentLevelParticle(Transform currentLevel)
	{
		if(CurrentLevelParticle!=null && currentLevel!=null)
		{
			CurrentLevelParticle.SetParent(currentLevel);
			CurrentLevelParticle.localPosition=Vector3.zero;
			CurrentLevelParticle.gameObject.SetActive(!EpisodeScreenManager.instance.EpisodeData._unlockLevel);
		}
			
	}

	//SYNC PARTICLE WITHOUT TOUCH
	public void SetcurrentUnlockParticle_sync()
	{
		// The level's local position is copied into the particle without reparenting it, and the
		// particle is always shown.
		Transform currentLevel=levelContainer.transform.Find("Level-"+GameController.Event_LastUnlokedLevel);
		if(CurrentLevelParticle!=null && currentLevel!=null)
		{
			CurrentLevelParticle.localPosition=new Vector3(currentLevel.localPosition.x,currentLevel.localPosition.y,currentLevel.localPosition.z);
			CurrentLevelParticle.gameObject.SetActive(true);
		}
	}

	//SET CURRENT LEVEL UNLOCKED
	public void SetCurrentUnlockLevelImage(int levelNo)
	{
		//CHENGE LAST UNLOCKED LEVEL STATUS
		Transform lastLevel=levelContainer.transform.Find("Level-"+(levelNo-1));
		if(lastLevel!=null)                                                	//IF PREVIOUS LEVEL IS EXIST THEN UPDATE IS STAR AND TURN
		{
			lastLevel.transform.Find("Level-Content/enable").gameObject.SetActive(true);				
			lastLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite=completeLevelSprite;	
			if(lastLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>()!=null)
				lastLevel.Find("Level-Content/txt-level").GetComponent<Text>().GetComponent<Outline>().effectColor=CompletedLevelButtonStroke;

			// The star count comes from the saved record for levelNo-1; stars start at scale zero
			// while _unlockLevel is set, and at full size otherwise.
			LevelData _mp= GameDataManager.EventlevelDetails .Find(delegate(LevelData o) {return o.LevelNo==(levelNo-1);});
			if(_mp!=null)
			{
				for (int i = 1; i <= _mp.LevelStar; i++) {
					Transform star=lastLevel.transform.Find("Level-Content/enable/star/"+i);
					if(EpisodeScreenManager.instance.EpisodeData._unlockLevel)
					{
						star.localScale=Vector3.zero;
					}else{
						star.localScale=Vector3.one;
					}
					star.gameObject.SetActive(true);
				}
			}
		}

		//CHENGE CURRENT UNLOCKED LEVEL STATUS
		Transform currentLevel=levelContainer.transform.Find("Level-"+levelNo);
		if(currentLevel!=null)                                                	//IF Current LEVEL IS EXIST THEN UPDATE IS TURN
		{
			// The lock overlay on the current level follows the _unlockLevel flag.
			currentLevel.transform.Find("Level-Content/disable").gameObject.SetActive(EpisodeScreenManager.instance.EpisodeData._unlockLevel);				
			currentLevel.transform.Find("Level-Content/enable").GetComponent<Image>().sprite=lastUnlockLevelSprite;	
			if(currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>()!=null)
				currentLevel.Find("Level-Content/txt-level").GetComponent<Outline>().effectColor=UnlockedLevelButtonStroke;

			SetCurrentLevelParticle(currentLevel);
		}
	}

	public void MoveEpisodeToLevel(int CurrentLevel,bool doAnimate=false)
	{
	}

	/// <summary>
	/// Does nothing when no "Level-N" child exists for the level.
	/// </summary>
	public void MoveEpisodeToLevel1(int CurrentLevel)
	{
		Transform currentLevel = levelContainer.transform.Find("Level-" + CurrentLevel);
		if (currentLevel != null)
		{
			float scaleFactorY = episodeContent.transform.localScale.y;
			int y=(int)currentLevel.localPosition.y;

			// Example at scale 1: screenSize is 1136, and a level at y 2000 gives position
			// -(2000-284) = -1716, which puts it a quarter screen above the bottom.
			int screenSize=(int)(1136/scaleFactorY);
			int position = (int)(-((y-(screenSize/4)) * scaleFactorY));
			
			// A positive result means the level is below that quarter mark, so the content stays
			// at 0.
			if(position>0)
				position=0;
			else{
				// With a content height of 20000 at scale 1, the limit is 18864, and any deeper
				// target is clamped to -18864.
				int maxScroll=(int)(episodeContent.GetComponent<RectTransform>().rect.size.y*scaleFactorY - 1136);
				if(Mathf.Abs(position)>maxScroll)
				{
					position=(int)(Mathf.Sign(position)*maxScroll);
				}
			}
			
			episodeContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, position);
			
			// Dividing by the scale turns the result back into the unscaled offset that the range
			// test uses.
			int correctedPostion=(int)(position/scaleFactorY);
			GetEpisodeInScrollRange(Mathf.Abs(correctedPostion));

		}
	}
}
