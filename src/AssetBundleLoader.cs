/// <summary>
/// Asset bundle loader.
/// </summary>
using UnityEngine;
using System.Xml.Linq;

/// <summary>
/// Asset bundle loading.
/// </summary>
public class AssetBundleLoader : Singleton<AssetBundleLoader>
{
	/// <summary>
	/// Cached bundle of level XML files. The three level loaders reload it whenever it is null or
	/// its name is not "levels".
	/// </summary>
	AssetBundle levelBundle;
	AssetBundle eventLevelBundle;
	AssetBundle themeLevelBundle;
	/// <summary>
	/// Each episode bundle is loaded from StreamingAssets the first time its prefab name is
	/// requested, then kept for later calls.
	/// </summary>
	AssetBundle episode_normal_Bundle;
	AssetBundle episode_tournament_5_Bundle;
	AssetBundle episode_tournament_10_Bundle;
	AssetBundle episode_theme_Bundle;
	/// <summary>
	/// Loaded on the first LoadEpisodeContent call, whatever prefab is asked for, and held while
	/// this loader lives.
	/// </summary>
	AssetBundle common_episode;
    private void OnDisable()
    {
      // Passing true also unloads every asset already loaded from the bundles, not only the bundle
      // files.
      AssetBundle.UnloadAllAssetBundles(true);//unload resources loaded to the memory
    }
    public GameObject LoadEpisodeContent(string prefabName)
    {
        if (common_episode == null)
        {
            common_episode = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/common-episode");
        }

        // Only the four prefab names below select a bundle. Any other name leaves this null, and
        // the LoadAsset call further down then throws.
        AssetBundle bundle=null;

        if (prefabName == "EpisodeScreen-Content-1")
        {
            if (episode_normal_Bundle == null)
            {
                episode_normal_Bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/episode_normal");
            }
            bundle = episode_normal_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-Level_5")
        {

            if (episode_tournament_5_Bundle == null)
            {
                episode_tournament_5_Bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/episode_level_5");
            }
            bundle = episode_tournament_5_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-Level_10")
        {

            if (episode_tournament_10_Bundle == null)
            {
                episode_tournament_10_Bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/episode_level_10");
            }
            bundle = episode_tournament_10_Bundle;
        }
        else if (prefabName == "EpisodeScreen-Content-1-SPL")
        {
            if (episode_theme_Bundle == null)
            {
                episode_theme_Bundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/episodescreen-content-1-spl");
            }
            bundle = episode_theme_Bundle;
        }

		// The asset is looked up by the prefab name plus ".prefab", and the returned prefab is
		// instantiated as a new scene object.
		GameObject episodeContent = Instantiate(bundle.LoadAsset<GameObject>(prefabName + ".prefab"));
        // Instantiate appends "(Clone)", so "EpisodeScreen-Content-1(Clone)" becomes
        // "EpisodeScreen-Content-1" again and matches the requested name.
        episodeContent.name = episodeContent.name.Replace("(Clone)", string.Empty);
        return episodeContent;
    }

    public XDocument LoadNormalLevel(string levelName)
    {
        if(levelBundle == null || levelBundle.name != "levels"){
			levelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/levels");
		}
        // LoadFromFile yields null when the bundle file cannot be loaded, and this method then
        // returns null.
        if(levelBundle != null)
        {
            TextAsset xmlText = (TextAsset)levelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if(xmlText != null)
            {
                // The TextAsset's text is parsed as a whole document, so malformed XML makes
                // XDocument.Parse throw rather than return null.
                return XDocument.Parse(xmlText.ToString());
            }
        }
        return null;
    }

    /// <summary>
    /// Reads from the same "levels" bundle and with the same lookup as LoadNormalLevel, so event
    /// level names share one namespace with normal levels.
    /// </summary>
    public XDocument LoadEventLevel(string levelName)
    {
        if(levelBundle == null || levelBundle.name != "levels"){
			levelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/levels");
		}
        if(levelBundle != null)
        {
            TextAsset xmlText = (TextAsset)levelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if(xmlText != null)
            {
                return XDocument.Parse(xmlText.ToString());
            }
        }
        return null;
    }

    /// <summary>
    /// Also resolves names in the shared "levels" bundle; a missing file or asset returns null.
    /// </summary>
    public XDocument LoadThemeLevel(string levelName)
    {
        if(levelBundle == null || levelBundle.name != "levels"){
			levelBundle = AssetBundle.LoadFromFile(Application.streamingAssetsPath + "/levels");
		}
        if(levelBundle != null)
        {
            TextAsset xmlText = (TextAsset)levelBundle.LoadAsset(levelName + ".xml", typeof(TextAsset));
            if(xmlText != null)
            {
                return XDocument.Parse(xmlText.ToString());
            }
        }
        return null;

    }
}
