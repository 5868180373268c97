// Stand-in for the Unity engine: only the members the scripts call, plus a few marked as the
// engine's part, which the example uses to build a scene and run its frames. No rendering,
// physics or sound: objects, components and their fields are kept and shown as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Destruction takes effect at once and accepts only a GameObject, which is cut off from
		/// the scene; Unity waits until the end of the frame and also destroys components.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject go = (GameObject)obj;
			go.transform.parent = null;
			Engine.roots.Remove(go.transform);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// The copy keeps the original's name, where Unity appends (Clone) to it.
			GameObject copy = ((GameObject)original).Copy(null);
			copy.transform.localPosition = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get; private set; } = true;
		internal List<Component> components = new List<Component>();

		// The engine's part: a new object at the root of the scene.
		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			transform.parent = null;
		}

		/// <summary>
		/// Only the flag changes; Unity also sends OnEnable or OnDisable to the object's scripts.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		// The engine's part.
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		// The engine's part: calls the method, private ones too, on each component that has it.
		public void SendMessage(string methodName, object value = null) {
			// A method name that no component has is ignored here; Unity by default logs an error
			// when no receiver is found.
			foreach (Component c in components.ToList()) {
				c.Call(methodName, value);
			}
		}

		public static GameObject Find(string name) {
			string[] path = name.Split('/');
			return Engine.Active().FirstOrDefault(go => {
				Transform t = go.transform;
				for (int i = path.Length - 1; i >= 0; i--, t = t.parent) {
					if (t == null || t.gameObject.name != path[i]) {
						return false;
					}
				}
				return true;
			});
		}

		internal GameObject Copy(Transform parent) {
			GameObject copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			foreach (Component c in components) {
				copy.components.Add(c.CopyTo(copy));
			}
			foreach (Transform child in transform.children.ToList()) {
				child.gameObject.Copy(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		internal object Call(string methodName, object value = null) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}

		internal Component CopyTo(GameObject go) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = go;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation;
		// The engine's part: the children, in order.
		public List<Transform> children = new List<Transform>();
		Transform up;

		public Transform parent {
			get { return up; }
			set {
				(up == null ? Engine.roots : up.children).Remove(this);
				up = value;
				(up == null ? Engine.roots : up.children).Add(this);
			}
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine(string methodName) {
			Engine.Resume(this, (IEnumerator)Call(methodName));
		}

		public void StopAllCoroutines() {
			Engine.routines.RemoveAll(r => r.owner == this);
		}
	}

	public class Collider : Component {
	}

	public class AudioSource : Behaviour {
		public float volume = 1, pitch = 1;
	}

	public class Material : Object {
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
		}
	}

	public struct Quaternion {
		public Vector3 eulerAngles;

		public static Quaternion Euler(float x, float y, float z) {
			return new Quaternion { eulerAngles = new Vector3(x, y, z) };
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class AsyncOperation {
	}

	public static class RenderSettings {
		public static Material skybox;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class Time {
		public static float timeScale = 1;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Application {
		// The engine's part: the scene last asked for, for the example to load.
		public static string levelRequested;

		public static void LoadLevel(string name) { levelRequested = name; }

		public static AsyncOperation LoadLevelAsync(string name) {
			levelRequested = name;
			return new AsyncOperation();
		}

		public static void OpenURL(string url) { Console.WriteLine("open " + url); }
	}

	public static class PlayerPrefs {
		// Kept in memory, and in the file that PLAYERPREFS names, if any, as on a phone.
		static readonly string file = Environment.GetEnvironmentVariable("PLAYERPREFS");
		static readonly Dictionary<string, string> prefs = file != null && File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('\t', 2)).ToDictionary(kv => kv[0], kv => kv[1])
			: new Dictionary<string, string>();

		static void Set(string key, string value) {
			prefs[key] = value;
			Save();
		}

		static void Save() {
			if (file != null) {
				File.WriteAllLines(file, prefs.Select(p => p.Key + "\t" + p.Value));
			}
		}

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static void DeleteAll() {
			prefs.Clear();
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int i;
			return prefs.ContainsKey(key) && int.TryParse(prefs[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0) {
			float f;
			return prefs.ContainsKey(key) && float.TryParse(prefs[key], NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			return prefs.ContainsKey(key) ? prefs[key] : defaultValue;
		}
	}

	// The engine's part: the scene's root objects, game time, coroutines and the frame loop.
	public static class Engine {
		public const float frame = 1f / 64;
		public static List<Transform> roots = new List<Transform>();
		internal static List<Routine> routines = new List<Routine>();
		static float time;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public float due;
		}

		public static void Clear() {
			roots.Clear();
			routines.Clear();
			RenderSettings.skybox = null;
		}

		// Every object active in the hierarchy, parents before their children.
		public static IEnumerable<GameObject> Active() {
			Stack<Transform> todo = new Stack<Transform>(Enumerable.Reverse(roots));
			while (todo.Count > 0) {
				Transform t = todo.Pop();
				if (t.gameObject.activeSelf) {
					yield return t.gameObject;
					foreach (Transform child in Enumerable.Reverse(t.children)) {
						todo.Push(child);
					}
				}
			}
		}

		// Starts the scripts that have not started, then lets the seconds pass a frame at a time:
		// Update on every active script, then the coroutines that are due, in game time.
		public static void Run(float seconds) {
			for (;;) {
				List<MonoBehaviour> scripts = Active().SelectMany(go => go.components.OfType<MonoBehaviour>()).Where(s => s.enabled).ToList();
				foreach (MonoBehaviour s in scripts.Where(s => !s.started)) {
					s.started = true;
					// Awake and Start run back to back for each script in turn, so one script's
					// Start can come before another's Awake; Unity runs every Awake in the scene
					// before any Start.
					s.Call("Awake");
					s.Call("Start");
				}
				if (seconds <= 0) {
					return;
				}
				seconds -= frame;
				time += frame * Time.timeScale;
				foreach (MonoBehaviour s in scripts) {
					s.Call("Update");
				}
				foreach (Routine r in routines.Where(r => r.due <= time && scripts.Contains(r.owner)).ToList()) {
					if (routines.Remove(r)) {
						Resume(r.owner, r.body);
					}
				}
			}
		}

		internal static void Resume(MonoBehaviour owner, IEnumerator body) {
			if (body.MoveNext()) {
				WaitForSeconds wait = body.Current as WaitForSeconds;
				routines.Add(new Routine { owner = owner, body = body, due = time + (wait == null ? 0 : wait.seconds) });
			}
		}
	}
}
