// Stand-in for the InputTouches plugin: its static touch events, raised by the player's tap (an Android
// device raises the touch events, not the mouse ones).
using System;
using UnityEngine;

public static class Gesture
{
	public static event Action<Vector2> onTouchDownE, onTouchUpE, onMouse1DownE, onMouse1UpE;

	/// <summary>A finger down (or up) at a screen position.</summary>
	internal static void Touch(Vector2 position, bool down)
	{
		var e = down ? onTouchDownE : onTouchUpE;
		if (e != null) e(position);
	}
}
