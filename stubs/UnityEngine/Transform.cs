// Stand-in for Unity's engine (UnityEngine.Transform, RectTransform): the hierarchy, Find by name or
// "a/b/c" path, positions (world = parent's world position + local position times the parents'
// scale). Every object carries a RectTransform; anchoredPosition is the local x,y.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }

		public int childCount { get { return children.Count; } }

		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(localPosition, parentT.lossyScale); }
			set { localPosition = parentT == null ? value : Inverse(value - parentT.position, parentT.lossyScale); }
		}

		static Vector3 Inverse(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public void SetParent(Transform p) { SetParent(p, true); }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentT) return;
			var world = position;
			var scale = lossyScale;
			bool wasActive = go.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this); else Loop.RemoveRoot(go);
			parentT = p;
			if (p != null) p.children.Add(this); else Loop.AddRoot(go);
			if (worldPositionStays)
			{
				position = world;
				localScale = p == null ? scale : Inverse(scale, p.lossyScale);
			}
			if (wasActive != go.activeInHierarchy) Loop.HierarchyActivation(go, !wasActive);
		}

		internal void CopyFrom(Transform t)
		{
			localPosition = t.localPosition;
			localScale = t.localScale;
			localRotation = t.localRotation;
			if (this is RectTransform r && t is RectTransform s) r.CopyRect(s);
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.go.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }

		public Transform GetChild(int i) { return children[i]; }

		public void SetSiblingIndex(int i)
		{
			if (parentT == null) return;
			parentT.children.Remove(this);
			parentT.children.Insert(Mathf.Clamp(i, 0, parentT.children.Count), this);
		}

		public void SetAsFirstSibling() { SetSiblingIndex(0); }

		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		/// <summary>This object and its descendants, depth first.</summary>
		internal IEnumerable<GameObject> Walk(bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (var c in children.ToList())
				foreach (var g in c.Walk(includeInactive)) yield return g;
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 anchorMin = new Vector2(.5f, .5f);
		public Vector2 anchorMax = new Vector2(.5f, .5f);
		public Vector2 pivot = new Vector2(.5f, .5f);

		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = new Vector3(value.x, value.y, localPosition.z); } }

		public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }

		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { var d = value - offsetMin; sizeDelta -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivot); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { var d = value - offsetMax; sizeDelta += d; anchoredPosition += Vector2.Scale(d, pivot); }
		}

		internal void CopyRect(RectTransform s)
		{
			sizeDelta = s.sizeDelta;
			anchorMin = s.anchorMin;
			anchorMax = s.anchorMax;
			pivot = s.pivot;
		}
	}
}
