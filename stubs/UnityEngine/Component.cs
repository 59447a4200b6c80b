// Stand-in for Unity's engine (UnityEngine.Component, Behaviour, MonoBehaviour): lifecycle messages,
// coroutines, Invoke by name through reflection (private methods included).
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Component passes its name, tag, component lookups and messages on to the GameObject it
	/// belongs to. MonoBehaviour hands its coroutines and timed invokes to Loop, and uses
	/// reflection to find the methods named in StartCoroutine and in messages.
	/// </summary>
	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }

		public Transform transform { get { return go.transform; } }

		public override string name { get { return go.name; } set { go.name = value; } }

		public string tag { get { return go.tag; } set { go.tag = value; } }

		/// <summary>
		/// Any string is compared as it is, whereas Unity reports an error for a tag that the
		/// project does not define.
		/// </summary>
		public bool CompareTag(string t) { return go.tag == t; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public Component GetComponent(Type t) { return go.GetComponent(t); }

		public T[] GetComponents<T>() { return go.GetComponents<T>(); }

		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public void SendMessage(string method) { go.SendMessage(method); }

		public void SendMessage(string method, object value) { go.SendMessage(method, value); }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (go != null && go.activeInHierarchy && awoken) Loop.Message(this, value ? "OnEnable" : "OnDisable");
			}
		}

		internal bool awoken, started;

		public bool isActiveAndEnabled { get { return m_Enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Loop.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string method) { return StartCoroutine(method, null); }

		public Coroutine StartCoroutine(string method, object value)
		{
			var m = Loop.FindMethod(GetType(), method, value == null ? 0 : 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + method + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)m.Invoke(this, value == null ? null : new[] { value });
			var co = Loop.StartCoroutine(this, routine);
			if (co != null) co.methodName = method;
			return co;
		}

		public void StopCoroutine(string method) { Loop.StopCoroutines(this, c => c.methodName == method); }

		public void Invoke(string method, float time) { Loop.AddInvoke(this, method, time, -1f); }

		public void InvokeRepeating(string method, float time, float repeatRate) { Loop.AddInvoke(this, method, time, repeatRate); }

		public void CancelInvoke() { Loop.CancelInvoke(this, null); }

		public void CancelInvoke(string method) { Loop.CancelInvoke(this, method); }

		public bool IsInvoking(string method) { return Loop.IsInvoking(this, method); }

		public bool IsInvoking() { return Loop.IsInvoking(this, null); }

		public static void print(object message) { Debug.Log(message); }

		/// <summary>SendMessage target: runs the named method with or without its one argument.</summary>
		internal bool CallMessage(string method, object value)
		{
			var m = Loop.FindMethod(GetType(), method, 1) ?? Loop.FindMethod(GetType(), method, 0);
			if (m == null) return false;
			var result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
			if (result is IEnumerator e) StartCoroutine(e);
			return true;
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string methodName;
		internal object waitingOn;
		internal float resumeAt;
		internal bool done;
		internal Coroutine child;
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}
}
