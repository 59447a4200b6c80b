using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Keeps the player's progress and inventory in XML documents: the game data (coins, lives,
/// powers, flags), the main levels, the level tournaments' levels and the special-mode levels, each
/// level a node &lt;level id status score ratings retry ...&gt; (event and special levels also have a
/// category). Each document is read from the copy saved in the device folder, or on a fresh install
/// from the shipped file in Resources/DataFiles, and saved back there when it changes.
/// </summary>
[RequireComponent (typeof(s_Energy))]
public class GameDataManager : MonoBehaviour
{
	public static GameDataManager instance;

	public static XDocument xdoc_gameData;
	public static XDocument xdoc_levelData;
	public static XDocument xdoc_EventLevels;
	static XDocument xdoc_SpecialLevels;

	public static List<LevelData> LevelDetails = new List<LevelData> ();
	public static List<LevelData> EventlevelDetails = new List<LevelData> ();
	public static List<LevelData> SpeciallevelDetails = new List<LevelData> ();

	const string GameDataName = "DataFiles/GameData";
	const string LevelDataName = "DataFiles/LevelData";
	const string SpecialLevelsName = "DataFiles/SpecialLevels";
	public string Event_XML_Name = "DataFiles/EventLevels";

	public string DefaultSpecialModecategory = "Christmas";
	/// <summary>The end of the special-mode sale (a date), counted by Daysleft.</summary>
	public string SaleEndDate = string.Empty;

	// Set from the remote config's "gameupdate_coin": a newer version is out, and its coins.
	public bool DoAllowForceFullyUpdate;
	public int DoAllowForceFullyUpdateCoins;

