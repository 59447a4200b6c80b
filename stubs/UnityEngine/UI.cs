// Stand-in for Unity's UI (UnityEngine.UI), UnityEngine.Events and UnityEngine.EventSystems: the state
// the game sets on texts, images and buttons, Button.onClick with its view-bound calls (and the
// listeners code adds), ScrollRect scrolling with inertia, and the drag handler interfaces the player
// drives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>A call bound in a view: target component (or object), method, optional fixed argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		public Object objectArgument;
		public string stringArgument;

		internal void Invoke(object dynamicArg)
		{
			var m = target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic)
				.Where(x => x.Name == method).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault(x => x.GetParameters().Length <= 1);
			if (m == null) { Debug.LogError("Missing method " + method + " on " + target); return; }
			var ps = m.GetParameters();
			object arg = null;
			if (ps.Length == 1)
			{
				var t = ps[0].ParameterType;
				if (objectArgument != null) arg = objectArgument is GameObject g && typeof(Component).IsAssignableFrom(t) ? g.GetComponent(t) : objectArgument;
				else if (stringArgument != null) arg = t.IsEnum ? Enum.Parse(t, stringArgument) : Convert.ChangeType(stringArgument, t, System.Globalization.CultureInfo.InvariantCulture);
				else arg = dynamicArg;
			}
			Loop.Guard(() =>
			{
				if (m.Invoke(target, ps.Length == 1 ? new[] { arg } : null) is System.Collections.IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			});
		}
	}

	[Serializable]
	public class UnityEventBase
	{
		public List<PersistentCall> calls = new List<PersistentCall>();

		internal void InvokeCalls(object arg) { foreach (var c in calls.ToList()) c.Invoke(arg); }
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void Invoke() { InvokeCalls(null); foreach (var l in listeners.ToList()) Loop.Guard(() => l()); }
		/// <summary>A call added by code (the view's calls stay).</summary>
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveAllListeners() { listeners.Clear(); }
	}

	[Serializable]
	public class UnityEvent<T> : UnityEventBase
	{
		public void Invoke(T value) { InvokeCalls(value); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position, delta;
	}

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }

	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
		public Font font;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1;

		public void SetNativeSize() { }
	}

	public class RawImage : Graphic
	{
		public Rect uvRect = new Rect(0, 0, 1, 1);
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>The player's tap on a button.</summary>
		internal void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}

	public class InputField : Selectable
	{
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		public string text = "";
		public OnChangeEvent onValueChanged = new OnChangeEvent();

		/// <summary>The player's typing: the field takes the text and reports the change.</summary>
		internal void Type(string value) { if (interactable && isActiveAndEnabled) { text = value; onValueChanged.Invoke(value); } }
	}

	public class Shadow : MonoBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, .5f);
	}

	public class Outline : Shadow { }

	public class CanvasScaler : MonoBehaviour
	{
		public float matchWidthOrHeight;
	}

	/// <summary>Scrolls its content by drags; a fling slows down as Unity's inertia does.</summary>
	public class ScrollRect : MonoBehaviour
	{
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content;
		public bool horizontal = true, vertical = true;
		public float decelerationRate = .135f;
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
		public Vector2 velocity;
		bool dragging;

		RectTransform View { get { return (RectTransform)transform; } }

		/// <summary>0..1 over the room the content has to move in its view, from the content's pivot and anchor.</summary>
		public Vector2 normalizedPosition
		{
			get
			{
				var room = content.sizeDelta - View.sizeDelta;
				var y = content.pivot.y * content.sizeDelta.y - content.anchorMin.y * View.sizeDelta.y - content.anchoredPosition.y;
				return new Vector2(room.x > 0 ? -content.anchoredPosition.x / room.x : 0, room.y > 0 ? y / room.y : 0);
			}
			set
			{
				var room = content.sizeDelta - View.sizeDelta;
				content.anchoredPosition = new Vector2(room.x > 0 ? -value.x * room.x : 0, room.y > 0 ? content.pivot.y * content.sizeDelta.y - content.anchorMin.y * View.sizeDelta.y - value.y * room.y : 0);
				onValueChanged.Invoke(normalizedPosition);
			}
		}

		public void StopMovement() { velocity = Vector2.zero; }

		/// <summary>The player's drag: moves the content by one step of it.</summary>
		internal void Drag(Vector2 delta, bool last)
		{
			dragging = !last;
			if (!horizontal) delta.x = 0;
			if (!vertical) delta.y = 0;
			content.anchoredPosition += delta;
			velocity = delta / Loop.FrameTime;
			KeepInside();
		}

		/// <summary>The content stops at its edges (Unity's clamped and elastic movement end there).</summary>
		void KeepInside()
		{
			var n = normalizedPosition;
			if (n.x >= 0 && n.x <= 1 && n.y >= 0 && n.y <= 1) { onValueChanged.Invoke(n); return; }
			velocity = Vector2.zero;
			normalizedPosition = new Vector2(Mathf.Clamp01(n.x), Mathf.Clamp01(n.y));
		}

		void LateUpdate()
		{
			if (dragging || velocity == Vector2.zero || content == null) return;
			velocity *= (float)Math.Pow(decelerationRate, Loop.FrameTime);
			if (Mathf.Abs(velocity.x) < 1 && Mathf.Abs(velocity.y) < 1) velocity = Vector2.zero;
			content.anchoredPosition += velocity * Loop.FrameTime;
			KeepInside();
		}
	}
}
