// Stand-in for the Unity engine (UnityEngine and UnityEngine.UI): no renderer, no sound, no physics engine.
// It keeps a scene of GameObjects, calls the scripts' messages by name, and runs frames in game time
// (Engine.Frame) with coroutines, invokes, 2D triggers of overlapping boxes and input that the host sets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool Gone => destroyed;

		public static implicit operator bool(Object o) => o != null && !o.Gone;

		// Only GameObjects are instantiated: the copy gets its tag, position and components, live in the scene.
		public static T Instantiate<T>(T original) where T : Object {
			// The copy keeps the original's name, where Unity appends (Clone), and the original's
			// children are not copied; an original that is not a GameObject fails here, where
			// Unity also clones components.
			var src = original as GameObject;
			var copy = new GameObject(src.name) { tag = src.tag };
			copy.components.Clear();
			foreach (var c in src.components) {
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			Engine.objects.Add(copy);
			copy.live = true;
			Engine.Wake(copy);
			return copy as T;
		}

		public static void Destroy(Object o) {
			// Destruction takes effect at once, where Unity waits until the end of the frame; a
			// component passed here fails this cast, where Unity removes just that component.
			var g = (GameObject)o;
			if (g.destroyed) return;
			if (g.live && g.activeInHierarchy)
				foreach (var b in g.Behaviours) if (b.enabled) b.Send("OnDisable");
			g.destroyed = true;
			Engine.objects.Remove(g);
			Engine.routines.RemoveAll(r => r.owner.gameObject == g);
		}

		public static void DontDestroyOnLoad(Object o) => ((GameObject)o).kept = true;

		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public GameObject parent;
		internal bool live, kept;
		internal List<Component> components = new List<Component>();

		public GameObject(string name = null) {
			this.name = name;
			AddComponent<Transform>();
		}

		public bool activeSelf { get; private set; } = true;
		public bool activeInHierarchy => activeSelf && (parent == null || parent.activeInHierarchy);
		public Transform transform => (Transform)components[0];
		internal List<Behaviour> Behaviours => components.OfType<Behaviour>().ToList();

		public T AddComponent<T>() where T : Component, new() {
			// Unlike Unity, adding a component sends no Awake or OnEnable, even to an active
			// object already in the scene; Load and Wake send them.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// This search also returns components on inactive children, where Unity by default looks
		/// only at active ones.
		/// </summary>
		public T GetComponentInChildren<T>() where T : Component =>
			GetComponent<T>() ?? Engine.objects.Where(g => g.parent == this).Select(g => g.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (live && was != activeInHierarchy) Engine.Switch(this, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		internal override bool Gone => gameObject.destroyed;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component {
		bool on = true;
		internal bool awoken, started;

		public bool enabled {
			get { return on; }
			set {
				if (on == value) return;
				on = value;
				if (gameObject.live && gameObject.activeInHierarchy) Send(value ? "OnEnable" : "OnDisable");
			}
		}

		// A message goes to the method of that name, private or public, where the script has one; it returns what the method does.
		internal object Send(string message, params object[] args) =>
			GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);

		public void StartCoroutine(string methodName) => Engine.Run(this, (IEnumerator)Send(methodName), methodName);

		// As in Unity, only a coroutine started by that name stops.
		public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.tag == methodName);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.Run(this, Repeat(methodName, time, repeatRate), methodName);

		public void CancelInvoke(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.tag == methodName);

		IEnumerator Repeat(string methodName, float time, float repeatRate) {
			yield return new WaitForSeconds(time);
			while (true) {
				Send(methodName);
				yield return new WaitForSeconds(repeatRate);
			}
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	// The host's side of the engine: the scene, the levels it builds, and the frame step.
	public static class Engine {
		internal class Routine { public MonoBehaviour owner; public IEnumerator steps; public string tag; public float at; }

		public static List<GameObject> objects = new List<GameObject>();
		public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static List<Routine> routines = new List<Routine>();
		internal static float time, levelStart;
		internal static int pendingLevel = -1;
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		// Ends the run as a quit does (OnDisable everywhere), so that a new start begins from nothing.
		public static void Reset() {
			foreach (var g in objects.ToList()) Object.Destroy(g);
			routines.Clear();
			touching.Clear();
			time = levelStart = 0;
			pendingLevel = -1;
			Input.touch = Input.lifted = Input.back = false;
			Application.hasQuit = false;
		}

		// Destroys what is not kept and builds the level; its objects wake once it is fully built.
		public static void Load(int index) {
			foreach (var g in objects.Where(g => !g.kept).ToList()) Object.Destroy(g);
			levelStart = time;
			int first = objects.Count;
			levels[index]();
			var built = objects.Skip(first).ToList();
			foreach (var g in built) g.live = true;
			foreach (var g in built) if (g.activeInHierarchy) Wake(g);
		}

		internal static void Wake(GameObject g) {
			foreach (var b in g.Behaviours) {
				if (!b.awoken) {
					b.awoken = true;
					b.Send("Awake");
				}
				if (b.enabled) b.Send("OnEnable");
			}
		}

		internal static void Switch(GameObject g, bool on) {
			if (on) Wake(g);
			else foreach (var b in g.Behaviours) {
				if (b.enabled) b.Send("OnDisable");
				routines.RemoveAll(r => r.owner == b);
			}
			foreach (var child in objects.Where(c => c.parent == g && c.activeSelf).ToList()) Switch(child, on);
		}

		internal static void Run(MonoBehaviour owner, IEnumerator steps, string tag) {
			var r = new Routine { owner = owner, steps = steps, tag = tag };
			routines.Add(r);
			Step(r);
		}

		static void Step(Routine r) {
			if (r.steps.MoveNext()) r.at = time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0);
			else routines.Remove(r);
		}

		public static void Frame() {
			time += 1f / Application.targetFrameRate;
			var scripts = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
			foreach (var b in scripts) if (b && b.enabled && !b.started) {
				b.started = true;
				b.Send("Start");
			}
			foreach (var b in scripts) if (b && b.enabled && b.started && b.gameObject.activeInHierarchy) b.Send("Update");
			foreach (var r in routines.ToList()) if (routines.Contains(r) && time >= r.at) Step(r);

			var colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Collider2D>().ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (!a.Overlaps(b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (var s in a.gameObject.Behaviours) if (a && b) s.Send("OnTriggerEnter2D", b);
					foreach (var s in b.gameObject.Behaviours) if (a && b) s.Send("OnTriggerEnter2D", a);
				}
			touching = now;

			Input.lifted = Input.back = false;
			if (pendingLevel >= 0) {
				int index = pendingLevel;
				pendingLevel = -1;
				Load(index);
			}
		}
	}

	public static class Application {
		public static int targetFrameRate = 60;
		public static bool hasQuit;

		public static void LoadLevel(int index) => Engine.pendingLevel = index;
		public static void OpenURL(string url) => Debug.Log("open " + url);
		public static void Quit() => hasQuit = true;
	}

	public static class Time {
		public static float timeSinceLevelLoad => Engine.time - Engine.levelStart;
	}

	// Set by the host: touch while the screen is held, lifted and back for one frame.
	public static class Input {
		public static bool touch, lifted, back;

		/// <summary>
		/// The button number is ignored here, and GetKeyDown below ignores its key: every button
		/// reads the one touch flag, where Unity tells buttons and keys apart.
		/// </summary>
		public static bool GetMouseButton(int button) => touch;
		public static bool GetMouseButtonUp(int button) => lifted;
		public static bool GetKeyDown(KeyCode key) => back;
	}

	public enum KeyCode { Escape }

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	// Kept as key=value lines in the file that the host names.
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static string path {
			get { return file; }
			set {
				file = value;
				values = File.Exists(value) ? File.ReadLines(value).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out int v) ? v : defaultValue;

		public static void SetInt(string key, int value) {
			// Each SetInt rewrites the whole file at once, where Unity holds changes in memory
			// until Save or quit.
			values[key] = value;
			File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
		}
	}

	public static class Resources {
		public static T Load<T>(string path) where T : Object, new() =>
			File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png")) ? new T { name = Path.GetFileName(path) } : null;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 zero => new Vector3();
		public static Vector3 operator *(Vector3 v, float f) => new Vector3(v.x * f, v.y * f, v.z * f);
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color Lerp(Color from, Color to, float t) {
			t = Math.Clamp(t, 0, 1);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
		}
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class Transform : Component {
		public Vector3 position;

		public void Translate(Vector3 v) => position = new Vector3(position.x + v.x, position.y + v.y, position.z + v.z);
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public Color color = new Color(1, 1, 1, 1);
	}

	// No physics here: a body only wakes and sleeps, and falling is the scripts' own Translate.
	public class Rigidbody2D : Component {
		public void Sleep() { }
		public void WakeUp() { }
	}

	// A square trigger of side size around the object's position.
	public class Collider2D : Component {
		public float size = 1;

		internal bool Overlaps(Collider2D other) {
			Vector3 p = transform.position, q = other.transform.position;
			float reach = (size + other.size) / 2;
			return Math.Abs(p.x - q.x) < reach && Math.Abs(p.y - q.y) < reach;
		}
	}

	// No sound here: a clip that would play is printed.
	public class AudioSource : Component {
		public void PlayOneShot(AudioClip clip) {
			if (gameObject.activeInHierarchy) Debug.Log("sound " + clip.name);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("sound " + clip.name);
	}

	// No Android device here: each call prints the class, method and arguments; what comes back stands for
	// the Java object, and a static string field is its qualified name.
	public class AndroidJavaObject {
		protected string className;

		public AndroidJavaObject(string className, params object[] args) {
			this.className = className;
		}

		public override string ToString() => className;

		public void Call(string methodName, params object[] args) => Print(methodName, args);

		public T Call<T>(string methodName, params object[] args) {
			Print(methodName, args);
			return Plain<T>(className + "." + methodName + "()");
		}

		public void CallStatic(string methodName, params object[] args) => Print(methodName, args);

		public T GetStatic<T>(string fieldName) => Plain<T>(className + "." + fieldName);

		void Print(string methodName, object[] args) => Debug.Log(className + "." + methodName + "(" + string.Join(", ", args) + ")");

		static T Plain<T>(string name) => (T)(typeof(T) == typeof(string) ? name : (object)new AndroidJavaObject(name));
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
	}
}