	// Boosters and the main level from which each is unlocked.
	static readonly int[] boosterIds = { 8, 9, 7, 11, 10 };
	static readonly int[] boosterLevels = { 6, 11, 18, 30, 47 };

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);
		xdoc_gameData = Load (GameDataName);
		xdoc_levelData = Load (LevelDataName);
		xdoc_EventLevels = Load (Event_XML_Name);
		xdoc_SpecialLevels = Load (SpecialLevelsName);
		EventlevelDetails.Clear ();
		GameController.Coins = getGameDataField ("Coins").TryParseInt ();
		s_Energy.Energy = getGameDataField ("Energy").TryParseInt (s_Energy.Full_Energy);
		GetLevelDetails ();
		GetThemeLevelDetails ();
	}

	static XDocument Load (string name)
	{
		return XMLParser.ParseXML (name, XMLParser.FileLocation.PersistentData, true, false);
	}

	// ---- levels ----

	/// <summary>Fills LevelDetails from the level XML and sets the last unlocked level.</summary>
	public bool GetLevelDetails ()
	{
		LevelDetails = Read (xdoc_levelData, string.Empty);
		GameController.LastUnlockedLevel = LastUnlocked (LevelDetails);
		return true;
	}

	/// <summary>Fills SpeciallevelDetails with the default special category's levels.</summary>
	public bool GetThemeLevelDetails ()
	{
		SpeciallevelDetails = Read (xdoc_SpecialLevels, DefaultSpecialModecategory);
		GameController.SpecialModeLastUnlockedLevel = LastUnlocked (SpeciallevelDetails);
		return true;
	}

	/// <summary>Fills EventlevelDetails with that tournament's levels.</summary>
	public bool GetEventLevelDetails (string name)
	{
		EventlevelDetails = Read (xdoc_EventLevels, name);
		GameController.SetEventLastUnlokedLevel (LastUnlocked (EventlevelDetails));
		return true;
	}

	public int GetEventLastLevel (string name)
	{
		return LastUnlocked (Read (xdoc_EventLevels, name));
	}

	public XElement getlevelNode (int level)
	{
		return Node (xdoc_levelData, level, string.Empty);
	}

	public XElement GetEventlevelNode (int level, string theme)
	{
		return Node (xdoc_EventLevels, level, theme);
	}

	/// <summary>The level's node with that status, added (with an empty record) when missing.</summary>
	public XElement CreateNode (int level, int status)
	{
		XElement node = getlevelNode (level);
		if (node == null) {
			node = new XElement ("level", new XAttribute ("id", level), new XAttribute ("score", 0), new XAttribute ("ratings", 0), new XAttribute ("retry", 0),
				new XAttribute ("LevelType", Constants.LevelType), new XAttribute ("RemainingMoves", 0), new XAttribute ("RemainingObjectives", string.Empty),
				new XAttribute ("TotalBoostPowerUsed", 0), new XAttribute ("TotalInGamePowerUsed", 0), new XAttribute ("TotalMultiRescueCount", 0),
				new XAttribute ("TotalRescueCount", 0), new XAttribute ("TotalSpentCoins", 0));
			xdoc_levelData.Root.Add (node);
		}
		node.SetAttributeValue ("status", status);
		Store (LevelDetails, node);
		return node;
	}

	public XElement CreateEventLevelNode (int level, int status, string theme)
	{
		XElement node = new XElement ("level", new XAttribute ("id", level), new XAttribute ("category", theme), new XAttribute ("status", status),
			                new XAttribute ("score", 0), new XAttribute ("ratings", 0), new XAttribute ("retry", 0));
		xdoc_EventLevels.Root.Add (node);
		Store (EventlevelDetails, node);
		return node;
	}

	/// <summary>Sets a level's score and stars (the level is unlocked; its node is made if missing).</summary>
	public void Update_Level_Data (int level, int score, int star)
	{
		XElement node = CreateNode (level, 1);
		node.SetAttributeValue ("score", score);
		node.SetAttributeValue ("ratings", star);
		Store (LevelDetails, node);
	}

	/// <summary>Saves the level XML.</summary>
	public void CommitLevelManagerXML ()
	{
		XMLParser.SaveXML (xdoc_levelData, LevelDataName);
	}

	public LevelData GetLevelData (int level, string category)
	{
		return LevelDetails.Concat (EventlevelDetails).Concat (SpeciallevelDetails).FirstOrDefault (o => o.LevelNo == level && o.Category == (category ?? string.Empty));
	}

	public int GetEpisodeNumberFromLevelNumber (int level)
	{
		return (level - 1) / 15 + 1;
	}

	/// <summary>
	/// The score a level needs for one star (given to a passed level that has none); two and three
	/// stars need twice and three times as much.
	/// </summary>
	public int Reset_Server_Score (int level)
	{
		return 1000 + level * 100;
	}

	public int CalculateRatings (int level, int score)
	{
		return Mathf.Clamp (score / Reset_Server_Score (level), 0, 3);
	}

	/// <summary>The last unlocked level when Play was last pressed.</summary>
	public string CurrentLevelNumber {
		get { return PlayerPrefs.GetInt ("currentlastUnlockedLevel", 1).ToString (); }
	}

	// Counters of the level being played (a tournament level while one runs).
	public void UpdateFreeCoinsInLevel (int coins)
	{
		AddToLevel ("TotalFreeCoins", coins);
	}

	public void UpdateBoostPowerUsedInLevel (int count)
	{
		AddToLevel ("TotalBoostPowerUsed", count);
	}

	public void UpdateTotalSpentCoinsInLevel (int coins)
	{
		AddToLevel ("TotalSpentCoins", coins);
	}

	void AddToLevel (string field, int value)
	{
		string theme = GetCurrentRunningSpecialTheme ();
		XElement node = theme == string.Empty ? getlevelNode (Constants.LevelNo.TryParseInt ()) : GetEventlevelNode (Constants.CurrentEventLevelNo.TryParseInt (), theme);
		if (node == null)
			return;
		node.SetAttributeValue (field, Attr (node, field).TryParseInt () + value);
		XMLParser.SaveXML (node.Document, theme == string.Empty ? LevelDataName : Event_XML_Name);
	}

	static XElement Node (XDocument doc, int level, string category)
	{
		return Nodes (doc, category).FirstOrDefault (e => Attr (e, "id") == level.ToString ());
	}

	static IEnumerable<XElement> Nodes (XDocument doc, string category)
	{
		return doc.Root.Elements ("level").Where (e => Attr (e, "category") == category);
	}

	static string Attr (XElement node, string name)
	{
		XAttribute attribute = node.Attribute (name);
		return attribute == null ? string.Empty : attribute.Value;
	}

	static LevelData ToLevelData (XElement node)
	{
		return new LevelData {
			LevelNo = Attr (node, "id").TryParseInt (),
			Status = Attr (node, "status").TryParseInt (),
			LevelScore = Attr (node, "score").TryParseInt (),
			LevelStar = Attr (node, "ratings").TryParseInt (),
			LevelRetry = Attr (node, "retry").TryParseInt (),
			Category = Attr (node, "category")
		};
	}

	static List<LevelData> Read (XDocument doc, string category)
	{
		return Nodes (doc, category).Select (ToLevelData).OrderBy (o => o.LevelNo).ToList ();
	}

	/// <summary>Puts the node's record in the list, in place of the old one.</summary>
	static void Store (List<LevelData> list, XElement node)
	{
		LevelData data = ToLevelData (node);
		list.RemoveAll (o => o.LevelNo == data.LevelNo && o.Category == data.Category);
		list.Add (data);
		list.Sort ((a, b) => a.LevelNo - b.LevelNo);
	}

	/// <summary>The highest unlocked level (status 1), at least 1.</summary>
	static int LastUnlocked (List<LevelData> list)
	{
		return list.Where (o => o.Status == 1).Select (o => o.LevelNo).DefaultIfEmpty (1).Max ();
	}

	// ---- level tournaments ----

	/// <summary>"" on the main map, or the name of the level tournament being played.</summary>
	public string GetCurrentRunningSpecialTheme ()
	{
		return TournamentManager.Instance.IsTournamentLevelRunning ? TournamentManager.Instance.GetCurrentRunningLevelTournamentName () : string.Empty;
	}

	/// <summary>Starts every tournament afresh from the shipped event levels.</summary>
	public void DeleteAllProgress_Tournament ()
	{
		xdoc_EventLevels = XMLParser.ParseXML (Event_XML_Name, XMLParser.FileLocation.ApplicationResource, false, false);
		XMLParser.SaveXML (xdoc_EventLevels, Event_XML_Name);
		EventlevelDetails.Clear ();
		GameController.SetEventLastUnlokedLevel (1);
	}

	/// <summary>That tournament's levels afresh from the shipped ones; saved now with doSave, else with the next save.</summary>
	public void DeleteLevelProgress_Tournament (TournamentTypes type, bool doSave)
	{
		string name = type.ToString ();
		Nodes (xdoc_EventLevels, name).Remove ();
		xdoc_EventLevels.Root.Add (Nodes (XMLParser.ParseXML (Event_XML_Name, XMLParser.FileLocation.ApplicationResource, false, false), name));
		EventlevelDetails.Clear ();
		if (doSave)
			XMLParser.SaveXML (xdoc_EventLevels, Event_XML_Name);
	}

	/// <summary>A saved event end on GetCurrentTime's clock: while local time is used, the unbiased one (under unbiasedKey).</summary>
	public DateTime GetEventCompletionTime (string serverEndTime, string unbiasedKey)
	{
		DateTime end;
		DateTime.TryParse (Singleton<IpAddressManager>.Instance.isLocalTimeUsed ? PlayerPrefs.GetString (unbiasedKey, serverEndTime) : serverEndTime, out end);
		return end;
	}

	public DateTime GetCurrentTime ()
	{
		return Singleton<IpAddressManager>.Instance.isLocalTimeUsed ? UnbiasedTime.Instance.Now ().ToUniversalTime () : Singleton<IpAddressManager>.Instance.GetCurrentServerTime ();
	}

	public int Daysleft ()
	{
		DateTime end;
		return DateTime.TryParse (SaleEndDate, out end) ? Math.Max (0, (end.Date - DateTime.Now.Date).Days) : 0;
	}

	// ---- game data: coins, lives, powers, flags ----

	public string getGameDataField (string field)
	{
		XAttribute attribute = xdoc_gameData.Root.Attribute (field);
		return attribute == null ? string.Empty : attribute.Value;
	}

	public void setGameDataField (string field, string value)
	{
		xdoc_gameData.Root.SetAttributeValue (field, value);
		XMLParser.SaveXML (xdoc_gameData, GameDataName);
	}

	/// <summary>The power's node (status 1 = unlocked, count), added locked and empty when missing.</summary>
	XElement Power (int id)
	{
		XElement power = xdoc_gameData.Root.Elements ("Power").FirstOrDefault (e => e.Attribute ("id").Value == id.ToString ());
		if (power == null)
			xdoc_gameData.Root.Add (power = new XElement ("Power", new XAttribute ("id", id), new XAttribute ("status", 0), new XAttribute ("count", 0)));
		return power;
	}

	public int getPowerStatus (int id)
	{
		return Power (id).Attribute ("status").Value.TryParseInt ();
	}

	public void setPowerStatus (int id, int status)
	{
		Power (id).SetAttributeValue ("status", status);
		XMLParser.SaveXML (xdoc_gameData, GameDataName);
	}

	public void setPowerCount (int id, int count, int status)
	{
		Power (id).SetAttributeValue ("count", count);
		setPowerStatus (id, status);
	}

	/// <summary>Unlocks the boosters the last unlocked level has reached.</summary>
	public void Update_Power_Status ()
	{
		for (int i = 0; i < boosterIds.Length; i++)
			if (GameController.LastUnlockedLevel >= boosterLevels [i])
				Power (boosterIds [i]).SetAttributeValue ("status", 1);
		XMLParser.SaveXML (xdoc_gameData, GameDataName);
	}

	/// <summary>
	/// Grants a reward: coins; hours of infinite lives (half hours with halfHours); or that many of a
	/// power, which unlocks it.
	/// </summary>
	public void UpdateCollectedRewards (GameRewardType type, int value, bool halfHours = false)
	{
		if (type == GameRewardType.Coin) {
			GameController.instance.UpdateGameCurrencyFromConstans (value);
		} else if (type == GameRewardType.InfiniteLife) {
			long end;
			long.TryParse (getGameDataField ("InfiniteEnergy"), out end);
			end = Math.Max (end, s_Energy.instance.GetCurrentTimeStamp ()) + value * (halfHours ? 1800 : 3600);
			setGameDataField ("InfiniteEnergy", end.ToString ());
			GameController.instance.UpdateEnergy ();
		} else {
			setPowerCount ((int)type, Power ((int)type).Attribute ("count").Value.TryParseInt () + value, 1);
		}
	}

	public string GetUserName ()
	{
		return PlayerPrefs.GetString ("GameUserName", "Guest User");
	}

	/// <summary>How many purchases were completed (part of the receipt ids).</summary>
	public int GetTotalPurchase ()
	{
		return getGameDataField ("TotalPurchase").TryParseInt ();
	}

	/// <summary>
	/// A verified purchase (or one left pending): grants the product's rewards, counts it and tells the
	/// shop. A restore only brings back the flags its caller sets.
	/// </summary>
	public void UpdateInappInAWS (SkuData product, bool calledFromAwake, bool isRestore)
	{
		if (product == null || isRestore)
			return;
		foreach (PurchaseRewards reward in product.purchaserewardsdata) {
			GameRewardType type;
			if (Enum.TryParse (reward.rewardtype, out type))
				UpdateCollectedRewards (type, reward.rewardvalue);
		}
		setGameDataField ("TotalPurchase", (GetTotalPurchase () + 1).ToString ());
		InAppDataManager.Instance.CallPurchaseCompleteEvent (product.sku);
	}

	/// <summary>A newer version is out (remote config): the map offers the update.</summary>
	public bool doShowUpdateScreen {
		get { return DoAllowForceFullyUpdate; }
	}

	// ---- cross-promotion (spot ads): nothing to show until the cross-promotion data comes ----

	public static event Action OnSpotAdBannerDownloaded;
	public static event Action OnSpotAdsUpdate;

	public bool IsBannerDownloaded;
	public int DisplaySpotAdIndex = -1;
	public List<SpotAdDisplay> lstSpotAdsDisplay = new List<SpotAdDisplay> ();
	public List<SpotAdSprites> spotAdSpriteList = new List<SpotAdSprites> ();

	public class SpotAdDisplay
	{
		public string ApplicationName;
	}

	public class SpotAdSprites
	{
		public string GameName;
		public string ImageType;
		public List<Sprite> ImageList = new List<Sprite> ();
	}

	/// <summary>The cross-promotion data (other_game_banner rows): the games to show, by priority.</summary>
	public void SetSpotAds (List<OtherGamesBanner> banners)
	{
		lstSpotAdsDisplay = banners.OrderBy (b => b.OtherGamePriority).Select (b => new SpotAdDisplay { ApplicationName = b.GameName }).ToList ();
		LoadSpotAdSprites ("Banners");
		IsBannerDownloaded = lstSpotAdsDisplay.Count > 0;
		DisplayIndexinScreen (false);
		if (OnSpotAdBannerDownloaded != null)
			OnSpotAdBannerDownloaded ();
		if (OnSpotAdsUpdate != null)
			OnSpotAdsUpdate ();
	}

	public bool IsDisplaySpotAd ()
	{
		return DisplaySpotAdIndex > -1;
	}

	/// <summary>Each game's icon, from that folder.</summary>
	public void LoadSpotAdSprites (string folder)
	{
		spotAdSpriteList = lstSpotAdsDisplay.Select (a => new SpotAdSprites { GameName = a.ApplicationName, ImageType = "Icon", ImageList = { Resources.Load<Sprite> (folder + "/" + a.ApplicationName) } }).ToList ();
	}

	/// <summary>Picks the game to show: the current one while it is valid, or with next the one after it.</summary>
	public void DisplayIndexinScreen (bool next)
	{
		int count = lstSpotAdsDisplay.Count;
		if (count == 0)
			DisplaySpotAdIndex = -1;
		else if (next || DisplaySpotAdIndex < 0 || DisplaySpotAdIndex >= count)
			DisplaySpotAdIndex = (DisplaySpotAdIndex + 1) % count;
	}
}
