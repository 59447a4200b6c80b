using System.IO;
using System.Xml.Linq;
using UnityEngine;

/// <summary>
/// Reads and writes the game's XML documents: the files shipped in Resources (read only) and the
/// copies saved in the device folder (Application.persistentDataPath), found by file name.
/// </summary>
public class XMLParser
{
	public enum FileLocation
	{
		ApplicationResource,
		PersistentData
	}

	/// <summary>
	/// The document at a Resources path such as "DataFiles/GameData": the shipped file, or the copy
	/// saved on the device. With useShippedIfMissing, a device read finding no copy reads the shipped
	/// file (a fresh install). With showLog the read is logged.
	/// </summary>
	public static XDocument ParseXML (string path, FileLocation location, bool useShippedIfMissing, bool showLog)
	{
		string file = DevicePath (path);
		bool fromDevice = location == FileLocation.PersistentData && (File.Exists (file) || !useShippedIfMissing);
		if (showLog)
			Debug.Log ("XMLParser: reading " + (fromDevice ? file : path));
		return fromDevice ? XDocument.Load (file) : XDocument.Parse (Resources.Load<TextAsset> (path).text);
	}

	/// <summary>Saves the document as the device copy of that path.</summary>
	public static void SaveXML (XDocument document, string path, bool showLog = false)
	{
		document.Save (DevicePath (path));
		if (showLog)
			Debug.Log ("XMLParser: saved " + DevicePath (path));
	}

	static string DevicePath (string path)
	{
		return Path.Combine (Application.persistentDataPath, Path.GetFileName (path) + ".xml");
	}
}
