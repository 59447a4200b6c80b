using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts: the strings of the current language, read from Resources/Locale/&lt;code&gt;.txt
/// (one "id=text" a line) over the English file, so a text without a translation stays English.
/// The chosen language is kept in PlayerPrefs.
/// </summary>
public class LocaleManager : Singleton<LocaleManager>
{
	public enum Locales { EN, DA, NL, FI, FR, DE, IT, JA, KO, NO, PT, RU, ZHsi, ZHtr, ES, SV, CS, IN, VI, HU, RO, SK, PL, EL, TR, MS }

	public static event Action<Locales> OnLocaleChangedEvent;

	public static LocaleManager instance { get { return Instance; } }

	public Locales currentLocale;

	Dictionary<string, string> strings = new Dictionary<string, string> ();

	/// <summary>The font the texts of the current language use.</summary>
	public Font CurrentFont { get { return Resources.Load<Font> ("Fonts/" + currentLocale); } }

	void Awake ()
	{
		Locales saved;
		if (Enum.TryParse (PlayerPrefs.GetString ("Locale", "EN"), out saved))
			currentLocale = saved;
		LoadStrings ();
	}

	public void ChangeLocale (Locales locale)
	{
		currentLocale = locale;
		PlayerPrefs.SetString ("Locale", locale.ToString ());
		LoadStrings ();
		if (OnLocaleChangedEvent != null)
			OnLocaleChangedEvent (locale);
	}

	/// <summary>The text of that id in the current language, or null when the id has none.</summary>
	public string GetLocaleString (string id)
	{
		string text;
		return id != null && strings.TryGetValue (id, out text) ? text : null;
	}

	void LoadStrings ()
	{
		strings.Clear ();
		Read ("EN");
		if (currentLocale != Locales.EN)
			Read (currentLocale.ToString ());
	}

	void Read (string code)
	{
		TextAsset file = Resources.Load<TextAsset> ("Locale/" + code);
		if (file == null)
			return;
		foreach (string line in file.text.Split ('\n')) {
			int eq = line.IndexOf ('=');
			if (eq > 0 && !line.StartsWith ("#"))
				strings [line.Substring (0, eq).Trim ()] = line.Substring (eq + 1).Trim ().Replace ("\\n", "\n");
		}
	}
}
