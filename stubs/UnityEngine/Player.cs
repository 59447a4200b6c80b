// Stand-in for the device and its screen: the player reads one command a line, echoes it and drives
// the frame loop. Nothing is drawn; `show` prints the active hierarchy as text.
//   tap <path>             a Button runs its onClick; anything else gets a touch down and up at its
//                          screen position (InputTouches' Gesture events); then one frame runs
//   drag <path> <dx> <dy>  a touch down, begin-drag/drag/end-drag handlers and ScrollRect scrolling over 5
//                          frames, and a touch up where it ends
//   type <path> <text>     types the text into that InputField (its onValueChanged runs); then one frame
//   back                   the device back key for one frame
//   rotate portrait|landscape
//   wait <seconds>         runs the frame loop for that much simulated time
//   show [path]            the active hierarchy with texts and sprite names
//   prefs [key]            PlayerPrefs values
//   quit                   ends the session; lines starting with # are comments
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Player
	{
		/// <summary>Runs commands until `quit` or the end of the input.</summary>
		public static void Run(TextReader input)
		{
			string line;
			while ((line = input.ReadLine()) != null)
				if (!Execute(line)) break;
		}

		/// <summary>Runs one command; false on `quit`.</summary>
		public static bool Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			Debug.Log("> " + line);
			var words = line.Split(new[] { ' ' }, 2);
			var arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "quit": return false;
				case "wait": Loop.Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); break;
				case "back": Input.Press(KeyCode.Escape); Loop.Step(); break;
				case "rotate": Screen.orientation = arg == "landscape" ? ScreenOrientation.LandscapeLeft : ScreenOrientation.Portrait; Loop.Step(); break;
				case "prefs":
					foreach (var kv in PlayerPrefs.All().Where(kv => arg == "" || kv.Key == arg)) Debug.Log(kv.Key + " = " + kv.Value);
					break;
				case "show":
					if (arg == "") foreach (var root in Loop.Roots().ToList()) Show(root.transform, 0);
					else if (Find(arg) is GameObject shown) Show(shown.transform, 0);
					break;
				case "tap":
					var go = Find(arg);
					if (go != null) Loop.Run(() => Tap(go));
					Loop.Step();
					break;
				case "type":
					var field = Find(arg.Split(' ')[0])?.GetComponent<InputField>();
					if (field != null) Loop.Run(() => field.Type(arg.Contains(' ') ? arg.Substring(arg.IndexOf(' ') + 1) : ""));
					Loop.Step();
					break;
				case "drag":
					var parts = arg.Split(' ');
					var target = Find(string.Join(" ", parts.Take(parts.Length - 2)));
					if (target != null) Drag(target, new Vector2(float.Parse(parts[parts.Length - 2]), float.Parse(parts[parts.Length - 1])));
					break;
				default: Debug.Log("unknown command: " + line); break;
			}
			return true;
		}

		static GameObject Find(string path)
		{
			var go = GameObject.Find(path);
			if (go == null) Debug.Log("no active object " + path);
			return go;
		}

		static void Tap(GameObject go)
		{
			var button = go.GetComponent<Button>();
			if (button != null) { button.Press(); return; }
			Vector2 p = go.transform.position;
			Gesture.Touch(p, true);
			Gesture.Touch(p, false);
		}

		static void Drag(GameObject go, Vector2 delta)
		{
			const int steps = 5;
			var data = new PointerEventData { position = go.transform.position };
			var scroll = go.GetComponentInParent<ScrollRect>();
			Loop.Run(() => { Gesture.Touch(data.position, true); if (go.GetComponentInParent<IBeginDragHandler>() is IBeginDragHandler h) h.OnBeginDrag(data); });
			for (int i = 1; i <= steps; i++)
			{
				data.delta = delta / steps;
				data.position += data.delta;
				Loop.Run(() =>
				{
					if (go.GetComponentInParent<IDragHandler>() is IDragHandler h) h.OnDrag(data);
					if (scroll != null && scroll.enabled) scroll.Drag(data.delta, i == steps);
				});
				Loop.Step();
			}
			Loop.Run(() => { if (go.GetComponentInParent<IEndDragHandler>() is IEndDragHandler h) h.OnEndDrag(data); Gesture.Touch(data.position, false); });
		}

		static void Show(Transform t, int depth)
		{
			if (!t.gameObject.activeInHierarchy) return;
			var sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
			foreach (var c in t.gameObject.components)
			{
				var text = c is Text x ? x.text : c is InputField f ? f.text : c is TextMesh m ? m.text : c is EasyFontTextMesh e ? e.text : null;
				var sprite = c is Image i ? i.sprite?.name : c is SpriteRenderer r ? r.sprite?.name : c is tk2dBaseSprite s ? s.spriteName : null;
				if (text != null) sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
				if (sprite != null) sb.Append(" [").Append(sprite).Append(']');
			}
			Debug.Log(sb.ToString());
			foreach (Transform child in t) Show(child, depth + 1);
		}
	}
}
