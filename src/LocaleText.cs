using System.Text;
using UnityEngine;

/// <summary>
/// Keeps a TextMesh on the text of an id in the current language, its placeholder filled and its
/// words wrapped to a width in world units (0: no wrapping), also after the language changes. For
/// the Indian locale the text takes that locale's font unless DoChangeFontForIndia is off. A second
/// LocaleText on the same object (added to a clone of a localised text) has no id and does nothing.
/// </summary>
public class LocaleText : MonoBehaviour
{
	// Width of an average glyph in world units at characterSize 1 (half of a 16 point em, 10 points a unit).
	const float GlyphWidth = 0.8f;

	public string textID;
	public string token;
	public string value;
	public float wrapWidth;
	public bool DoChangeFontForIndia = true;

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

	public void SetLocaleTextID (string id, float wrapWidth)
	{
		SetLocaleFormattedTextID (id, null, null, wrapWidth);
	}

	public void SetLocaleFormattedTextID (string id, string token, string value, float wrapWidth)
	{
		textID = id;
		this.token = token;
		this.value = value;
		this.wrapWidth = wrapWidth;
		UpdateText ();
	}

	void UpdateText ()
	{
		if (string.IsNullOrEmpty (textID))
			return;
		TextMesh mesh = GetComponent<TextMesh> ();
		string text = LocaleManager.instance.GetLocaleString (textID) ?? string.Empty;
		mesh.text = string.IsNullOrEmpty (token) ? text : text.Replace (token, value);
		if (wrapWidth > 0)
			WrapText (wrapWidth, false);
		if (DoChangeFontForIndia && LocaleManager.instance.currentLocale == LocaleManager.Locales.IN)
			mesh.font = LocaleManager.instance.CurrentFont;
	}

	/// <summary>
	/// Breaks the text's lines between words so none is wider than width. joinLines first joins the
	/// lines already there, so the whole text is wrapped anew.
	/// </summary>
	public void WrapText (float width, bool joinLines)
	{
		TextMesh mesh = GetComponent<TextMesh> ();
		int perLine = Mathf.Max (1, (int)(width / (GlyphWidth * mesh.characterSize)));
		StringBuilder wrapped = new StringBuilder ();
		string[] lines = (joinLines ? mesh.text.Replace ('\n', ' ') : mesh.text).Split ('\n');
		for (int i = 0; i < lines.Length; i++) {
			int length = 0;
			if (i > 0)
				wrapped.Append ('\n');
			foreach (string word in lines [i].Split (new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries)) {
				if (length > 0 && length + 1 + word.Length > perLine) {
					wrapped.Append ('\n');
					length = 0;
				} else if (length > 0) {
					wrapped.Append (' ');
					length++;
				}
				wrapped.Append (word);
				length += word.Length;
			}
		}
		mesh.text = wrapped.ToString ();
	}
}
