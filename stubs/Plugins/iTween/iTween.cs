// Stand-in for the iTween plug-in: each tween is an iTween component on its target that moves, scales, rotates,
// shakes, fades volume or runs a value over the frame clock (linear for every ease type) and calls back by SendMessage.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring,
		easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack,
		easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	enum Kind { Move, Scale, Rotate, Value, Audio, Shake }

	static readonly System.Random shakeRandom = new System.Random();

	public string tweenName = "";
	public float time = 1f;
	public float delay;
	public EaseType easeType = EaseType.easeOutExpo;
	public LoopType loopType = LoopType.none;
	public bool isRunning;
	Kind kind;
	Hashtable args;
	bool isLocal;
	bool done;
	bool forward = true;
	bool relative;
	float elapsed;
	object from;
	object to;
	AudioSource audioSource;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		MoveTo(target, Hash("position", position, "time", time));
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, false);
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		MoveBy(target, Hash("amount", amount, "time", time));
	}

	public static void MoveBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move, true);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale, false);
	}

	public static void RotateBy(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate, true);
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value, false);
	}

	public static void AudioTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Audio, false);
	}

	public static void ShakePosition(GameObject target, Vector3 amount, float time)
	{
		ShakePosition(target, Hash("amount", amount, "time", time));
	}

	public static void ShakePosition(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake, true);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			tween.Dispose();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			if (tween.tweenName == name)
				tween.Dispose();
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, bool relative)
	{
		if (target == null)
			return;
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.tweenName = args.Contains("name") ? (string)args["name"] : "";
		// A "speed" argument is ignored here, so the tween lasts "time" or 1 second; iTween works
		// the time out from the speed for the tweens that accept one.
		tween.time = args.Contains("time") ? ToFloat(args["time"]) : 1f;
		tween.delay = args.Contains("delay") ? ToFloat(args["delay"]) : 0f;
		tween.isLocal = args.Contains("islocal") && (bool)args["islocal"];
		if (args.Contains("easetype"))
		{
			object e = args["easetype"];
			tween.easeType = e is EaseType ? (EaseType)e : (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
		}
		if (args.Contains("looptype"))
		{
			object l = args["looptype"];
			tween.loopType = l is LoopType ? (LoopType)l : (LoopType)Enum.Parse(typeof(LoopType), l.ToString(), true);
		}
		tween.relative = relative;
		tween.isRunning = true;
	}

	static float ToFloat(object o)
	{
		return Convert.ToSingle(o);
	}

	Vector3 Axes(Vector3 v, string whole, Vector3 baseValue)
	{
		if (args.Contains(whole))
		{
			object w = args[whole];
			v = w is Transform ? (isLocal ? ((Transform)w).localPosition : ((Transform)w).position) : (Vector3)w;
			if (relative)
				return v;
		}
		else if (relative)
			v = Vector3.zero;
		else
			v = baseValue;
		if (args.Contains("x")) v.x = ToFloat(args["x"]);
		if (args.Contains("y")) v.y = ToFloat(args["y"]);
		if (args.Contains("z")) v.z = ToFloat(args["z"]);
		return v;
	}

	Vector3 Position
	{
		get { return isLocal ? transform.localPosition : transform.position; }
		set
		{
			if (isLocal)
				transform.localPosition = value;
			else
				transform.position = value;
		}
	}

	// The start values are taken when the delay is over; then a running tween of the same method (MoveTo, MoveBy, ...) stops.
	void Begin()
	{
		if (kind != Kind.Value)
			foreach (iTween old in GetComponents<iTween>())
				if (old != this && !old.done && old.from != null && old.kind == kind && old.relative == relative)
					old.Dispose();
		switch (kind)
		{
			// Move reads only position or amount, x, y, z and islocal here; iTween's path,
			// looktarget and orienttopath arguments are ignored.
			case Kind.Move:
				from = Position;
				to = relative ? (Vector3)from + Axes(Vector3.zero, "amount", Vector3.zero) : Axes(Vector3.zero, "position", (Vector3)from);
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = Axes(Vector3.zero, "scale", transform.localScale);
				break;
			case Kind.Rotate:
				from = transform.localEulerAngles;
				to = (Vector3)from + Axes(Vector3.zero, "amount", Vector3.zero) * 360f;
				break;
			case Kind.Shake:
				from = Position;
				to = Axes(Vector3.zero, "amount", Vector3.zero);
				break;
			case Kind.Audio:
				// Only the volume is tweened here; iTween's AudioTo also tweens a pitch argument.
				audioSource = args.Contains("audiosource") ? (AudioSource)args["audiosource"] : GetComponent<AudioSource>();
				from = audioSource != null ? audioSource.volume : 0f;
				to = args.Contains("volume") ? ToFloat(args["volume"]) : (float)from;
				break;
			case Kind.Value:
				from = args["from"];
				to = args["to"];
				if (!(from is Color || from is Vector3 || from is Vector2))
				{
					from = ToFloat(from);
					to = ToFloat(to);
				}
				break;
		}
	}

	static object Lerp(object a, object b, float t)
	{
		if (a is Vector3)
		{
			Vector3 va = (Vector3)a;
			Vector3 vb = (Vector3)b;
			return va + (vb - va) * t;
		}
		if (a is Vector2)
		{
			Vector2 va = (Vector2)a;
			Vector2 vb = (Vector2)b;
			return new Vector2(va.x + (vb.x - va.x) * t, va.y + (vb.y - va.y) * t);
		}
		if (a is Color)
		{
			Color ca = (Color)a;
			Color cb = (Color)b;
			return new Color(ca.r + (cb.r - ca.r) * t, ca.g + (cb.g - ca.g) * t, ca.b + (cb.b - ca.b) * t, ca.a + (cb.a - ca.a) * t);
		}
		float fa = (float)a;
		return fa + ((float)b - fa) * t;
	}

	void Apply(float t)
	{
		object value = forward ? Lerp(from, to, t) : Lerp(to, from, t);
		switch (kind)
		{
			case Kind.Move:
				Position = (Vector3)value;
				break;
			case Kind.Scale:
				transform.localScale = (Vector3)value;
				break;
			case Kind.Rotate:
				transform.localEulerAngles = (Vector3)value;
				break;
			case Kind.Shake:
				Vector3 amount = (Vector3)to * (1f - t);
				Vector3 offset = new Vector3(amount.x * Jitter(), amount.y * Jitter(), amount.z * Jitter());
				Position = t < 1f ? (Vector3)from + offset : (Vector3)from;
				break;
			case Kind.Audio:
				if (audioSource != null)
					audioSource.volume = (float)value;
				break;
			// Only ValueTo sends onupdate here, passing the current value, and onstart is never
			// sent; iTween calls onstart when a tween begins and onupdate every frame for the
			// other tween kinds too.
			case Kind.Value:
				Send("onupdate", value);
				break;
		}
	}

	static float Jitter()
	{
		return (float)(shakeRandom.NextDouble() * 2.0 - 1.0);
	}

	void Send(string callback, object value)
	{
		if (!args.Contains(callback))
			return;
		object target = args[callback + "target"];
		GameObject receiver = target is GameObject ? (GameObject)target : gameObject;
		if (receiver == null)
			return;
		if (value == null)
			receiver.SendMessage((string)args[callback], SendMessageOptions.DontRequireReceiver);
		else
			receiver.SendMessage((string)args[callback], value, SendMessageOptions.DontRequireReceiver);
	}

	void Update()
	{
		if (done)
			return;
		elapsed += Time.deltaTime;
		if (elapsed < delay)
			return;
		if (from == null)
			Begin();
		float t = time > 0f ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Apply(t);
		if (t < 1f)
			return;
		if (loopType == LoopType.none)
			Dispose();
		else
		{
			elapsed = delay;
			if (loopType == LoopType.pingPong)
				forward = !forward;
		}
		Send("oncomplete", args.Contains("oncompleteparams") ? args["oncompleteparams"] : null);
	}

	void Dispose()
	{
		// A shake cut short puts the object back where it began.
		if (kind == Kind.Shake && from != null && !done)
			Position = (Vector3)from;
		done = true;
		isRunning = false;
		Destroy(this);
	}
}
