// Stand-in for 2D Toolkit (tk2d): a sprite keeps the name of its sprite; ids come from one shared
// name-to-id table, as a sprite collection gives them. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
}

public class tk2dBaseSprite : MonoBehaviour
{
	static readonly List<string> ids = new List<string>();
	public string spriteName = "";
	public bool FlipX;
	public Vector3 scale = Vector3.one;

	public int spriteId { get { return GetSpriteIdByName(spriteName); } set { spriteName = ids[value]; } }

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

	public int GetSpriteIdByName(string name)
	{
		if (!ids.Contains(name)) ids.Add(name);
		return ids.IndexOf(name);
	}

	public void SetSprite(string name) { spriteName = name; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions;
}
