// Stand-in for Unity's engine: art assets (blank placeholders named after their path), renderers,
// audio, animators, particles, canvases, the camera and 2D physics. Nothing is drawn or heard: these
// keep the state the game sets, for the player's `show` and for hit tests.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>Blank placeholder art: only its name.</summary>
	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Font : Object { }

	public class TextAsset : Object
	{
		public string text;

		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Font font;
		public float characterSize = 1;
		public Color color = Color.white;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;

		public void Play() { }

		public void Stop() { }

		public void PlayOneShot(AudioClip clip) { }
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

		/// <summary>The state last played (no clips run here).</summary>
		public string state = "";

		public void Play(string stateName) { state = stateName; }

		public void SetBool(string name, bool value) { bools[name] = value; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public int sortingOrder;
		public bool overrideSorting;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1;
		public bool interactable = true;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5, nearClipPlane = .3f;

		/// <summary>The enabled camera tagged MainCamera.</summary>
		public static Camera main
		{
			get
			{
				foreach (var go in Loop.Roots().ToList())
					foreach (var g in go.transform.Walk(false))
						if (g.CompareTag("MainCamera") && g.GetComponent<Camera>() is Camera c && c.enabled) return c;
				return null;
			}
		}

		/// <summary>A screen point maps to the same world x,y.</summary>
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(new Vector3(p.x, p.y, -10), new Vector3(0, 0, 1)); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset;

		/// <summary>Half extents in local units.</summary>
		internal virtual Vector2 Extents { get { return Vector2.zero; } }

		internal bool Contains(Vector2 p)
		{
			var s = transform.lossyScale;
			var c = (Vector2)transform.position + Vector2.Scale(offset, s);
			var e = Extents;
			return Mathf.Abs(p.x - c.x) <= Mathf.Abs(e.x * s.x) && Mathf.Abs(p.y - c.y) <= Mathf.Abs(e.y * s.y);
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		internal override Vector2 Extents { get { return size / 2; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = .5f;

		internal override Vector2 Extents { get { return new Vector2(radius, radius); } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;

		public Transform transform { get { return collider == null ? null : collider.transform; } }

		public static implicit operator bool(RaycastHit2D h) { return h.collider != null; }
	}

	/// <summary>Layer names, as the project's tag manager set them (the built-in ones, 9 UILayer, 13 BackgroundLayer).</summary>
	public static class LayerMask
	{
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "", "UILayer", "", "", "", "BackgroundLayer" };

		public static int NameToLayer(string name) { return System.Array.IndexOf(names, name); }
	}

	public static class Physics2D
	{
		/// <summary>The enabled collider on an active object, in the layer mask, whose bounds hold the point
		/// (the ray is along z); the nearest to the camera wins.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			return new RaycastHit2D { collider = Hits(origin, layerMask).FirstOrDefault() };
		}

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, float.PositiveInfinity, ~0); }

		internal static IEnumerable<Collider2D> Hits(Vector2 p, int layerMask)
		{
			return Loop.Roots().ToList().SelectMany(r => r.transform.Walk(false))
				.Where(g => (layerMask & 1 << g.layer) != 0)
				.SelectMany(g => g.GetComponents<Collider2D>())
				.Where(c => c.enabled && c.Contains(p))
				.OrderBy(c => c.transform.position.z);
		}
	}
}

namespace UnityEngine
{
	/// <summary>Unity's immediate-mode GUI: nothing is drawn and nobody clicks it, so controls keep their values.</summary>
	public static class GUI
	{
		public delegate void WindowFunction(int id);

		public static Matrix4x4 matrix;

		public static Rect Window(int id, Rect rect, WindowFunction func, string title) { return rect; }

		public static bool Button(Rect rect, string text) { return false; }

		public static string TextField(Rect rect, string text, int maxLength) { return text; }

		public static void Label(Rect rect, string text) { }

		public static bool Toggle(Rect rect, bool value, string text) { return value; }
	}
}
