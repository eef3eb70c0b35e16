// Stand-in for the Unity engine (UnityEngine): objects, components, scenes and the frame loop, time, screen,
// random numbers, player prefs, resources and the hooks a host uses to run it. Plain: nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {}

	public class Object {
		private static int lastId;
		private int id = ++lastId;
		private string objName = "";
		internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		public int GetInstanceID () { return id; }

		// Un objecte destruït és igual a null
		public static bool operator == (Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return o != null; }
		public override bool Equals (object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode () { return id; }
		public override string ToString () { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy (Object obj) {
			if ((object)obj != null) Engine.destroyQueue.Add(obj);
		}

		public static Object Instantiate (Object original) {
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) {
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return Instantiate(original, go.transform.position, go.transform.rotation);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			GameObject clone = Engine.CloneTree(src, position, rotation);
			if (original is Component) return clone.GetComponent(original.GetType());
			return clone;
		}

		public static Object[] FindObjectsOfType (Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.live) {
				if (go.destroyed) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			Object[] arr = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(arr);
			return arr;
		}

		public static Object FindObjectOfType (Type type) {
			Object[] arr = FindObjectsOfType(type);
			return arr.Length > 0 ? arr[0] : null;
		}

		internal Object CloneRaw () {
			Object o = (Object)MemberwiseClone();
			o.id = ++lastId;
			o.destroyed = false;
			return o;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool asset;
		private Transform tr;

		public string tag = "Untagged";
		public int layer;

		public GameObject (string name) {
			this.name = name;
			Engine.live.Add(this);
			tr = (Transform)AddComponent(typeof(Transform));
		}

		public Transform transform { get { return tr; } }

		public Component AddComponent (Type type) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.Added(c);
			Engine.Awake(c);
			return c;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent (string className) {
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + className);
			if (t == null) {
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					t = a.GetType(className);
					if (t != null) break;
				}
			}
			return t == null ? null : AddComponent(t);
		}

		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }

		// El nom del tipus o d'un tipus base ("Renderer" troba un MeshRenderer)
		public Component GetComponent (string type) {
			foreach (Component c in components) {
				for (Type t = c.GetType(); t != null; t = t.BaseType) {
					if (t.Name == type) return c;
				}
			}
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public void SendMessage (string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage (string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options argument is ignored here. A method that no component defines is silently
		/// skipped, while Unity with RequireReceiver logs an error.
		/// </summary>
		public void SendMessage (string methodName, object value, SendMessageOptions options) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour && !c.destroyed) Engine.Call((MonoBehaviour)c, methodName, value);
			}
		}

		/// <summary>
		/// Matches only the whole name of a live object. Unlike Unity, a path through the hierarchy
		/// written with '/' is not followed.
		/// </summary>
		public static GameObject Find (string name) {
			foreach (GameObject go in Engine.live) if (!go.destroyed && go.name == name) return go;
			return null;
		}
	}

	public class Component : Object {
		private GameObject go;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } }

		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Collider collider { get { return go.collider; } }
		public Camera camera { get { return go.camera; } }
		public ParticleEmitter particleEmitter { get { return go.particleEmitter; } }
		public AudioSource audio { get { return go.audio; } }

		public Component GetComponent (Type type) { return go.GetComponent(type); }
		public T GetComponent<T> () where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent (string type) { return go.GetComponent(type); }
	}

	public class Behaviour : Component {
		private bool actiu = true;
		public bool enabled { get { return actiu; } set { actiu = value; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke (string methodName, float time) {
			Engine.invokes.Add(new Engine.Crida { target = this, method = methodName, time = Time.time + time });
		}

		public void CancelInvoke (string methodName) {
			Engine.invokes.RemoveAll(c => c.target == this && c.method == methodName);
		}

		public static void print (object message) { Debug.Log(message); }
	}

	// El costat de l'amfitrió: escenes, assets, frames i informes
	public static class Engine {
		internal class Crida { public MonoBehaviour target; public string method; public float time; }

		internal static List<GameObject> live = new List<GameObject>();
		internal static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		internal static List<MonoBehaviour> pendingAwake = new List<MonoBehaviour>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static List<Crida> invokes = new List<Crida>();
		internal static bool building = true;
		internal static string pendingLoad;
		internal static bool inFixed;

		private static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		private static Action<string> fallbackScene;
		private static Dictionary<string, Object> assets = new Dictionary<string, Object>();
		private static Func<string, Object> assetFallback;
		private static Dictionary<string, int> levelIndex = new Dictionary<string, int>();
		private static Dictionary<string, MethodInfo> metodes = new Dictionary<string, MethodInfo>();
		private static GameObject hover;

		public const float step = 1f / 60f;

		public static Action<string> Reporter;

		public static void Report (string line) {
			if (Reporter != null) Reporter(line);
		}

		public static void AddScene (string name, Action build) { scenes[name] = build; }
		public static void SetFallbackScene (Action<string> build) { fallbackScene = build; }
		public static void SetAssetFallback (Func<string, Object> make) { assetFallback = make; }

		public static void AddAsset (string path, Object asset) {
			assets[path] = asset;
			if (asset is GameObject) MarkAsset((GameObject)asset);
		}

		private static void MarkAsset (GameObject go) {
			go.asset = true;
			live.Remove(go);
			foreach (Component c in go.components) {
				scripts.Remove(c as MonoBehaviour);
				pendingAwake.Remove(c as MonoBehaviour);
			}
			foreach (Transform t in go.transform.children) MarkAsset(t.gameObject);
		}

		internal static Object LoadAsset (string path) {
			Object o;
			if (!assets.TryGetValue(path, out o)) {
				o = assetFallback == null ? null : assetFallback(path);
				if (o != null) AddAsset(path, o);
			}
			return o;
		}

		public static void LoadScene (string name) {
			ClearScene();
			if (!levelIndex.ContainsKey(name)) levelIndex[name] = levelIndex.Count;
			Application.loadedLevelName = name;
			Application.loadedLevel = levelIndex[name];
			Report("load: " + name);

			building = true;
			Action build;
			if (scenes.TryGetValue(name, out build)) build();
			else if (fallbackScene != null) fallbackScene(name);
			building = false;

			foreach (MonoBehaviour b in pendingAwake.ToArray()) if (!b.destroyed) Call(b, "Awake", null);
			pendingAwake.Clear();
			foreach (MonoBehaviour b in scripts.ToArray()) if (!b.destroyed) Call(b, "OnLevelWasLoaded", Application.loadedLevel);
		}

		internal static string LevelName (int index) {
			foreach (KeyValuePair<string, int> kv in levelIndex) if (kv.Value == index) return kv.Key;
			return null;
		}

		public static void Run (float seconds) {
			int n = (int)Math.Round(seconds / step);
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame () {
			Time.realtimeSinceStartup += step;
			Time.frameDeltaTime = Math.Min(step, Time.maximumDeltaTime) * Time.timeScale;
			Time.time += Time.frameDeltaTime;
			RunStarts();

			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f) {
				Time.fixedTime += Time.fixedDeltaTime;
				inFixed = true;
				Broadcast("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				inFixed = false;
			}

			RunStarts();
			Broadcast("Update");
			RunInvokes();
			Broadcast("LateUpdate");
			MouseOver();

			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();

			DestroyQueued();
			Input.EndFrame();
			if (pendingLoad != null) LoadScene(pendingLoad);
		}

		public static void Quit () { PlayerPrefs.Save(); }

		public static void Reset () {
			ClearScene();
			scenes.Clear();
			assets.Clear();
			levelIndex.Clear();
			fallbackScene = null;
			assetFallback = null;
			building = true;
			Time.Reset();
			Random.Reset();
			PlayerPrefs.Reset();
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
			Application.loadedLevelName = null;
			Application.loadedLevel = 0;
		}

		private static void ClearScene () {
			foreach (GameObject go in live.ToArray()) Kill(go);
			live.Clear();
			scripts.Clear();
			pendingAwake.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			hover = null;
			pendingLoad = null;
		}

		private static void RunStarts () {
			foreach (MonoBehaviour b in scripts.ToArray()) {
				if (!b.started && b.enabled && !b.destroyed) {
					b.started = true;
					Call(b, "Start", null);
				}
			}
		}

		private static void Broadcast (string message) {
			foreach (MonoBehaviour b in scripts.ToArray()) {
				if (b.enabled && b.started && !b.destroyed) Call(b, message, null);
			}
		}

		private static void RunInvokes () {
			foreach (Crida c in invokes.ToArray()) {
				if (c.time > Time.time || !invokes.Contains(c)) continue;
				invokes.Remove(c);
				if (!c.target.destroyed) Call(c.target, c.method, null);
			}
		}

		private static void MouseOver () {
			GameObject now = null;
			Camera cam = Camera.main;
			RaycastHit hit;
			if (cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity)) {
				now = hit.collider.gameObject;
			}
			if (hover != null && hover != now) hover.SendMessage("OnMouseExit", null, SendMessageOptions.DontRequireReceiver);
			hover = now;
			if (now != null) now.SendMessage("OnMouseOver", null, SendMessageOptions.DontRequireReceiver);
		}

		// Crida un missatge, privat o públic, amb 0 o 1 paràmetres
		internal static void Call (MonoBehaviour b, string method, object arg) {
			MethodInfo m = Method(b.GetType(), method);
			if (m == null) return;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new object[] { arg });
			} catch (TargetInvocationException e) {
				Report("error: " + b.GetType().Name + "." + method + ": " + e.InnerException);
			}
		}

		private static MethodInfo Method (Type type, string name) {
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (metodes.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType) {
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
				}
			}
			metodes[key] = m;
			return m;
		}

		internal static void Added (Component c) {
			if (c is MonoBehaviour && !c.gameObject.asset) scripts.Add((MonoBehaviour)c);
		}

		internal static void Awake (Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || c.gameObject.asset) return;
			if (building) pendingAwake.Add(b);
			else Call(b, "Awake", null);
		}

		// Còpia de l'arbre, amb les referències internes apuntant a la còpia
		internal static GameObject CloneTree (GameObject src, Vector3 position, Quaternion rotation) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> nous = new List<Component>();
			GameObject clone = CloneGo(src, map, nous);
			clone.name = src.name + "(Clone)";
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			clone.transform.localScale = src.transform.localScale;
			foreach (Component c in nous) Repoint(c, map);
			foreach (Component c in nous) Added(c);
			foreach (Component c in nous) Awake(c);
			return clone;
		}

		private static GameObject CloneGo (GameObject src, Dictionary<Object, Object> map, List<Component> nous) {
			GameObject go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				Component k = (Component)c.CloneRaw();
				k.gameObject = go;
				if (k is MonoBehaviour) ((MonoBehaviour)k).started = false;
				go.components.Add(k);
				map[c] = k;
				nous.Add(k);
			}
			foreach (Transform t in src.transform.children) {
				GameObject child = CloneGo(t.gameObject, map, nous);
				child.transform.SetParent(go.transform, false);
				child.transform.localPosition = t.localPosition;
				child.transform.localRotation = t.localRotation;
				child.transform.localScale = t.localScale;
			}
			return go;
		}

		private static void Repoint (Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(c);
					Object o = v as Object;
					Object n;
					if ((object)o != null && map.TryGetValue(o, out n)) f.SetValue(c, n);
					Object[] arr = v as Object[];
					if (arr != null) {
						Object[] copia = (Object[])arr.Clone();
						for (int i = 0; i < copia.Length; i++) {
							if ((object)copia[i] != null && map.TryGetValue(copia[i], out n)) copia[i] = n;
						}
						f.SetValue(c, copia);
					}
				}
			}
		}

		private static void DestroyQueued () {
			while (destroyQueue.Count > 0) {
				Object[] cua = destroyQueue.ToArray();
				destroyQueue.Clear();
				foreach (Object o in cua) {
					if (o.destroyed) continue;
					if (o is GameObject) {
						GameObject go = (GameObject)o;
						if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
						Kill(go);
					} else if (o is Component) {
						Component c = (Component)o;
						c.destroyed = true;
						c.gameObject.components.Remove(c);
						scripts.Remove(c as MonoBehaviour);
					} else {
						o.destroyed = true;
					}
				}
			}
		}

		private static void Kill (GameObject go) {
			go.destroyed = true;
			live.Remove(go);
			foreach (Component c in go.components) {
				c.destroyed = true;
				if (c is MonoBehaviour) scripts.Remove((MonoBehaviour)c);
			}
			foreach (Transform t in go.transform.children.ToArray()) Kill(t.gameObject);
		}
	}

	public static class Application {
		public static string loadedLevelName { get; internal set; }
		public static int loadedLevel { get; internal set; }

		public static void LoadLevel (string name) { Engine.pendingLoad = name; }
		/// <summary>
		/// Indices here are given to scenes in the order each was first loaded, not taken from the
		/// build list as in Unity. An index not yet seen gives a null name, so Frame loads nothing.
		/// </summary>
		public static void LoadLevel (int index) { Engine.pendingLoad = Engine.LevelName(index); }

		/// <summary>
		/// Only reports the URL to the host and opens nothing, unlike Unity, which hands it to the
		/// system's browser.
		/// </summary>
		public static void OpenURL (string url) { Engine.Report("url: " + url); }
	}

	public static class Time {
		internal static float frameDeltaTime;
		private static float fixedStep = 0.02f;

		public static float time { get; internal set; }
		public static float deltaTime { get { return Engine.inFixed ? fixedStep : frameDeltaTime; } }
		public static float fixedTime { get; internal set; }
		public static float fixedDeltaTime { get { return fixedStep; } set { fixedStep = value; } }
		public static float maximumDeltaTime = 0.3333333f;
		public static float timeScale = 1f;
		/// <summary>
		/// This moves by a fixed step on each Engine.Frame here, not with the wall clock as in
		/// Unity.
		/// </summary>
		public static float realtimeSinceStartup { get; internal set; }

		internal static void Reset () {
			time = fixedTime = realtimeSinceStartup = frameDeltaTime = 0f;
			fixedStep = 0.02f;
			maximumDeltaTime = 0.3333333f;
			timeScale = 1f;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1024 by 768 here, while in Unity these follow the real window.
		/// </summary>
		public static int width { get; } = 1024;
		public static int height { get; } = 768;
	}

	// Llavor fixa: cada arrencada repeteix la mateixa seqüència
	public static class Random {
		private static System.Random rnd = new System.Random(1);

		internal static void Reset () { rnd = new System.Random(1); }

		public static float Range (float min, float max) { return min + (float)rnd.NextDouble() * (max - min); }
		public static int Range (int min, int max) { return max <= min ? min : rnd.Next(min, max); }
	}

	public static class PlayerPrefs {
		private static Dictionary<string, object> valors = new Dictionary<string, object>();
		private static string fitxer;

		internal static void Reset () { valors.Clear(); fitxer = null; }

		public static int GetInt (string key) { return GetInt(key, 0); }
		public static int GetInt (string key, int defaultValue) {
			object v;
			return valors.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}
		public static float GetFloat (string key) { return GetFloat(key, 0f); }
		public static float GetFloat (string key, float defaultValue) {
			object v;
			return valors.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}
		public static string GetString (string key, string defaultValue) {
			object v;
			return valors.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}
		public static void SetInt (string key, int value) { valors[key] = value; }
		public static void SetFloat (string key, float value) { valors[key] = value; }
		public static void SetString (string key, string value) { valors[key] = value; }
		public static void DeleteAll () { valors.Clear(); }

		// Fitxer: una línia per clau, "tipus\tclau\tvalor"
		public static void Load (string file) {
			fitxer = file;
			valors.Clear();
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]);
				if (p[0] == "i") valors[key] = int.Parse(p[2], CultureInfo.InvariantCulture);
				else if (p[0] == "f") valors[key] = float.Parse(p[2], CultureInfo.InvariantCulture);
				else valors[key] = Unescape(p[2]);
			}
		}

		public static void Save () {
			// Writes only once Load has named a file. Until then Save does nothing and the values
			// live only in memory, unlike Unity, which stores them on disk.
			if (fitxer == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in valors) {
				string tipus = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
					: kv.Value is int ? ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : Escape((string)kv.Value);
				sb.Append(tipus).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(v).Append('\n');
			}
			File.WriteAllText(fitxer, sb.ToString());
		}

		private static string Escape (string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
		private static string Unescape (string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) {
					i++;
					sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
				} else sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	public static class Resources {
		public static Object Load (string path) { return Engine.LoadAsset(path); }
	}

	public static class Debug {
		public static void Log (object message) { Engine.Report("print: " + message); }
	}

	public static class RenderSettings {
		public static Material skybox;
		public static Color ambientLight;
	}

	public static class Gizmos {
		public static Color color;
		public static void DrawWireSphere (Vector3 center, float radius) {}
	}
}
