/*
 * Holds the event map's buttons and repaints all of them through
 * EpisodeScrollManager_Event.Instance on every call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class VirtualEpisodeContent_Event {
    public List<GameObject> levelButtons = new List<GameObject>();

    public void InitVirtialEpisode()
    {
        EpisodeScrollManager_Event.Instance.InitializeEpisodeContent();
    }
}
