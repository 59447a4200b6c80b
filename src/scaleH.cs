using UnityEngine;

/// <summary>Marks a candy the rainbow turned into a horizontal stripe (tag "2").</summary>
public class scaleH : MonoBehaviour
{
}
