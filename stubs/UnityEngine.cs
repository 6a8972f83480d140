/* Stand-in for the Unity engine: only what the game's scripts call, plus Engine.Frame, the loop the host runs each frame. */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using static System.MathF;

namespace UnityEngine {
	public class Object {
		public string name;
		/// <summary>
		/// Removes the object at once and does nothing for a component; Unity destroys at the end
		/// of the frame and can destroy a single component.
		/// </summary>
		static public void Destroy (Object o) { Engine.objects.Remove(o as GameObject); }
		/// <summary>
		/// Copies only name, tag and radius into an active object with no scripts; Unity clones
		/// every component, keeps the active state and appends (Clone) to the name.
		/// </summary>
		static public GameObject Instantiate (GameObject o, Vector3 position, Quaternion rotation) {
			GameObject g = new GameObject(o.name) { tag = o.tag, radius = o.radius };
			g.transform.position = position;
			return g;
		}
	}

	public class GameObject : Object {
		public string tag;
		public bool active = true;
		public float radius;
		public Transform transform;
		internal List<Component> components = new();
		public GameObject (string name) { this.name = name; transform = AddComponent<Transform>(); Engine.objects.Add(this); }
		public GameObject gameObject => this;
		public void SetActive (bool value) { active = value; }
		public T AddComponent<T> () where T : Component, new() { T c = new T { gameObject = this }; components.Add(c); return c; }
		public T GetComponent<T> () => (T)(object)components.Find(c => c is T);
		public Component GetComponent (string type) => components.Find(c => c.GetType().Name == type);
		public Component GetComponentInChildren (Type type) => components.Find(type.IsInstanceOfType);
		static public GameObject Find (string name) => Engine.objects.Find(g => g.active && g.name == name);
		static public GameObject[] FindGameObjectsWithTag (string tag) => Engine.objects.FindAll(g => g.active && g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T> () => gameObject.GetComponent<T>();
		public Component GetComponent (string type) => gameObject.GetComponent(type);
	}

	public class MonoBehaviour : Component {
		internal bool started;
		/// <summary>
		/// Routines outlive their object until a level load; Unity stops them when the object is
		/// destroyed or deactivated.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) { Engine.Step(routine); }
	}

	public class RequireComponent : Attribute { public RequireComponent (Type type) {} }

	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation;
		/// <summary>
		/// Moves the position only; Unity also turns the rotation.
		/// </summary>
		public void RotateAround (Vector3 point, Vector3 axis, float angle) {
			Vector3 k = axis.normalized, v = position - point;
			float a = angle * PI / 180, d = k.x * v.x + k.y * v.y + k.z * v.z;
			Vector3 kv = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
			position = point + v * Cos(a) + kv * Sin(a) + k * (d * (1 - Cos(a)));
		}
	}
	public class RectTransform : Transform {}

	public struct Quaternion { static public Quaternion identity; }

