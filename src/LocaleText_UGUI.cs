using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a UI Text on the text of an id in the current language (placeholders filled), also after
/// the language changes. For the Indian locale the text takes that locale's font unless
/// DoChangeFontForIndia is off.
/// </summary>
public class LocaleText_UGUI : MonoBehaviour
{
	public string textID;
	public bool DoChangeFontForIndia = true;

	List<TextFormation> formations = new List<TextFormation> ();

	void OnEnable ()
	{
		LocaleManager.OnLocaleChangedEvent += OnLocaleChanged;
		UpdateText ();
	}

	void OnDisable ()
	{
		LocaleManager.OnLocaleChangedEvent -= OnLocaleChanged;
	}

	void OnLocaleChanged (LocaleManager.Locales locale)
	{
		UpdateText ();
	}

	public void SetLocaleTextID (string id)
	{
		SetLocaleFormattedTextID (id, new List<TextFormation> ());
	}

	public void SetLocaleFormattedTextID (string id, string token, string value)
	{
		SetLocaleFormattedTextID (id, new List<TextFormation> { new TextFormation (token, value) });
	}

	public void SetLocaleFormattedTextID (string id, List<TextFormation> formations)
	{
		textID = id;
		this.formations = formations;
		UpdateText ();
	}

	void UpdateText ()
	{
		if (string.IsNullOrEmpty (textID))
			return;
		Text text = GetComponent<Text> ();
		text.SetFormattedTextWithId (textID, formations);
		if (DoChangeFontForIndia && LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
			text.font = LocaleManager.instance.CurrentFont;
	}
}
