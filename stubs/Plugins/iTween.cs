// Stand-in for iTween, the tween plug-in the game used. A small own replacement written from the
// game's calls: only the tweens, keys and eases used here. Each tween is an iTween component on
// the tweened object that runs in Update and removes itself when done.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Holds only these eases. iTween's own enum has many more, and any name not listed here makes
	/// the Enum.Parse in Launch throw.
	/// </summary>
	public enum EaseType
	{
		linear, spring, easeInQuad, easeInQuart, easeOutQuart, easeInSine, easeOutSine, easeInOutSine,
		easeOutQuint, easeInBack, easeOutBack, easeOutBounce, easeOutElastic
	}

	public enum NamedValueColor { _TintColor }

	private enum Kind { Value, Move, Rotate, Scale, Color, Shake, CameraFade }

	private static CameraFadeLayer cameraFade;

	private Kind kind;
	private Hashtable args;
	private float time;
	private float delay;
	private EaseType ease;
	private bool realTime;
	private float clock;
	private float elapsed;
	private bool started;
	private bool finished;

	// Start and end values; a float ValueTo or a fade uses the x.
	private Vector3 from;
	private Vector3 to;
	private bool valueIsFloat;
	private bool isLocal;
	private Quaternion shakeStart;
	private List<Material> materials;
	private List<Color> colorsFrom;
	private List<Color> colorsTo;
	private string colorName;

	// ---- tweens ----

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Value);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Move);
	}

	public static void RotateTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Rotate);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Scale);
	}

	public static void ColorTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Color);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Color);
	}

	public static void ShakeRotation(GameObject target, Hashtable args)
	{
		Launch(target, args, Kind.Shake);
	}

	// Ends every tween of that object, without callbacks.
	public static void Stop(GameObject target)
	{
		foreach (iTween t in (iTween[])FindObjectsOfType(typeof(iTween))) {
			if (t.gameObject == target && !t.finished) t.Kill();
		}
	}

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	// ---- camera fade: one full-screen layer whose alpha is tweened ----

	public static GameObject CameraFadeAdd(Texture2D texture, int depth)
	{
		if (cameraFade == null) {
			GameObject go = new GameObject("iTween Camera Fade");
			cameraFade = go.AddComponent<CameraFadeLayer>();
		}
		// The depth argument is ignored here. In iTween, depth sets where the fade sits among
		// other GUI layers.
		cameraFade.texture = texture;
		return cameraFade.gameObject;
	}

	public static void CameraFadeDestroy()
	{
		if (cameraFade != null) Destroy(cameraFade.gameObject);
		cameraFade = null;
	}

	public static void CameraFadeTo(Hashtable args)
	{
		if (cameraFade == null) return;
		iTween t = Launch(cameraFade.gameObject, args, Kind.CameraFade);
		t.to = new Vector3(Num(t.args["amount"]), 0, 0);
	}

	// Jumps to amount now and tweens back to the alpha it had.
	public static void CameraFadeFrom(Hashtable args)
	{
		if (cameraFade == null) return;
		iTween t = Launch(cameraFade.gameObject, args, Kind.CameraFade);
		t.to = new Vector3(cameraFade.alpha, 0, 0);
		cameraFade.alpha = Num(t.args["amount"]);
	}

	public class CameraFadeLayer : MonoBehaviour
	{
		public Texture2D texture;
		public float alpha;

		void OnGUI()
		{
			if (texture == null || alpha <= 0f) return;
			Color c = GUI.color;
			Matrix4x4 m = GUI.matrix;
			GUI.matrix = Matrix4x4.identity;
			GUI.color = new Color(1f, 1f, 1f, alpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), texture);
			GUI.color = c;
			GUI.matrix = m;
		}
	}

	// ---- running ----

	private static iTween Launch(GameObject target, Hashtable args, Kind kind)
	{
		Hashtable a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		// A new tween of the same kind replaces the running one on that object.
		foreach (iTween old in (iTween[])FindObjectsOfType(typeof(iTween))) {
			if (old.kind == kind && old.gameObject == target && !old.finished) old.Kill();
		}
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.time = a.ContainsKey("time") ? Num(a["time"]) : 1f;
		t.delay = a.ContainsKey("delay") ? Num(a["delay"]) : 0f;
		// With no easetype the ease is linear here, while iTween's own default is easeOutExpo.
		t.ease = EaseType.linear;
		if (a["easetype"] is EaseType) t.ease = (EaseType)a["easetype"];
		else if (a["easetype"] is string) t.ease = (EaseType)Enum.Parse(typeof(EaseType), (string)a["easetype"], true);
		t.realTime = a.ContainsKey("ignoretimescale") && Convert.ToBoolean(a["ignoretimescale"]);
		t.clock = t.Now();
		return t;
	}

	private static float Num(object o)
	{
		return Convert.ToSingle(o);
	}

	private float Now()
	{
		return realTime ? Time.realtimeSinceStartup : Time.time;
	}

	private void Kill()
	{
		finished = true;
		enabled = false;
		Destroy(this);
	}

	void Update()
	{
		if (finished) return;
		float now = Now();
		float dt = now - clock;
		clock = now;
		if (!started) {
			delay -= dt;
			if (delay > 0f) return;
			started = true;
			elapsed = -delay;
			TakeStart();
		} else {
			elapsed += dt;
		}
		// A little slack so float time ends a tween on the frame it is due.
		float p = elapsed >= time - 0.0001f ? 1f : elapsed / time;
		Apply(p >= 1f ? 1f : Ease(ease, p), p >= 1f);
		if (p >= 1f) {
			Kill();
			Callback("oncomplete", null);
		}
	}

	// Start values are read when the delay ends.
	private void TakeStart()
	{
		Transform tr = transform;
		switch (kind) {
		case Kind.Value:
			valueIsFloat = !(args["from"] is Vector3);
			from = valueIsFloat ? new Vector3(Num(args["from"]), 0, 0) : (Vector3)args["from"];
			to = valueIsFloat ? new Vector3(Num(args["to"]), 0, 0) : (Vector3)args["to"];
			break;
		case Kind.Move:
			isLocal = args.ContainsKey("islocal") && Convert.ToBoolean(args["islocal"]);
			from = isLocal ? tr.localPosition : tr.position;
			object pos = args["position"];
			if (pos is Transform) to = isLocal ? ((Transform)pos).localPosition : ((Transform)pos).position;
			else to = pos != null ? (Vector3)pos : Axes(from);
			break;
		case Kind.Rotate:
			from = tr.eulerAngles;
			to = (Vector3)args["rotation"];
			// Each angle turns the short way round.
			to = new Vector3(from.x + Wrap(to.x - from.x), from.y + Wrap(to.y - from.y), from.z + Wrap(to.z - from.z));
			break;
		case Kind.Scale:
			from = tr.localScale;
			to = args["scale"] != null ? (Vector3)args["scale"] : Axes(from);
			break;
		case Kind.Color:
			TakeColors();
			break;
		case Kind.Shake:
			shakeStart = tr.localRotation;
			to = (Vector3)args["amount"];
			break;
		case Kind.CameraFade:
			from = new Vector3(GetComponent<CameraFadeLayer>().alpha, 0, 0);
			break;
		}
	}

	// The current value with the single "x", "y", "z" keys put in.
	private Vector3 Axes(Vector3 v)
	{
		if (args.ContainsKey("x")) v.x = Num(args["x"]);
		if (args.ContainsKey("y")) v.y = Num(args["y"]);
		if (args.ContainsKey("z")) v.z = Num(args["z"]);
		return v;
	}

	private static float Wrap(float a)
	{
		a %= 360f;
		if (a > 180f) a -= 360f;
		if (a < -180f) a += 360f;
		return a;
	}

	// Every material of the renderer (and of the children's, unless includechildren is false).
	private void TakeColors()
	{
		object named = args["namedcolorvalue"];
		colorName = named == null ? "_Color" : named.ToString();
		bool children = !args.ContainsKey("includechildren") || Convert.ToBoolean(args["includechildren"]);
		materials = new List<Material>();
		AddMaterials(transform, children);
		colorsFrom = new List<Color>();
		colorsTo = new List<Color>();
		foreach (Material m in materials) {
			Color c = m.GetColor(colorName);
			Color e = args["color"] != null ? (Color)args["color"] : c;
			if (args.ContainsKey("r")) e.r = Num(args["r"]);
			if (args.ContainsKey("g")) e.g = Num(args["g"]);
			if (args.ContainsKey("b")) e.b = Num(args["b"]);
			if (args.ContainsKey("a")) e.a = Num(args["a"]);
			if (args.ContainsKey("alpha")) e.a = Num(args["alpha"]);
			colorsFrom.Add(c);
			colorsTo.Add(e);
		}
	}

	private void AddMaterials(Transform tr, bool children)
	{
		if (tr.renderer != null) {
			foreach (Material m in tr.renderer.materials) if (m != null) materials.Add(m);
		}
		if (!children) return;
		for (int i = 0; i < tr.childCount; i++) AddMaterials(tr.GetChild(i), true);
	}

	private void Apply(float e, bool last)
	{
		Transform tr = transform;
		Vector3 v = last ? to : from + (to - from) * e;
		switch (kind) {
		case Kind.Value:
			if (args.ContainsKey("onupdate")) {
				if (valueIsFloat) Callback("onupdate", v.x);
				else Callback("onupdate", v);
			}
			return;
		case Kind.Move:
			if (isLocal) tr.localPosition = v;
			else tr.position = v;
			break;
		case Kind.Rotate:
			tr.rotation = Quaternion.Euler(v);
			break;
		case Kind.Scale:
			tr.localScale = v;
			break;
		case Kind.Color:
			for (int i = 0; i < materials.Count; i++) {
				Color a = colorsFrom[i], b = colorsTo[i];
				Color c = last ? b : new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
				materials[i].SetColor(colorName, c);
			}
			break;
		case Kind.Shake:
			// A random turn within amount, shrinking to none; the last frame puts the start back.
			if (last) {
				tr.localRotation = shakeStart;
			} else {
				float k = 1f - e;
				Vector3 r = new Vector3(UnityEngine.Random.Range(-to.x, to.x), UnityEngine.Random.Range(-to.y, to.y), UnityEngine.Random.Range(-to.z, to.z));
				tr.localRotation = shakeStart * Quaternion.Euler(r * k);
			}
			break;
		case Kind.CameraFade:
			GetComponent<CameraFadeLayer>().alpha = v.x;
			break;
		}
		if (args.ContainsKey("onupdate")) Callback("onupdate", null);
	}

	// Calls the method named by key on key+"target" (default: this object) through SendMessage,
	// with value, or else with key+"params" when given.
	private void Callback(string key, object value)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (target == null) return;
		if (value == null && args.ContainsKey(key + "params")) value = args[key + "params"];
		if (value == null) target.SendMessage(method);
		else target.SendMessage(method, value);
	}

	// ---- eases: p 0..1 to progress 0..1 (some overshoot) ----

	private static float Ease(EaseType type, float p)
	{
		const float PI = (float)Math.PI;
		const float back = 1.70158f;
		float q = 1f - p;
		switch (type) {
		case EaseType.spring:
			return 1f - q * q * q * (float)Math.Cos(p * 2.5f * PI);
		case EaseType.easeInQuad:
			return p * p;
		case EaseType.easeInQuart:
			return p * p * p * p;
		case EaseType.easeOutQuart:
			return 1f - q * q * q * q;
		case EaseType.easeInSine:
			return 1f - (float)Math.Cos(p * PI / 2f);
		case EaseType.easeOutSine:
			return (float)Math.Sin(p * PI / 2f);
		case EaseType.easeInOutSine:
			return (1f - (float)Math.Cos(p * PI)) / 2f;
		case EaseType.easeOutQuint:
			return 1f - q * q * q * q * q;
		case EaseType.easeInBack:
			return p * p * ((back + 1f) * p - back);
		case EaseType.easeOutBack:
			return 1f - q * q * ((back + 1f) * q - back);
		case EaseType.easeOutBounce:
			return Bounce(p);
		case EaseType.easeOutElastic:
			return (float)(Math.Pow(2, -10 * p) * Math.Sin((p * 10 - 0.75) * 2 * Math.PI / 3)) + 1f;
		default:
			return p;
		}
	}

	// Four falling parabolas, each lower than the one before, ending at 1.
	private static float Bounce(float p)
	{
		const float k = 7.5625f;
		if (p < 1f / 2.75f) return k * p * p;
		if (p < 2f / 2.75f) { p -= 1.5f / 2.75f; return k * p * p + 0.75f; }
		if (p < 2.5f / 2.75f) { p -= 2.25f / 2.75f; return k * p * p + 0.9375f; }
		p -= 2.625f / 2.75f;
		return k * p * p + 0.984375f;
	}
}
