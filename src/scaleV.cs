using UnityEngine;

/// <summary>Marks a candy the rainbow turned into a vertical stripe (tag "1").</summary>
public class scaleV : MonoBehaviour
{
}