	public struct Vector3 {
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		static public Vector3 up => new Vector3(0, 1, 0);
		public float magnitude => Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => this * (1 / magnitude);
		static public Vector3 operator + (Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		static public Vector3 operator - (Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		static public Vector3 operator * (Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		/* Directions on the arc, lengths on a line; parallel or opposite vectors: on a line */
		static public Vector3 Slerp (Vector3 a, Vector3 b, float t) {
			t = Math.Clamp(t, 0, 1);
			float ma = a.magnitude, mb = b.magnitude, w = Acos(Math.Clamp((a.x * b.x + a.y * b.y + a.z * b.z) / (ma * mb), -1, 1));
			if (float.IsNaN(w) || Sin(w) < 0.001f) return a + (b - a) * t;
			return (a * (Sin((1 - t) * w) / ma) + b * (Sin(t * w) / mb)) * ((ma + (mb - ma) * t) / Sin(w));
		}
	}

	public class Collision {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class AudioSource : Component {
		public bool isPlaying, paused;
		public void Play () { isPlaying = true; paused = false; }
		public void Stop () { isPlaying = paused = false; }
		public void Pause () { paused |= isPlaying; isPlaying = false; }
		public void UnPause () { isPlaying |= paused; paused = false; }
	}

	public class GUIText : Component {
		public string text;
		public int fontSize;
	}

	static public class Application {
		static public List<string> levels = new();
		static public Action<string> load;
		static public string loadedLevelName;
		static public int loadedLevel => levels.IndexOf(loadedLevelName);
		static public void LoadLevel (int index) { LoadLevel(levels[index]); }
		static public void LoadLevel (string name) {
			Engine.objects.Clear();
			Engine.routines.Clear();
			if (!levels.Contains(name)) levels.Add(name);
			loadedLevelName = name;
			load?.Invoke(name);
		}
	}

	static public class Time { static public float deltaTime = 0.02f, timeScale = 1, time; }
	static public class Screen { static public int width = 800, height = 600; }

	static public class Input {
		static public HashSet<string> keys = new();
		static public int touchCount;
		/// <summary>
		/// Unknown key names give false; Unity throws for them.
		/// </summary>
		static public bool GetKey (string name) => keys.Contains(name);
	}

	static public class Random {
		static System.Random random = new();
		static public int Range (int min, int max) => random.Next(min, max);
		static public float Range (float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	static public class Debug { static public void Log (object message) { Console.WriteLine(message); } }

	static public class PlayerPrefs {
		/// <summary>
		/// Kept in memory only; Unity stores them on disk.
		/// </summary>
		static Dictionary<string, object> prefs = new();
		static public int GetInt (string key) => prefs.GetValueOrDefault(key) as int? ?? 0;
		static public string GetString (string key) => prefs.GetValueOrDefault(key) as string ?? "";
		static public void SetInt (string key, int value) { prefs[key] = value; }
		static public void SetString (string key, string value) { prefs[key] = value; }
	}

	public class WWWForm {
		public Dictionary<string, string> fields = new();
		public void AddField (string name, string value) { fields[name] = value; }
		public void AddField (string name, int value) { fields[name] = value.ToString(); }
	}

	public class WWW {
		static HttpClient http = new();
		System.Threading.Tasks.Task<string> task;
		public string text => task.Result;
		public WWW (string url, WWWForm form) { task = http.PostAsync(url, new FormUrlEncodedContent(form.fields)).ContinueWith(t => t.Result.Content.ReadAsStringAsync().Result); }
	}

	/* One frame of the engine's loop: Start, FixedUpdate, collisions, time, coroutines */
	static public class Engine {
		static public List<GameObject> objects = new();
		static public List<(IEnumerator routine, float until)> routines = new();
		static HashSet<(GameObject, GameObject)> touching = new();

		static public void Step (IEnumerator routine) {
			if (routine.MoveNext()) routines.Add((routine, routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0));
		}

		static void Call (GameObject g, string method, params object[] args) {
			foreach (Component c in g.components.ToArray())
				if (c is MonoBehaviour b && g.active && (method != "Start" || !b.started)) {
					if (method == "Start") b.started = true;
					// Finds public methods only; Unity also calls private ones.
					c.GetType().GetMethod(method)?.Invoke(c, args);
				}
		}

		static public void Frame () {
			foreach (GameObject g in objects.ToArray()) Call(g, "Start");
			if (Time.timeScale > 0) {
				foreach (GameObject g in objects.ToArray()) Call(g, "FixedUpdate");
				List<GameObject> solid = objects.FindAll(g => g.active && g.radius > 0);
				foreach (GameObject a in solid)
					foreach (GameObject b in solid) {
						bool touch = a != b && (a.transform.position - b.transform.position).magnitude < a.radius + b.radius
							&& objects.Contains(a) && objects.Contains(b);
						if (!touch) touching.Remove((a, b));
						else if (touching.Add((a, b))) Call(a, "OnCollisionEnter", new Collision { gameObject = b });
					}
			}
			Time.time += Time.deltaTime * Time.timeScale;
			foreach (var r in routines.ToArray())
				if (Time.time >= r.until && routines.Remove(r)) Step(r.routine);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
		public int resizeTextMaxSize;
	}
}
