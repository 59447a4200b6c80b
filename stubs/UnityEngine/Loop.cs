// Stand-in for Unity's engine: the frame loop. Each frame is 1/30 s of simulated time (scaled by
// Time.timeScale): tasks queued for the main thread, Start, Update, coroutines, Invoke timers, tweens,
// LateUpdate, end-of-frame coroutines, then destroys. Game code runs on one thread: continuations of
// tasks it starts come back to this loop, as Unity's main thread would take them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Loop
	{
		/// <summary>
		/// Every frame advances by this fixed step of simulated time. So Wait(0.05f) works out to
		/// about 1.5 frames, which rounds to 2. In Unity the step follows the real time that has
		/// passed.
		/// </summary>
		public const float FrameTime = 1f / 30f;
		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly List<Object> toDestroy = new List<Object>();
		static readonly List<Task> tracked = new List<Task>();
		static readonly MainScheduler scheduler = new MainScheduler();
		static bool inFrame;

		/// <summary>Runs each frame after Invoke timers: tweens.</summary>
		internal static event Action Ticked;

		class Timer
		{
			public MonoBehaviour owner;
			public string method;
			public Action action;
			public float due, repeat;
		}

		/// <summary>Runs an action as game code, on the main thread's scheduler.</summary>
		public static void Run(Action action)
		{
			if (TaskScheduler.Current == scheduler) { action(); return; }
			new Task(() => Guard(action)).Start(scheduler);
			scheduler.Drain();
		}

		/// <summary>Runs frames until that much simulated time has passed.</summary>
		public static void Wait(float seconds)
		{
			int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
			for (int i = 0; i < frames; i++) Step();
		}

		/// <summary>Runs one frame.</summary>
		public static void Step()
		{
			Task[] waits;
			lock (tracked) { waits = tracked.ToArray(); tracked.Clear(); }
			// Each frame first blocks for up to 15 seconds until the tracked outside tasks finish,
			// and it drops their failures. Unity's frame loop never waits for a pending web
			// request.
			try { Task.WaitAll(waits, 15000); } catch (AggregateException) { }
			Run(Frame);
		}

		/// <summary>A new device session in this process (tests): every object goes, time starts again.</summary>
		internal static void Reset()
		{
			Run(() => { foreach (var go in roots.ToList()) DestroyNow(go); });
			coroutines.Clear();
			timers.Clear();
			Time.time = Time.realtimeSinceStartup = 0;
			Time.timeScale = 1;
		}

		/// <summary>An outside operation (HTTP) whose result the next frame waits for.</summary>
		internal static void Track(Task t) { lock (tracked) tracked.Add(t); }

		/// <summary>The main thread's scheduler: a task queued on it runs in the frame loop.</summary>
		internal static TaskScheduler MainThread { get { return scheduler; } }

		/// <summary>Runs an action on the main thread at the next frame.</summary>
		internal static void Post(Action a) { Task.Factory.StartNew(() => Guard(a), default, TaskCreationOptions.None, scheduler); }

		internal static void After(float seconds, Action a) { timers.Add(new Timer { action = a, due = Time.time + seconds, repeat = -1 }); }

		static void Frame()
		{
			Time.Advance();
			inFrame = true;
			var behaviours = Behaviours();
			foreach (var b in behaviours)
				if (!b.started && b.isActiveAndEnabled) { b.started = true; Message(b, "Start"); }
			foreach (var b in behaviours) if (b.started && b.isActiveAndEnabled) Message(b, "Update");
			Input.EndUpdate();
			foreach (var c in coroutines.ToList()) if (Ready(c)) StepCoroutine(c);
			RunTimers();
			Guard(() => Ticked?.Invoke());
			foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Message(b, "LateUpdate");
			foreach (var c in coroutines.ToList()) if (!c.done && c.waitingOn is WaitForEndOfFrame) StepCoroutine(c);
			inFrame = false;
			FlushDestroys();
			coroutines.RemoveAll(c => c.done);
		}

		static List<MonoBehaviour> Behaviours()
		{
			return roots.ToList().SelectMany(r => r.transform.Walk(false)).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.awoken).ToList();
		}

		static void RunTimers()
		{
			foreach (var t in timers.OrderBy(t => t.due).ToList())
			{
				if (!timers.Contains(t)) continue;
				if (Time.time < t.due) continue;
				if (t.owner != null && t.owner.destroyed) { timers.Remove(t); continue; }
				if (t.repeat > 0) t.due += t.repeat; else timers.Remove(t);
				if (t.action != null) Guard(t.action);
				else
				{
					var m = FindMethod(t.owner.GetType(), t.method, 0);
					if (m == null) Debug.LogError("Trying to Invoke method: " + t.owner.GetType().Name + "." + t.method + " couldn't be called.");
					else Guard(() => { if (m.Invoke(t.owner, null) is IEnumerator e) t.owner.StartCoroutine(e); });
				}
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method) { timers.RemoveAll(t => t.owner == owner && (method == null || t.method == method)); }

		internal static bool IsInvoking(MonoBehaviour owner, string method) { return timers.Any(t => t.owner == owner && (method == null || t.method == method)); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			StepCoroutine(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(c => c.owner == owner && which(c)).ToList()) c.done = true;
		}

		static bool Ready(Coroutine c)
		{
			if (c.done || c.child != null && !c.child.done) return false;
			switch (c.waitingOn)
			{
				case WaitForEndOfFrame _: return false;
				case WaitForSeconds w: return Time.time >= c.resumeAt;
				case WaitForSecondsRealtime w: return Time.realtimeSinceStartup >= c.resumeAt;
				case CustomYieldInstruction y: return !y.keepWaiting;
				case Coroutine other: return other.done;
				default: return Time.frameCount >= c.resumeAt;
			}
		}

		static void StepCoroutine(Coroutine c)
		{
			if (c.done) return;
			if (c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(Unwrap(e)); more = false; }
			if (!more) { c.done = true; return; }
			var y = c.routine.Current;
			c.waitingOn = y;
			c.child = null;
			switch (y)
			{
				case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
				case WaitForSecondsRealtime w: c.resumeAt = Time.realtimeSinceStartup + w.seconds; break;
				case CustomYieldInstruction _: break;
				case Coroutine other: break;
				case IEnumerator nested: c.child = StartCoroutine(c.owner, nested); break;
				default: c.resumeAt = Time.frameCount + 1; break;
			}
		}

		// ---- activation and messages ----

		internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static IEnumerable<GameObject> Roots() { return roots; }

		internal static void Awaken(Component c)
		{
			if (!(c is Behaviour b) || b.awoken) return;
			b.awoken = true;
			Message(b, "Awake");
			if (b.enabled && b.gameObject.activeInHierarchy && !b.destroyed) Message(b, "OnEnable");
		}

		internal static void HierarchyActivation(GameObject go, bool activated)
		{
			foreach (var g in go.transform.Walk(!activated).Where(g => activated || g == go || g.activeSelf).ToList())
				foreach (var c in g.components.ToList())
				{
					if (activated) { if (!(c is Behaviour b) || !b.awoken) Awaken(c); else if (b.enabled) Message(b, "OnEnable"); }
					else if (c is Behaviour b && b.awoken && b.enabled)
					{
						Message(b, "OnDisable");
						if (b is MonoBehaviour m) StopCoroutines(m, x => true);
					}
				}
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>The method of that name with that many parameters, private ones and base classes included.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			if (methods.TryGetValue((type, name, args), out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
			return methods[(type, name, args)] = m;
		}

		/// <summary>Sends a lifecycle message; an IEnumerator result runs as a coroutine.</summary>
		internal static void Message(Behaviour b, string name)
		{
			var m = FindMethod(b.GetType(), name, 0);
			if (m == null) return;
			Guard(() =>
			{
				// Here any lifecycle method that returns an IEnumerator is run as a coroutine.
				// Unity allows that for Start, but not for Awake, OnEnable, OnDisable, Update or
				// LateUpdate.
				if (m.Invoke(b, null) is IEnumerator e && b is MonoBehaviour mb) mb.StartCoroutine(e);
			});
		}

		internal static void Guard(Action a)
		{
			try { a(); }
			catch (Exception e) { Debug.LogException(Unwrap(e)); }
		}

		static Exception Unwrap(Exception e) { return e is TargetInvocationException t && t.InnerException != null ? Unwrap(t.InnerException) : e; }

		// ---- destroy ----

		internal static void QueueDestroy(Object o) { if (!toDestroy.Contains(o)) toDestroy.Add(o); if (!inFrame && TaskScheduler.Current != scheduler) FlushDestroys(); }

		static void FlushDestroys()
		{
			var list = toDestroy.ToList();
			toDestroy.Clear();
			foreach (var o in list) DestroyNow(o);
		}

		/// <summary>OnDisable to the whole intact hierarchy first, then OnDestroy, then the objects go.</summary>
		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var go = o as GameObject;
			var comps = go != null ? go.transform.Walk(true).SelectMany(g => g.components).ToList() : o is Component c ? new List<Component> { c } : new List<Component>();
			foreach (var b in comps.OfType<Behaviour>().Where(b => b.awoken && b.enabled && b.gameObject.activeInHierarchy).ToList()) Message(b, "OnDisable");
			foreach (var b in comps.OfType<Behaviour>().Where(b => b.awoken).ToList()) Message(b, "OnDestroy");
			foreach (var m in comps.OfType<MonoBehaviour>())
			{
				StopCoroutines(m, x => true);
				timers.RemoveAll(t => t.owner == m);
			}
			foreach (var x in comps) x.destroyed = true;
			o.destroyed = true;
			if (!ReferenceEquals(go, null))
			{
				foreach (var g in go.transform.Walk(true).ToList()) g.destroyed = true;
				var p = go.transform.parent;
				if (p != null) p.children.Remove(go.transform); else roots.Remove(go);
			}
			else if (o is Component comp) comp.gameObject.components.Remove(comp);
		}

		/// <summary>Tasks continued from game code come back here and run at the next frame.</summary>
		sealed class MainScheduler : TaskScheduler
		{
			readonly ConcurrentQueue<Task> queue = new ConcurrentQueue<Task>();

			protected override void QueueTask(Task task) { queue.Enqueue(task); }

			protected override bool TryExecuteTaskInline(Task task, bool previouslyQueued) { return false; }

			protected override IEnumerable<Task> GetScheduledTasks() { return queue.ToArray(); }

			public void Drain()
			{
				for (int i = 0; i < 10000 && queue.TryDequeue(out var t); i++) TryExecuteTask(t);
			}
		}
	}
}
