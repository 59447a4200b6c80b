// Stand-in for DOTween (DG.Tweening) and DOTween Pro's DOTweenAnimation: tweens run on the frame loop
// in scaled time over their duration, land exactly on the end value, then call OnComplete. A tween
// whose target was destroyed is dropped silently. The Tweener core also runs the iTween stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public enum Ease { Linear, OutSine, InOutSine, OutQuad }

	public class Tweener
	{
		internal readonly List<Tweener> list;
		internal readonly object target;
		internal readonly float duration;
		readonly Func<Action<float>> setup;
		Action<float> apply;
		TweenCallback onStart, onUpdate, onComplete;
		internal string id;
		internal float delay, elapsed;
		internal int loops = 1;
		internal bool yoyo, from, unscaled, begun, done, autoKill = true;
		internal Func<float, float> ease = x => Eval(Ease.OutQuad, x);

		/// <summary>setup runs when the tween starts: it reads the start value and gives the step that
		/// sets the value at an eased fraction (0 start, 1 end).</summary>
		internal Tweener(List<Tweener> list, object target, float duration, Func<Action<float>> setup)
		{
			this.list = list;
			this.target = target;
			this.duration = duration;
			this.setup = setup;
			list.Add(this);
		}

		public Tweener SetEase(Ease e) { ease = x => Eval(e, x); return this; }

		public Tweener SetDelay(float d) { delay = d; return this; }

		public Tweener OnStart(TweenCallback a) { onStart = a; return this; }

		public Tweener OnUpdate(TweenCallback a) { onUpdate = a; return this; }

		public Tweener OnComplete(TweenCallback a) { onComplete = a; return this; }

		internal static float Eval(Ease e, float x)
		{
			switch (e)
			{
				case Ease.Linear: return x;
				case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
				case Ease.InOutSine: return (float)(1 - Math.Cos(x * Math.PI)) / 2;
				default: return x * (2 - x);
			}
		}

		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return t == 1 ? b : a + (b - a) * t; }

		/// <summary>A punch's offset: n half swings shrinking to 0 at the end; backward ones times elasticity.</summary>
		internal static float Punch(float t, int n, float elasticity)
		{
			float s = (float)Math.Sin(Math.PI * n * t) * (1 - t);
			return s < 0 ? s * elasticity : s;
		}

		internal void Startup() { if (apply == null) apply = setup(); }

		internal void Set(float x)
		{
			float e = x >= 1 ? 1 : x <= 0 ? 0 : ease(x);
			apply(from ? 1 - e : e);
		}

		internal void Restart()
		{
			elapsed = 0;
			done = false;
			if (apply != null) Set(0);
		}

		/// <summary>One frame of every live tween of a library (DOTween's or iTween's list).</summary>
		internal static void Step(List<Tweener> list)
		{
			foreach (var t in list.ToList())
			{
				if (!list.Contains(t) || t.done) continue;
				if (t.target is UnityEngine.Object o && o == null) { list.Remove(t); continue; }
				// iTween runs as a component of the object: it waits while the object is inactive.
				if (t.target is GameObject g && !g.activeInHierarchy) continue;
				try { t.Update(); }
				catch (Exception e) { list.Remove(t); Debug.LogException(e); }
			}
		}

		void Update()
		{
			elapsed += unscaled ? Loop.FrameTime : Time.deltaTime;
			if (elapsed < delay) return;
			Startup();
			if (!begun) { begun = true; onStart?.Invoke(); }
			float p = elapsed - delay;
			bool end = loops > 0 && p >= duration * loops;
			int n = end ? loops - 1 : duration > 0 ? (int)(p / duration) : 0;
			float x = end || duration <= 0 ? 1 : p / duration - n;
			Set(yoyo && n % 2 == 1 ? 1 - x : x);
			onUpdate?.Invoke();
			if (!end || !list.Contains(this)) return;
			done = true;
			if (autoKill) list.Remove(this);
			onComplete?.Invoke();
		}
	}

	public static class TweenSettingsExtensions
	{
		/// <summary>Goes from the given end value back to the current one: the target jumps there now.</summary>
		public static T From<T>(this T t) where T : Tweener
		{
			t.from = true;
			t.Startup();
			t.Set(0);
			return t;
		}
	}

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();

		static DOTween() { Loop.Ticked += () => Tweener.Step(tweens); }

		internal static Tweener New(object target, float duration, Func<Action<float>> setup) { return new Tweener(tweens, target, duration, setup); }

		internal static Tweener Float(object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
		{
			return New(target, duration, () => { float a = get(); return t => set(t == 1 ? end : a + (end - a) * t); });
		}

		internal static Tweener Vector(object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
		{
			return New(target, duration, () => { var a = get(); return t => set(Tweener.Lerp(a, end, t)); });
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) { return Float(null, getter, setter, endValue, duration); }

		public static bool IsTweening(object target) { return tweens.Any(t => ReferenceEquals(t.target, target)); }

		/// <summary>Stops the target's tweens where they are, without OnComplete.</summary>
		public static int Kill(object target) { return tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform t, Vector3 end, float duration) { return DOTween.Vector(t, () => t.position, v => t.position = v, end, duration); }

		public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
		{
			return DOTween.Float(t, () => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), end, duration);
		}

		public static Tweener DOScale(this Transform t, Vector3 end, float duration) { return DOTween.Vector(t, () => t.localScale, v => t.localScale = v, end, duration); }

		/// <summary>The scale swings around its start (vibrato swings a second) and comes back to it.</summary>
		public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
		{
			int n = Math.Max(2, (int)(vibrato * duration));
			return DOTween.New(t, duration, () => { var a = t.localScale; return x => t.localScale = a + punch * Tweener.Punch(x, n, elasticity); });
		}

		/// <summary>Adds the rotation step by step, so it adds up with other rotations running.</summary>
		public static Tweener DOBlendableLocalRotateBy(this Transform t, Vector3 by, float duration)
		{
			return DOTween.New(t, duration, () =>
			{
				float done = 0;
				return x => { t.localRotation = t.localRotation * Quaternion.Euler(by * (x - done)); done = x; };
			});
		}
	}

	public static class ShortcutExtensions46
	{
		public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) { return DOTween.Vector(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration); }

		public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration)
		{
			return DOTween.Float(t, () => t.anchoredPosition.y, y => t.anchoredPosition = new Vector2(t.anchoredPosition.x, y), end, duration);
		}

		public static Tweener DOFade(this Image i, float end, float duration)
		{
			return DOTween.Float(i, () => i.color.a, a => i.color = new Color(i.color.r, i.color.g, i.color.b, a), end, duration);
		}

		public static Tweener DOFillAmount(this Image i, float end, float duration) { return DOTween.Float(i, () => i.fillAmount, f => i.fillAmount = f, end, duration); }
	}

	/// <summary>Move: the anchored (local) position; Fade: the CanvasGroup's alpha, else the Image's.</summary>
	public enum DOTweenAnimationType { Move, Scale, Fade }

	/// <summary>DOTween Pro's component: one tween described by its fields, made at Awake and played at
	/// once; it is kept after it completes so DORestartById can replay it from the start.</summary>
	public class DOTweenAnimation : MonoBehaviour
	{
		public string id = "";
		public DOTweenAnimationType animationType;
		public float duration = 1, delay;
		public Ease easeType = Ease.OutQuad;
		public Vector3 endValueV3;
		public float endValueFloat;
		public bool isFrom;

		void Awake()
		{
			var t = transform;
			var g = GetComponent<CanvasGroup>();
			var tween = animationType == DOTweenAnimationType.Scale ? t.DOScale(endValueV3, duration)
				: animationType == DOTweenAnimationType.Move ? DOTween.Vector(t, () => t.localPosition, v => t.localPosition = v, endValueV3, duration)
				: g != null ? DOTween.Float(g, () => g.alpha, a => g.alpha = a, endValueFloat, duration)
				: GetComponent<Image>().DOFade(endValueFloat, duration);
			tween.SetEase(easeType).SetDelay(delay);
			tween.id = id;
			tween.autoKill = false;
			if (isFrom) tween.From();
		}

		/// <summary>Replays every tween with that id from its start.</summary>
		public void DORestartById(string id)
		{
			foreach (var t in DOTween.tweens.Where(t => t.id == id).ToList()) t.Restart();
		}
	}
}
