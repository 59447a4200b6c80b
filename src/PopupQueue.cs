/*
 * Holds one queued popup's name, popup flag, priority, optional type and tag pairs. The
 * constructor replaces the initialised list, so tagValues is null when no list is passed.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class PopupQueue
{
    public bool isPopup;
    public string name;

    public System.Type type;
    public PopupPriority priority;
    public List<KeyValuePair<object, object>> tagValues = new List<KeyValuePair<object, object>>();

    public PopupQueue(string _name, bool _isPopup, PopupPriority _priority, Type _type = null, List<KeyValuePair<object, object>> _tagValues = null)
    {
        name = _name;
        isPopup = _isPopup;
        priority = _priority;
        type = _type;
        tagValues = _tagValues;
    }
}
