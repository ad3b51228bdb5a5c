// Stand-in for the Unity engine: the host side (not an engine API). The scene table, the frame loop that
// sends the scripts' messages, the keys, mouse and tilt fed in, the prefs file, what OnGUI drew and the
// errors the scripts raised.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		public const float FixedStep = 0.02f;

		public struct DrawnItem
		{
			public string What;
			public Rect Rect;
		}

		internal class Pending
		{
			public MonoBehaviour target;
			public string method;
			public float due, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static float time;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
		public static readonly HashSet<string> Held = new HashSet<string>();
		public static Vector3 Mouse;
		public static bool MouseButton;
		public static Vector3 Tilt;
		public static readonly List<DrawnItem> Drawn = new List<DrawnItem>();
		public static readonly List<string> Errors = new List<string>();
		public static bool QuitAsked;
		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		// A fresh start: no objects, time 0, timeScale 1, nothing held, the default display and settings, prefs read anew from prefsPath.
		public static void Reset(string prefsPath)
		{
			objects.Clear(); destroyQueue.Clear(); invokes.Clear(); Held.Clear(); Drawn.Clear(); Errors.Clear();
			Input.last.Clear(); Input.lastMouse = Mouse = Tilt = Vector3.zero; Input.lastButton = MouseButton = false;
			time = 0; Time.realtimeSinceStartup = 0; Time.timeScale = 1;
			QuitAsked = false; Application.pendingLevel = -1; Application.loadedLevel = 0;
			PlayerPrefs.path = prefsPath; PlayerPrefs.values = null;
			Screen.SetResolution(1024, 768, true); Screen.showCursor = true;
			QualitySettings.antiAliasing = QualitySettings.vSyncCount = 0; RenderSettings.fog = false;
		}

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		public static void Frame()
		{
			if (Application.pendingLevel >= 0) Load();
			// Real time advances by exactly one fixed step of 0.02 s each frame here, unlike
			// Unity, where realtimeSinceStartup follows the wall clock.
			Time.realtimeSinceStartup += FixedStep;
			time += Time.deltaTime;
			foreach (MonoBehaviour b in Behaviours(false))
				if (!b.started) { b.started = true; Call(b, "Start"); }
			// FixedUpdate and the physics step run exactly once per frame here, unlike Unity,
			// which runs them zero or more times a frame to keep pace with elapsed time.
			if (Time.timeScale > 0)
			{
				Send("FixedUpdate");
				foreach (GameObject go in objects.ToArray())
					if (go.activeInHierarchy && go.rigidbody != null) go.rigidbody.Step();
			}
			Send("Update");
			RunInvokes();
			Send("LateUpdate");
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.GetComponent<Camera>() != null) Call(b, "OnPreCull");
			Drawn.Clear();
			Send("OnGUI");
			foreach (Object o in destroyQueue.ToArray()) Remove(o);
			destroyQueue.Clear();
			Input.last = new HashSet<string>(Held);
			Input.lastMouse = Mouse;
			Input.lastButton = MouseButton;
		}

		// Calls message on every behaviour of target that has it, as a contact or SendMessage would.
		public static void Send(GameObject target, string message, object arg)
		{
			foreach (Component c in target.components.ToArray())
				if (c is MonoBehaviour b) Call(b, message, arg);
		}

		static void Load()
		{
			int n = Application.pendingLevel;
			Application.pendingLevel = -1;
			Action build;
			if (!Scenes.TryGetValue(n, out build))
			{
				Error("Application.LoadLevel: no scene with build index " + n);
				return;
			}
			foreach (GameObject go in objects.ToArray())
				if (!Kept(go)) Remove(go);
			Application.loadedLevel = n;
			build();
		}

		static bool Kept(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
				if (t.gameObject.keep) return true;
			return false;
		}

		static void Remove(Object o)
		{
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
				go.destroyed = true;
				objects.Remove(go);
				invokes.RemoveAll(p => p.target.gameObject == go);
			}
			else if (o is Component c)
			{
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				invokes.RemoveAll(p => p.target == c);
			}
		}

		static List<MonoBehaviour> Behaviours(bool startedOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour b && b.enabled && (b.started || !startedOnly)) list.Add(b);
			return list;
		}

		static void Send(string message)
		{
			foreach (MonoBehaviour b in Behaviours(true))
				if (b.enabled && !b.destroyed) Call(b, message);
		}

		static void RunInvokes()
		{
			foreach (Pending p in invokes.ToArray())
				while (p.due <= time + 1e-5f && invokes.Contains(p))
				{
					if (p.rate < 0) invokes.Remove(p);
					else p.due += p.rate > 0 ? p.rate : FixedStep;
					if (Method(p.target.GetType(), p.method, 0) == null)
					{
						Error(p.target.GetType().Name + ".Invoke: no method " + p.method);
						invokes.Remove(p);
					}
					else Call(p.target, p.method);
				}
		}

		internal static void Awake(MonoBehaviour b)
		{
			if (b.awoken) return;
			b.awoken = true;
			Call(b, "Awake");
		}

		// Awake for every behaviour of an object and its children that has not woken yet.
		internal static void Wake(GameObject go)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour b) Awake(b);
			foreach (Transform child in go.transform.children.ToArray()) Wake(child.gameObject);
		}

		// Instantiate's copy: the object and its children, component fields copied, and references inside
		// the copied hierarchy pointed at the copies.
		internal static GameObject Copy(GameObject source, Dictionary<object, object> map)
		{
			var copies = new List<Component>();
			GameObject copy = CopyTree(source, map, copies);
			foreach (Component c in copies)
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						object mapped;
						if (v != null && !(v is GameObject && f.Name == "owner") && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
					}
			return copy;
		}

		static GameObject CopyTree(GameObject source, Dictionary<object, object> map, List<Component> copies)
		{
			var go = new GameObject(source.name + (map.Count == 0 ? "(Clone)" : ""), true) { tag = source.tag, layer = source.layer };
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.position = source.transform.position;
			go.transform.rotation = source.transform.rotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				// Every instance field is copied here, private ones included, unlike Unity's
				// Instantiate, which copies only serialized fields and leaves the others at their
				// initial values.
				for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(n, f.GetValue(c));
				go.Attach(n);
				if (n is MonoBehaviour b) { b.awoken = false; b.started = false; }
				n.Cloned();
				map[c] = n;
				copies.Add(n);
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map, copies).transform.parent = go.transform;
			return go;
		}

		static MethodInfo Method(Type type, string name, int args)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name + args), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (candidate.Name == name && candidate.GetParameters().Length == args) { m = candidate; break; }
			return methods[(type, name + args)] = m;
		}

		static void Call(MonoBehaviour b, string message, params object[] args)
		{
			MethodInfo m = Method(b.GetType(), message, args.Length);
			if (m == null && args.Length > 0) { m = Method(b.GetType(), message, 0); args = new object[0]; }
			if (m == null) return;
			try { m.Invoke(b, args); }
			catch (TargetInvocationException e) { Error(b.GetType().Name + "." + message + ": " + e.InnerException); }
		}

		static void Error(string text)
		{
			Errors.Add(text);
			Console.Error.WriteLine(text);
		}
	}
}
