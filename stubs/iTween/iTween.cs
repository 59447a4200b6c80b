// Stand-in for iTween (the tween library driven by hashtables): MoveTo, MoveFrom, ScaleTo, RotateTo and
// PunchScale read their keys in any case, run on the frame loop (on the DOTween stand-in's Tweener
// core), land exactly on the end value and then send "oncomplete" to the oncompletetarget object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public static class iTween
{
	public enum EaseType { linear, easeOutSine }

	static readonly List<Tweener> tweens = new List<Tweener>();

	static iTween() { Loop.Ticked += () => Tweener.Step(tweens); }

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Goes to "position" or to the x/y/z given (world, or local with islocal), or along "path"
	/// (a curve through the current position and the path's points).</summary>
	public static void MoveTo(GameObject target, Hashtable args) { Move(target, args, false); }

	/// <summary>Jumps to the x/y/z given and moves back to where the object is.</summary>
	public static void MoveFrom(GameObject target, Hashtable args) { Move(target, args, true); }

	static void Move(GameObject go, Hashtable h, bool from)
	{
		var tr = go.transform;
		bool local = h["islocal"] is true;
		Launch(go, h, from ? "movefrom" : "moveto", from, () =>
		{
			var a = local ? tr.localPosition : tr.position;
			var pts = h["path"] is Vector3[] path ? path.Prepend(a).ToArray() : new[] { a, h["position"] is Vector3 p ? p : Axes(h, a) };
			return x => { var v = Along(pts, x); if (local) tr.localPosition = v; else tr.position = v; };
		});
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		var tr = target.transform;
		Launch(target, args, "scaleto", false, () => { var a = tr.localScale; var b = Axes(args, a); return x => tr.localScale = Tweener.Lerp(a, b, x); });
	}

	/// <summary>World euler angles to the x/y/z given, each the short way round.</summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		var tr = target.transform;
		Launch(target, args, "rotateto", false, () =>
		{
			var a = tr.eulerAngles;
			var d = Axes(args, a) - a;
			var b = a + new Vector3(Turn(d.x), Turn(d.y), Turn(d.z));
			return x => tr.eulerAngles = Tweener.Lerp(a, b, x);
		});
	}

	/// <summary>The scale swings by the x/y/z amounts around its start and comes back to it.</summary>
	public static void PunchScale(GameObject target, Hashtable args)
	{
		var tr = target.transform;
		Launch(target, args, "punchscale", false, () => { var a = tr.localScale; var by = Axes(args, Vector3.zero); return x => tr.localScale = a + by * Tweener.Punch(x, 6, 1); })
			.ease = x => x;
	}

	/// <summary>Stops the object's tweens where they are, without oncomplete.</summary>
	public static void Stop(GameObject target) { tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }

	/// <summary>Readies iTween on the object ahead of use; nothing moves.</summary>
	public static void Init(GameObject target) { }

	static Tweener Launch(GameObject go, Hashtable h, string kind, bool from, Func<Action<float>> setup)
	{
		var t = new Tweener(tweens, go, Num(h, "time", 1), setup) { id = kind, delay = Num(h, "delay", 0), unscaled = h["ignoretimescale"] is true };
		var e = h["easetype"];
		t.ease = e is EaseType.linear ? x => x : e is EaseType.easeOutSine ? x => (float)Math.Sin(x * Math.PI / 2) : x => 1 - (float)Math.Pow(2, -10 * x);
		var loop = ("" + h["looptype"]).ToLowerInvariant();
		if (loop == "loop" || loop == "pingpong") { t.loops = -1; t.yoyo = loop == "pingpong"; }
		// A tween that starts stops the running one of the same kind on the object.
		t.OnStart(() => tweens.RemoveAll(o => o != t && o.begun && ReferenceEquals(o.target, go) && o.id == kind));
		if (h["oncomplete"] is string m)
		{
			var to = h["oncompletetarget"] as GameObject ?? go;
			t.OnComplete(() => { if (to != null) to.SendMessage(m, h["oncompleteparams"], SendMessageOptions.DontRequireReceiver); });
		}
		if (from) t.From();
		return t;
	}

	static float Num(Hashtable h, string key, float def) { return h[key] == null ? def : Convert.ToSingle(h[key]); }

	static Vector3 Axes(Hashtable h, Vector3 v) { return new Vector3(Num(h, "x", v.x), Num(h, "y", v.y), Num(h, "z", v.z)); }

	static float Turn(float d) { d %= 360; return d > 180 ? d - 360 : d < -180 ? d + 360 : d; }

	/// <summary>A straight line for two points; a Catmull-Rom curve through more.</summary>
	static Vector3 Along(Vector3[] p, float x)
	{
		int n = p.Length - 1;
		if (x >= 1) return p[n];
		if (n == 1) return p[0] + (p[1] - p[0]) * x;
		int i = Math.Min((int)(x * n), n - 1);
		float u = x * n - i;
		Vector3 a = p[Math.Max(i - 1, 0)], b = p[i], c = p[i + 1], d = p[Math.Min(i + 2, n)];
		return .5f * ((3 * b - a - 3 * c + d) * (u * u * u) + (2 * a - 5 * b + 4 * c - d) * (u * u) + (c - a) * u + 2 * b);
	}
}
