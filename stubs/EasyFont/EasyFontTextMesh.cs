// Stand-in for the EasyFont plugin's text mesh: it keeps its text.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public string text = "";
}
