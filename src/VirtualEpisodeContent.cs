/*
 * Holds one episode slice of the main map and switches its objects on or off. Activation builds
 * its buttons through EpisodeScrollManager.Instance when isInitialized is clear. Deactivation only
 * hides objects, so built buttons last until the manager clears the flags.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VirtualEpisodeContent
{
    public string episodeNo;
    public List<GameObject> episodeBg = new List<GameObject>();
    public int startLevel, endLevel;
    /// <summary>
    /// Inclusive range in unscaled scroll units, set by the manager.
    /// </summary>
    public float velocityStartRange, velocityEndRange;
    [HideInInspector]
    public bool isActive = false;
    public List<GameObject> levelButtons = new List<GameObject>();
    [HideInInspector]
    public bool isInitialized = false;

    public void ActivateEpisode()
    {
        if (!isActive)
        {
            InitVirtialEpisode();

            episodeBg.ForEach(o => o.SetActive(true));
            levelButtons.ForEach(o => o.SetActive(true));

            isActive = true;
        }
    }

    public void DeActivateEpisode()
    {
        if (isActive)
        {
            episodeBg.ForEach(o => o.SetActive(false));
            levelButtons.ForEach(o => o.SetActive(false));

            isActive = false;
        }
    }

    public virtual void InitVirtialEpisode()
    {
        if (!isInitialized)
        {
            EpisodeScrollManager.Instance.InitializeEpisodeContent(this);
            isInitialized = true;
        }
    }
}
