// Stand-in for iTween: tweens are iTween components on the target that run over frames of the loop and end exactly on the target.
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
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}

	public enum LoopType { none, loop, pingPong }

	// What the tween drives ("move", "rotate", "scale", "value", "punchposition", ...) and how ("to", "by", "add").
	public string type;
	public string method;
	public string _name;
	public float time;
	public float delay;
	public EaseType easeType;
	public LoopType loopType;
	public bool isRunning;

	Hashtable args;
	bool isLocal, ignoreTimescale, started, reverse, stopped, worldRot;
	Space space;
	float delayed, runningTime;
	Vector3 from3, to3, amount;
	Quaternion startRot;
	object fromValue, toValue;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("Tween Error: Hash requires an even number of arguments!");
			return null;
		}
		for (int i = 0; i < args.Length - 1; i += 2) table.Add(args[i], args[i + 1]);
		return table;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveBy(GameObject target, Vector3 amount, float time) { MoveBy(target, Hash("amount", amount, "time", time)); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, "move", "by"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, "rotate", "by"); }
	public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, "rotate", "add"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ScaleBy(GameObject target, Hashtable args) { Launch(target, args, "scale", "by"); }
	public static void ScaleAdd(GameObject target, Hashtable args) { Launch(target, args, "scale", "add"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }
	public static void PunchPosition(GameObject target, Hashtable args) { Launch(target, args, "punch", "position"); }
	public static void PunchRotation(GameObject target, Hashtable args) { Launch(target, args, "punch", "rotation"); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, "punch", "scale"); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }

	// The From forms put the target at the given values now and tween back to where it was.
	public static void MoveFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Vector3 start = local ? target.transform.localPosition : target.transform.position;
		Vector3 at = Target(args, "position", start, local, 0);
		if (local) target.transform.localPosition = at; else target.transform.position = at;
		args["position"] = start;
		Launch(target, args, "move", "to");
	}

	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		args = CleanArgs(args);
		Vector3 start = target.transform.localScale;
		target.transform.localScale = Target(args, "scale", start, true, 2);
		args["scale"] = start;
		Launch(target, args, "scale", "to");
	}

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.args = CleanArgs(args);
		tween.type = type;
		tween.method = method;
		tween.ReadArgs();
	}

	// Keys in lower case; whole and double numbers as floats.
	static Hashtable CleanArgs(Hashtable args)
	{
		Hashtable clean = new Hashtable(args.Count);
		foreach (DictionaryEntry e in args)
		{
			object v = e.Value;
			if (v is int || v is double || v is long) v = Convert.ToSingle(v);
			clean[e.Key.ToString().ToLowerInvariant()] = v;
		}
		return clean;
	}

	void ReadArgs()
	{
		_name = args.Contains("name") ? (string)args["name"] : "";
		time = args.Contains("time") ? (float)args["time"] : 1f;
		delay = args.Contains("delay") ? (float)args["delay"] : 0f;
		isLocal = args.Contains("islocal") && (bool)args["islocal"];
		ignoreTimescale = args.Contains("ignoretimescale") && (bool)args["ignoretimescale"];
		space = args.Contains("space") ? (Space)args["space"] : Space.Self;
		easeType = EaseType.easeOutExpo;
		if (args["easetype"] is EaseType) easeType = (EaseType)args["easetype"];
		else if (args["easetype"] is string) easeType = (EaseType)Enum.Parse(typeof(EaseType), (string)args["easetype"], true);
		loopType = LoopType.none;
		if (args["looptype"] is LoopType) loopType = (LoopType)args["looptype"];
		else if (args["looptype"] is string) loopType = (LoopType)Enum.Parse(typeof(LoopType), (string)args["looptype"], true);
		if (type == "punch" || type == "shake") easeType = EaseType.linear;
	}

	// A Vector3 (or Transform) under key, or the start value with the given x, y, z keys applied.
	// kind: 0 position, 1 rotation, 2 scale.
	static Vector3 Target(Hashtable args, string key, Vector3 start, bool local, int kind)
	{
		Vector3 v = start;
		if (args[key] is Vector3) v = (Vector3)args[key];
		else if (args[key] is Transform)
		{
			Transform t = (Transform)args[key];
			v = kind == 0 ? (local ? t.localPosition : t.position) : kind == 1 ? (local ? t.localEulerAngles : t.eulerAngles) : t.localScale;
		}
		if (args.Contains("x")) v.x = (float)args["x"];
		if (args.Contains("y")) v.y = (float)args["y"];
		if (args.Contains("z")) v.z = (float)args["z"];
		return v;
	}

	// The values are taken when the tween starts, after its delay.
	void Begin()
	{
		// A running tween of the same kind gives way (punches and shakes only to the same method).
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && !other.stopped && other.started && other.type == type && type != "value"
				&& (other.method == method || type != "punch" && type != "shake")) other.Stop();
		started = true;
		isRunning = true;
		Transform t = transform;
		amount = args["amount"] is Vector3 ? (Vector3)args["amount"] : (type == "scale" && method == "by" ? Vector3.one : Vector3.zero);
		if (args.Contains("x")) amount.x = (float)args["x"];
		if (args.Contains("y")) amount.y = (float)args["y"];
		if (args.Contains("z")) amount.z = (float)args["z"];
		if (type == "move" || type == "punch" && method == "position" || type == "shake")
		{
			from3 = isLocal && method == "to" ? t.localPosition : t.position;
			if (method == "to") to3 = Target(args, "position", from3, isLocal, 0);
			else if (type == "move") to3 = from3 + (space == Space.Self ? t.rotation * amount : amount);
		}
		else if (type == "rotate" || type == "punch" && method == "rotation")
		{
			worldRot = method == "to" ? !isLocal : type == "rotate" && space == Space.World;
			startRot = worldRot ? t.rotation : t.localRotation;
			from3 = startRot.eulerAngles;
			if (method == "to") to3 = Closest(from3, Target(args, "rotation", from3, isLocal, 1));
			else if (method == "by") amount *= 360f;
		}
		else if (type == "scale" || type == "punch")
		{
			from3 = t.localScale;
			if (method == "to") to3 = Target(args, "scale", from3, true, 2);
			else if (method == "by") to3 = Vector3.Scale(from3, amount);
			else if (method == "add") to3 = from3 + amount;
		}
		else if (type == "value")
		{
			fromValue = args["from"];
			toValue = args["to"];
		}
		if (args.Contains("speed") && type != "value") time = Vector3.Distance(from3, to3) / (float)args["speed"];
		CallBack("onstart", null);
	}

	// The end angles moved by whole turns to lie within half a turn of the start.
	static Vector3 Closest(Vector3 a, Vector3 b)
	{
		return new Vector3(a.x + Mathf.DeltaAngle(a.x, b.x), a.y + Mathf.DeltaAngle(a.y, b.y), a.z + Mathf.DeltaAngle(a.z, b.z));
	}

	protected void Update()
	{
		if (stopped) return;
		float dt = ignoreTimescale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!started || delayed < delay)
		{
			delayed += dt;
			if (delayed < delay) return;
			if (!started) Begin();
			dt = 0f;
		}
		runningTime += dt;
		bool done = time <= 0f || runningTime >= time;
		float p = done ? 1f : runningTime / time;
		if (reverse) p = 1f - p;
		object value = Apply(p, done);
		if (!done)
		{
			CallBack("onupdate", value);
			return;
		}
		if (type == "value") CallBack("onupdate", value);
		if (loopType == LoopType.none) Stop();
		else
		{
			if (loopType == LoopType.pingPong) reverse = !reverse;
			runningTime = 0f;
			delayed = 0f;
		}
		CallBack("oncomplete", null);
	}

	// Puts the target at percentage p; at the ends the exact from or to values. Answers the value of a ValueTo.
	object Apply(float p, bool done)
	{
		Transform t = transform;
		float e = done ? (reverse ? 0f : 1f) : Ease(easeType, p);
		if (type == "value") return Blend(fromValue, toValue, e);
		if (type == "punch" || type == "shake")
		{
			float k = done ? 0f : type == "punch" ? Punch(p) : 1f - p;
			Vector3 v = amount * k;
			if (type == "shake") v = new Vector3(v.x * UnityEngine.Random.Range(-1f, 1f), v.y * UnityEngine.Random.Range(-1f, 1f), v.z * UnityEngine.Random.Range(-1f, 1f));
			if (method == "position") t.position = from3 + (space == Space.Self ? t.rotation * v : v);
			else if (method == "rotation") t.localRotation = startRot * Quaternion.Euler(v);
			else t.localScale = from3 + v;
			return null;
		}
		if (type == "rotate")
		{
			Quaternion q = method == "to" ? Quaternion.Euler(Lerp(from3, to3, e))
				: space == Space.Self ? startRot * Quaternion.Euler(amount * e) : Quaternion.Euler(amount * e) * startRot;
			if (worldRot) t.rotation = q; else t.localRotation = q;
			return null;
		}
		Vector3 at = Lerp(from3, to3, e);
		if (type == "scale") t.localScale = at;
		else if (isLocal && method == "to") t.localPosition = at;
		else t.position = at;
		return null;
	}

	static Vector3 Lerp(Vector3 a, Vector3 b, float e) { return a * (1f - e) + b * e; }

	static object Blend(object a, object b, float e)
	{
		if (a is Vector3) return Lerp((Vector3)a, (Vector3)b, e);
		if (a is Vector2) return (Vector2)a * (1f - e) + (Vector2)b * e;
		if (a is Color) return (Color)a * (1f - e) + (Color)b * e;
		// Any other value type reaches this float cast and throws; iTween's ValueTo also tweens
		// Rect values.
		return (float)a * (1f - e) + (float)b * e;
	}

	// Sends the named callback to its target (default: this object) with its params, or calls it when it is an Action<object>.
	void CallBack(string name, object value)
	{
		if (!args.Contains(name)) return;
		object param = value ?? args[name + "params"];
		Action<object> action = args[name] as Action<object>;
		if (action != null) { action(param); return; }
		string message = args[name] as string;
		if (message == null) return;
		GameObject target = args[name + "target"] as GameObject;
		if (target == null) target = gameObject;
		target.SendMessage(message, param, SendMessageOptions.DontRequireReceiver);
	}

	void Stop()
	{
		stopped = true;
		isRunning = false;
		Destroy(this);
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Stop();
	}

	public static void Stop(GameObject target, bool includechildren)
	{
		Stop(target);
		if (!includechildren) return;
		foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}

	public static void StopByName(GameObject target, string name) { StopByName(target, name, false); }

	public static void StopByName(GameObject target, string name, bool includechildren)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
			if (tween._name == name) tween.Stop();
		if (!includechildren) return;
		foreach (Transform child in target.transform) StopByName(child.gameObject, name, true);
	}

	/// <summary>
	/// Counts only tweens not yet stopped, whereas iTween counts every iTween component on the
	/// target.
	/// </summary>
	public static int Count(GameObject target)
	{
		int n = 0;
		foreach (iTween tween in target.GetComponents<iTween>())
			if (!tween.stopped) n++;
		return n;
	}

	static float Punch(float p)
	{
		if (p <= 0f || p >= 1f) return 0f;
		return Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
	}

	// The easing curves, each from 0 at p = 0 to 1 at p = 1.
	static float Ease(EaseType type, float p)
	{
		const float s = 1.70158f, pi = Mathf.PI;
		switch (type)
		{
			case EaseType.easeInQuad: return p * p;
			case EaseType.easeOutQuad: return 1f - (1f - p) * (1f - p);
			case EaseType.easeInOutQuad: return InOut(p, 2f);
			case EaseType.easeInCubic: return p * p * p;
			case EaseType.easeOutCubic: return 1f - Mathf.Pow(1f - p, 3f);
			case EaseType.easeInOutCubic: return InOut(p, 3f);
			case EaseType.easeInQuart: return Mathf.Pow(p, 4f);
			case EaseType.easeOutQuart: return 1f - Mathf.Pow(1f - p, 4f);
			case EaseType.easeInOutQuart: return InOut(p, 4f);
			case EaseType.easeInQuint: return Mathf.Pow(p, 5f);
			case EaseType.easeOutQuint: return 1f - Mathf.Pow(1f - p, 5f);
			case EaseType.easeInOutQuint: return InOut(p, 5f);
			case EaseType.easeInSine: return 1f - Mathf.Cos(p * pi / 2f);
			case EaseType.easeOutSine: return Mathf.Sin(p * pi / 2f);
			case EaseType.easeInOutSine: return (1f - Mathf.Cos(p * pi)) / 2f;
			case EaseType.easeInExpo: return Mathf.Pow(2f, 10f * (p - 1f));
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * p);
			case EaseType.easeInOutExpo: return p < 0.5f ? Mathf.Pow(2f, 20f * p - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * p + 10f)) / 2f;
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - p * p);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - (p - 1f) * (p - 1f));
			case EaseType.easeInOutCirc: return p < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * p * p)) / 2f : (Mathf.Sqrt(1f - Mathf.Pow(-2f * p + 2f, 2f)) + 1f) / 2f;
			case EaseType.spring: return 1f - Mathf.Cos(p * pi * 2.5f) * Mathf.Pow(1f - p, 2.2f) + Mathf.Sin(p * pi) * 0.1f * (1f - p);
			case EaseType.easeInBounce: return 1f - Bounce(1f - p);
			case EaseType.easeOutBounce: return Bounce(p);
			case EaseType.easeInOutBounce: return p < 0.5f ? (1f - Bounce(1f - 2f * p)) / 2f : (1f + Bounce(2f * p - 1f)) / 2f;
			case EaseType.easeInBack: return p * p * ((s + 1f) * p - s);
			case EaseType.easeOutBack: return 1f + (p - 1f) * (p - 1f) * ((s + 1f) * (p - 1f) + s);
			case EaseType.easeInOutBack: return p < 0.5f ? 2f * p * p * ((s * 1.525f + 1f) * 2f * p - s * 1.525f) : 1f + 2f * (p - 1f) * (p - 1f) * ((s * 1.525f + 1f) * 2f * (p - 1f) + s * 1.525f);
			case EaseType.easeInElastic: return -Mathf.Pow(2f, 10f * p - 10f) * Mathf.Sin((p * 10f - 10.75f) * 2f * pi / 3f);
			case EaseType.easeOutElastic: return Mathf.Pow(2f, -10f * p) * Mathf.Sin((p * 10f - 0.75f) * 2f * pi / 3f) + 1f;
			case EaseType.easeInOutElastic: return p < 0.5f ? -Mathf.Pow(2f, 20f * p - 10f) * Mathf.Sin((20f * p - 11.125f) * 2f * pi / 4.5f) / 2f : Mathf.Pow(2f, -20f * p + 10f) * Mathf.Sin((20f * p - 11.125f) * 2f * pi / 4.5f) / 2f + 1f;
			case EaseType.punch: return Punch(p);
			default: return p;
		}
	}

	static float InOut(float p, float power)
	{
		return p < 0.5f ? Mathf.Pow(2f, power - 1f) * Mathf.Pow(p, power) : 1f - Mathf.Pow(-2f * p + 2f, power) / 2f;
	}

	static float Bounce(float p)
	{
		if (p < 1f / 2.75f) return 7.5625f * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return 7.5625f * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return 7.5625f * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return 7.5625f * p * p + 0.984375f;
	}
}
