// Stands in for iTween, the tween plug-in: ValueTo, MoveTo, MoveFrom and ScaleTo, stepped frame by
// frame by an iTween component on the tweened object, calling "onupdate" / "oncomplete" by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInQuint, easeOutQuad }

	enum Kind { Value, Move, Scale }

	Kind kind;
	Hashtable args;
	float time, delay, elapsed;
	bool ignoreTimeScale, isLocal, started, stopped;
	Func<float, float> ease;
	float fromValue, toValue;
	Vector3 from, to;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

	// Puts the object at the given values now and tweens it back to where it stood.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		iTween t = Launch(target, args, Kind.Move);
		if (t == null) return;
		t.to = t.Position;
		t.from = t.Target(t.to, "position");
		t.Position = t.from;
		t.started = true;
	}

	static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		if (target == null) return null;
		// A new move or scale replaces the one running on the object; value tweens run side by side.
		if (kind != Kind.Value)
			foreach (iTween other in target.GetComponents<iTween>())
				if (other.kind == kind) { other.stopped = true; Destroy(other); }
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable();
		foreach (DictionaryEntry e in args) t.args[e.Key.ToString().ToLowerInvariant()] = e.Value;
		t.time = t.args.ContainsKey("time") ? Convert.ToSingle(t.args["time"]) : 1f;
		t.delay = t.args.ContainsKey("delay") ? Convert.ToSingle(t.args["delay"]) : 0f;
		t.ignoreTimeScale = t.args["ignoretimescale"] is bool b && b;
		t.isLocal = t.args["islocal"] is bool l && l;
		t.ease = Ease(t.args["easetype"] is EaseType e2 ? e2 : (EaseType?)null);
		if (kind == Kind.Value)
		{
			t.fromValue = Convert.ToSingle(t.args["from"]);
			t.toValue = Convert.ToSingle(t.args["to"]);
		}
		return t;
	}

	static Func<float, float> Ease(EaseType? type)
	{
		switch (type)
		{
			case EaseType.linear: return p => p;
			case EaseType.easeInQuint: return p => p * p * p * p * p;
			case EaseType.easeOutQuad: return p => 1f - (1f - p) * (1f - p);
			default: return p => 1f - Mathf.Pow(2f, -10f * p); // no ease given: fast start, slow end
		}
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set { if (isLocal) transform.localPosition = value; else transform.position = value; }
	}

	// The start vector with "x"/"y"/"z" replaced, or the whole vector under vectorKey.
	Vector3 Target(Vector3 start, string vectorKey)
	{
		if (args[vectorKey] is Vector3 v) return v;
		if (args.ContainsKey("x")) start.x = Convert.ToSingle(args["x"]);
		if (args.ContainsKey("y")) start.y = Convert.ToSingle(args["y"]);
		if (args.ContainsKey("z")) start.z = Convert.ToSingle(args["z"]);
		return start;
	}

	void Update()
	{
		if (stopped) return;
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (dt <= 0f) return;
		elapsed += dt;
		if (elapsed < delay) return;
		if (!started)
		{
			started = true;
			if (kind == Kind.Move) { from = Position; to = Target(from, "position"); }
			if (kind == Kind.Scale) { from = transform.localScale; to = Target(from, "scale"); }
		}
		float p = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		float e = p >= 1f ? 1f : ease(p);
		if (kind == Kind.Value)
			Send("onupdate", fromValue + (toValue - fromValue) * e, true);
		else if (kind == Kind.Move)
			Position = Vector3.LerpUnclamped(from, to, e);
		else
			transform.localScale = Vector3.LerpUnclamped(from, to, e);
		if (p >= 1f)
		{
			stopped = true;
			Destroy(this);
			Send("oncomplete", null, false);
		}
	}

	void Send(string key, object value, bool withValue)
	{
		if (!(args[key] is string method)) return;
		GameObject receiver = args[key + "target"] as GameObject;
		if (args.ContainsKey(key + "target") && receiver == null) return; // the target object is gone
		if (receiver == null) receiver = gameObject;
		if (withValue) receiver.SendMessage(method, value);
		else receiver.SendMessage(method);
	}
}
