using UnityEngine;

/// <summary>
/// The help pages over the map; the settings slider's help button adds it to the "Cameras" object.
/// </summary>
public class HelpAll : MonoBehaviour
{
}
