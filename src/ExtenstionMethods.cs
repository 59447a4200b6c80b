using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small helpers shared by the screens: lenient number parsing, layers for a whole hierarchy,
/// one-shot sounds that respect the sound switch, and localised texts with their placeholders filled.
/// </summary>
public static class ExtenstionMethods
{
	public static int TryParseInt (this string value, int defaultValue = 0)
	{
		int result;
		return int.TryParse (value, out result) ? result : defaultValue;
	}

	public static float TryParseFloat (this string value, float defaultValue = 0f)
	{
		float result;
		return float.TryParse (value, out result) ? result : defaultValue;
	}

	public static void SetLayerRecursively (this GameObject obj, int layer)
	{
		obj.layer = layer;
		foreach (Transform child in obj.transform) {
			child.gameObject.SetLayerRecursively (layer);
		}
	}

	/// <summary>
	/// Plays the clip once on the object's AudioSource (added when missing), only while sound is on.
	/// </summary>
	public static void audio_playOneShot (this Transform obj, AudioClip clip)
	{
		if (clip == null || GameController.instance == null || !GameController.instance.isSoundEnabled)
			return;
		AudioSource source = obj.GetComponent<AudioSource> ();
		if (source == null)
			source = obj.gameObject.AddComponent<AudioSource> ();
		source.PlayOneShot (clip);
	}

	/// <summary>Sets the text of that id in the current language, each token replaced by its value.</summary>
	public static void SetFormattedTextWithId (this Text text, string id, List<TextFormation> formations)
	{
		string value = LocaleManager.instance.GetLocaleString (id) ?? string.Empty;
		foreach (TextFormation formation in formations)
			value = value.Replace (formation.token, formation.value);
		text.text = value;
	}
}
