// Stand-in for Unity's engine (UnityEngine.Object): names, destroy at the end of the frame,
// Instantiate that clones a hierarchy with its serialized fields, and Unity's "fake null".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// The ID is the runtime's object hash code, which two live objects can share. Unity gives
		/// each object its own instance ID.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return o is Object u ? this == u : o == null && IsNull(this); }

		public override int GetHashCode() { return GetInstanceID(); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object o) { Destroy(o, 0f); }

		public static void Destroy(Object o, float delay)
		{
			if (IsNull(o)) return;
			if (delay > 0f) Loop.After(delay, () => Destroy(o));
			else Loop.QueueDestroy(o);
		}

		/// <summary>
		/// This does nothing in this stub. In Unity the object then survives a scene load instead
		/// of being destroyed with the scene.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (var go in Loop.Roots().ToList())
				if (go.activeInHierarchy)
				{
					var c = go.GetComponentInChildren(type);
					if (c != null) return c;
				}
			return null;
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null); }

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }
	}

	/// <summary>Instantiate: copies a hierarchy, its components and their serialized fields.</summary>
	static class Cloner
	{
		internal static Transform TransformOf(Object o) { return o is GameObject g ? g.transform : ((Component)o).transform; }

		internal static Object Clone(Object original, Transform parent)
		{
			if (original is GameObject || original is Component)
			{
				var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
				var srcRoot = TransformOf(original).gameObject;
				var copy = CloneObject(srcRoot, map);
				copy.name = srcRoot.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component from) CopyFields(from, pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false); else Loop.AddRoot(copy);
				copy.Activate();
				return original is GameObject ? copy : (Object)map[original];
			}
			var clone = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, clone, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			clone.name = original.name + "(Clone)";
			return clone;
		}

		static GameObject CloneObject(GameObject src, Dictionary<object, object> map)
		{
			var go = new GameObject(src.name, false);
			go.CopyStateFrom(src);
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (var c in src.components)
				if (!(c is Transform))
					map[c] = go.AttachUninitialized(c.GetType());
			foreach (Transform child in src.transform)
			{
				var cc = CloneObject(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType);
		}

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
			return t.IsValueType || t.IsSerializable;
		}

		internal static IEnumerable<FieldInfo> Fields(Type t)
		{
			for (; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (var f in Fields(from.GetType()))
				f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			if (v is Array a)
			{
				var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map), i);
				return arr;
			}
			if (v is IList list)
			{
				var l = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) l.Add(CopyValue(e, map));
				return l;
			}
			var copy = v.GetType().IsValueType ? v : Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map);
			return copy;
		}
	}
}
