// Stand-in for Unity's engine (UnityEngine.GameObject): components, activation with the lifecycle
// messages down the tree, Find by name or path, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] types) : this(name, true)
		{
			foreach (var t in types) AddComponent(t);
		}

		internal GameObject(string name, bool register)
		{
			this.name = name;
			// Every object here starts with a RectTransform as its first component, which the
			// transform property casts to Transform. In Unity, a GameObject built by its
			// constructor gets a plain Transform.
			components.Add(new RectTransform { gameObject = this });
			if (register) Loop.AddRoot(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// This stub only compares strings, so a tag that was never defined just gives false. Unity
		/// reports an error for a tag that is not defined in its tag list.
		/// </summary>
		public bool CompareTag(string t) { return tag == t; }

		public void SetActive(bool value)
		{
			if (active == value || destroyed) return;
			bool before = activeInHierarchy;
			active = value;
			if (before != activeInHierarchy) Loop.HierarchyActivation(this, !before);
		}

		internal void CopyStateFrom(GameObject src)
		{
			active = src.active;
			layer = src.layer;
			tag = src.tag;
			transform.CopyFrom(src.transform);
		}

		/// <summary>Runs Awake/OnEnable for a freshly built hierarchy (Instantiate, view loading).</summary>
		internal void Activate() { if (activeInHierarchy) Loop.HierarchyActivation(this, true); }

		internal Component AttachUninitialized(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type t)
		{
			if (t == typeof(Transform) || t == typeof(RectTransform)) return transform;
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			var c = AttachUninitialized(t);
			if (activeInHierarchy) Loop.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }

		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type && !c.destroyed); }

		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }

		internal Component GetComponentInChildren(Type t) { return transform.Walk(false).Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null); }

		public T[] GetComponentsInChildren<T>() { return transform.Walk(false).SelectMany(g => g.GetComponents<T>()).ToArray(); }

		public T GetComponentInParent<T>()
		{
			for (var t = transform; t != null; t = t.parent)
			{
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default(T);
		}

		public static GameObject Find(string path)
		{
			var parts = path.TrimStart('/').Split('/');
			foreach (var root in Loop.Roots().ToList())
				foreach (var go in root.transform.Walk(false))
					if (go.name == parts[0])
					{
						var t = parts.Length == 1 ? go.transform : go.transform.Find(string.Join("/", parts.Skip(1)));
						if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					}
			return null;
		}

		public void SendMessage(string method) { SendMessage(method, null, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string method, object value) { SendMessage(method, value, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

		public void SendMessage(string method, object value, SendMessageOptions options)
		{
			bool found = false;
			foreach (var c in components.OfType<MonoBehaviour>().ToList())
				found |= c.CallMessage(method, value);
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver!");
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
