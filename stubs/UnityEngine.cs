// Stand-in for the Unity engine (UnityEngine): only the members that src/ and the start use.
// Objects, the scene's hierarchy, the player loop, coroutines, input, 2D raycasts and saved prefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		internal virtual Object CloneRaw () { return (Object)MemberwiseClone (); }

		/// <summary>Clones a GameObject's whole hierarchy; references inside it point at the clone's parts.</summary>
		public static T Instantiate<T> (T original) where T : Object
		{
			GameObject src = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<object, object> ();
			GameObject copy = src.CloneTree (null, map);
			foreach (var pair in map.ToList ())
				if (pair.Value is Component c)
					for (Type t = c.GetType (); t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue (c, Remap (f.GetValue (c), map));
			return (T)(original is GameObject ? (object)copy : map [original]);
		}

		/// <summary>Active objects, and the components of active objects, of that type.</summary>
		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return GameObject.all.Where (g => g.activeInHierarchy).SelectMany (g => new Object[] { g }.Concat (g.Components)).OfType<T> ().ToArray ();
		}

		static object Remap (object v, Dictionary<object, object> map)
		{
			if (v != null && map.TryGetValue (v, out object m))
				return m;
			if (v is Array a && a.Length > 0 && a.Cast<object> ().Any (e => e != null && map.ContainsKey (e))) {
				var n = (Array)a.Clone ();
				for (int i = 0; i < n.Length; i++)
					n.SetValue (Remap (n.GetValue (i), map), i);
				return n;
			}
			return v;
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject> ();
		readonly List<Component> components = new List<Component> ();
		bool active = true;
		public Transform transform { get; private set; }

		public GameObject (string name = "GameObject")
		{
			this.name = name;
			transform = AddComponent<RectTransform> ();
			all.Add (this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive (bool value) { active = value; }

		public T AddComponent<T> () where T : Component, new()
		{
			var c = new T ();
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () where T : class { return components.OfType<T> ().FirstOrDefault (); }
		public T GetComponentInParent<T> () where T : class { return GetComponent<T> () ?? transform.parent?.gameObject.GetComponentInParent<T> (); }
		internal IEnumerable<Component> Components { get { return components; } }

		public static GameObject Find (string name) { return all.FirstOrDefault (g => g.name == name && g.activeInHierarchy); }

		/// <summary>Calls the method of that name, with the value if it takes one, on each behaviour.</summary>
		public void SendMessage (string methodName, object value = null)
		{
			if (!activeInHierarchy)
				return;
			bool received = false;
			foreach (var c in components.ToList ()) {
				MethodInfo m = c.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m == null)
					continue;
				var ps = m.GetParameters ();
				m.Invoke (c, ps.Length == 0 ? null : new[] { value == null ? null : Convert.ChangeType (value, ps [0].ParameterType) });
				received = true;
			}
			if (!received)
				Debug.Log ("SendMessage " + methodName + " has no receiver!");
		}

		internal GameObject CloneTree (Transform parent, Dictionary<object, object> map)
		{
			var g = new GameObject (name) { active = active };
			g.components.Clear ();
			map [this] = g;
			foreach (var c in components) {
				var k = (Component)c.CloneRaw ();
				k.gameObject = g;
				g.components.Add (k);
				map [c] = k;
			}
			g.transform = (Transform)map [transform];
			g.transform.children = new List<Transform> ();
			g.transform.parentT = null;
			g.transform.SetParent (parent, false);
			foreach (var child in transform.children)
				child.gameObject.CloneTree (g.transform, map);
			return g;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			PlayerLoop.Resume (routine);
			return new Coroutine ();
		}
	}

	public class Coroutine { }
	public class WaitForEndOfFrame { }

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;

		public IEnumerator GetEnumerator () { return children.GetEnumerator (); }
		public Transform parent { get { return parentT; } }

		public void SetParent (Transform p, bool worldPositionStays)
		{
			Vector3 world = position;
			parentT?.children.Remove (this);
			parentT = p;
			p?.children.Add (this);
			if (worldPositionStays)
				position = world;
		}

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + localPosition; }
			set { localPosition = parentT == null ? value : value - parentT.position; }
		}
	}

	/// <summary>Every object's transform here is a RectTransform; its anchored position is the local one.</summary>
	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Rect rect { get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; } }
		public Vector2 anchoredPosition { get { return localPosition; } set { localPosition = value; } }
	}

	public struct Rect { public float width, height; }

	public struct Vector2
	{
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero { get { return new Vector2 (0, 0); } }

		public static Vector2 MoveTowards (Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			float dx = target.x - current.x, dy = target.y - current.y, d = (float)Math.Sqrt (dx * dx + dy * dy);
			return d <= maxDistanceDelta || d == 0 ? target : new Vector2 (current.x + dx / d * maxDistanceDelta, current.y + dy / d * maxDistanceDelta);
		}

		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static bool operator == (Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object o) { return o is Vector3 v && v == this; }
		public override int GetHashCode () { return x.GetHashCode () ^ y.GetHashCode (); }
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color (float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public static class Mathf
	{
		public static int FloorToInt (float f) { return (int)Math.Floor (f); }
	}

	public static class Random
	{
		internal static System.Random rng = new System.Random ();
		public static int Range (int min, int max) { return max <= min ? min : rng.Next (min, max); }
	}

	public static class Time
	{
		public static float time { get { return (float)PlayerLoop.now; } }
		public static float deltaTime { get { return PlayerLoop.frameStep; } }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
	}

	public static class Input
	{
		internal static bool down;
		public static Vector3 mousePosition;
		public static bool GetMouseButtonDown (int button) { return down && button == 0; }

		/// <summary>A touch at a screen point: down for the next frame only.</summary>
		public static void Tap (float x, float y)
		{
			mousePosition = new Vector3 (x, y, 0);
			down = true;
		}
	}

	/// <summary>An orthographic camera looking at the world from its position.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public int pixelWidth = 1920, pixelHeight = 1080;
		float Unit { get { return 2f * orthographicSize / pixelHeight; } }

		public Vector3 ScreenToWorldPoint (Vector3 p)
		{
			return transform.position + new Vector3 ((p.x - pixelWidth / 2f) * Unit, (p.y - pixelHeight / 2f) * Unit, 0);
		}

		public Vector3 WorldToScreenPoint (Vector3 p)
		{
			Vector3 d = p - transform.position;
			return new Vector3 (d.x / Unit + pixelWidth / 2f, d.y / Unit + pixelHeight / 2f, 0);
		}
	}

	public class Collider2D : Behaviour { }

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public static class Physics2D
	{
		/// <summary>With a zero direction: the active collider that contains the origin, if any.</summary>
		public static RaycastHit2D Raycast (Vector2 origin, Vector2 direction)
		{
			foreach (var g in GameObject.all.Where (g => g.activeInHierarchy)) {
				var c = g.GetComponent<CircleCollider2D> ();
				if (c == null || !c.enabled)
					continue;
				Vector3 d = (Vector3)origin - g.transform.position;
				if (d.x * d.x + d.y * d.y <= c.radius * c.radius)
					return new RaycastHit2D { collider = c };
			}
			return new RaycastHit2D ();
		}
	}

	public class ParticleSystem : Component
	{
		internal Color color;
		public MainModule main { get { return new MainModule { system = this }; } }

		public struct MainModule
		{
			internal ParticleSystem system;
			public Color startColor { get { return system.color; } set { system.color = value; } }
		}
	}

	public class Texture : Object { }
	public class Sprite : Object { }

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public enum RuntimePlatform { Android, IPhonePlayer, LinuxPlayer }

	public static class Application
	{
		public static bool quitRequested;
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "rainy-rhythm");
#if UNITY_IOS
		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
#else
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
#endif
		public static void Quit () { quitRequested = true; Debug.Log ("[Application] quit"); }
		public static void OpenURL (string url) { Debug.Log ("[Application] open " + url); }
	}

	/// <summary>Saved ints, kept as key=value lines in a file in Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;
		static string loadedFrom;
		static string FilePath { get { return Path.Combine (Application.persistentDataPath, "prefs.txt"); } }

		static Dictionary<string, int> Values {
			get {
				if (loadedFrom != FilePath) {
					loadedFrom = FilePath;
					values = File.Exists (FilePath) ? File.ReadAllLines (FilePath).Select (l => l.Split ('='))
						.ToDictionary (p => p [0], p => int.Parse (p [1])) : new Dictionary<string, int> ();
				}
				return values;
			}
		}

		public static bool HasKey (string key) { return Values.ContainsKey (key); }
		public static int GetInt (string key, int defaultValue = 0) { return Values.TryGetValue (key, out int v) ? v : defaultValue; }
		public static void SetInt (string key, int value) { Values [key] = value; }

		public static void Save ()
		{
			Directory.CreateDirectory (Application.persistentDataPath);
			File.WriteAllLines (FilePath, Values.Select (p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>The host's player loop: a fixed frame step, Start then Update on each active behaviour, coroutines.</summary>
	public static class PlayerLoop
	{
		public static float frameStep = 0.02f;
		internal static double now;
		internal static int frame;
		internal static int scenes;
		static List<(IEnumerator routine, object wait, double since)> waiting = new List<(IEnumerator, object, double)> ();
		static readonly Dictionary<Type, (MethodInfo start, MethodInfo update)> messages = new Dictionary<Type, (MethodInfo, MethodInfo)> ();

		/// <summary>Runs a routine up to its next yield; it goes on when what it waits for is there.</summary>
		internal static void Resume (IEnumerator routine)
		{
			if (routine.MoveNext ())
				waiting.Add ((routine, routine.Current, routine.Current is WaitForSeconds ? now : frame));
		}

		/// <summary>A new scene: no objects, no routines, the clock at zero.</summary>
		public static void Reset ()
		{
			GameObject.all.Clear ();
			waiting.Clear ();
			now = frame = 0;
			scenes++;
			Input.down = Application.quitRequested = false;
		}

		public static void Frame ()
		{
			if (WWW.downloading > 0)
				System.Threading.Thread.Sleep ((int)(frameStep * 1000));
			frame++;
			now += frameStep;
			foreach (var g in GameObject.all.ToList ())
				if (g.activeInHierarchy)
					foreach (var a in g.Components.OfType<AudioSource> ())
						a.Advance (frameStep);
			foreach (var g in GameObject.all.ToList ())
				foreach (var b in g.Components.OfType<MonoBehaviour> ().ToList ())
					if (b.enabled && g.activeInHierarchy)
						Call (b);
			Continue (w => !(w is WaitForEndOfFrame));
			Continue (w => w is WaitForEndOfFrame);
			Input.down = false;
		}

		static void Call (MonoBehaviour b)
		{
			Type t = b.GetType ();
			if (!messages.TryGetValue (t, out var m)) {
				var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				messages [t] = m = (t.GetMethod ("Start", flags, Type.EmptyTypes), t.GetMethod ("Update", flags, Type.EmptyTypes));
			}
			if (!b.started) {
				b.started = true;
				m.start?.Invoke (b, null);
			}
			m.update?.Invoke (b, null);
		}

		static void Continue (Func<object, bool> phase)
		{
			foreach (var w in waiting.ToList ()) {
				bool ready = w.wait is WaitForSeconds s ? now - w.since >= s.seconds - 1e-6
					: w.wait is WWW www ? www.isDone
					: w.wait is WaitForEndOfFrame || w.since < frame;
				if (phase (w.wait) && ready && waiting.Remove (w))
					Resume (w.routine);
			}
		}
	}
}
