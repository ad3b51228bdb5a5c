// Stand-in for the Unity engine: the static services (time, input, physics queries, application, screen, prefs, settings, GUI) that the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// This is a fixed step times timeScale, not the measured frame time that Unity reports.
		/// </summary>
		public static float deltaTime { get { return Host.FixedStep * timeScale; } }
		public static float timeScale { get; set; } = 1;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Input
	{
		internal static HashSet<string> last = new HashSet<string>();
		internal static Vector3 lastMouse;
		internal static bool lastButton;

		static string Name(KeyCode key)
		{
			switch (key)
			{
				case KeyCode.UpArrow: return "up";
				case KeyCode.DownArrow: return "down";
				case KeyCode.RightArrow: return "right";
				case KeyCode.LeftArrow: return "left";
				default: return key.ToString().ToLowerInvariant();
			}
		}

		public static bool GetKey(string name) { return Host.Held.Contains(name); }
		public static bool GetKey(KeyCode key) { return GetKey(Name(key)); }
		public static bool GetKeyDown(string name) { return Host.Held.Contains(name) && !last.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(Name(key)); }
		public static bool GetKeyUp(string name) { return !Host.Held.Contains(name) && last.Contains(name); }
		public static bool GetKeyUp(KeyCode key) { return GetKeyUp(Name(key)); }

		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return Host.Mouse.x - lastMouse.x;
			if (axisName == "Mouse Y") return Host.Mouse.y - lastMouse.y;
			// Every other axis, including keyboard axes, gives 0 here, whereas Unity reads the
			// axes set up in its Input Manager and throws for a name that is not set up.
			return 0;
		}

		/// <summary>
		/// Buttons other than 0 never report a press here, unlike in Unity.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Host.MouseButton && !lastButton; }
		public static Vector3 mousePosition { get { return Host.Mouse; } }
		public static Vector3 acceleration { get { return Host.Tilt; } }

		public static bool anyKeyDown
		{
			get
			{
				foreach (string k in Host.Held) if (!last.Contains(k)) return true;
				return GetMouseButtonDown(0);
			}
		}
	}

	public static class Physics
	{
		/// <summary>
		/// There is no layer mask, so every layer is tested, whereas Unity's default raycast mask
		/// skips the Ignore Raycast layer.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (GameObject go in Host.objects)
			{
				if (!go.activeInHierarchy) continue;
				Collider c = go.GetComponent<Collider>();
				if (c == null || !c.enabled) continue;
				Bounds b = c.bounds;
				if (Inside(b, ray.origin)) continue;
				float t; Vector3 normal;
				if (Enter(b, ray, out t, out normal) && t <= distance && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = ray.GetPoint(t), normal = normal, transform = go.transform, distance = t };
				}
			}
			return found;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance);
		}

		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			foreach (GameObject go in Host.objects)
			{
				Collider c = go.GetComponent<Collider>();
				if (c == null || !c.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				Bounds b = c.bounds;
				// The distance from the box is convex along the segment, so a ternary search finds its least.
				float lo = 0, hi = 1;
				for (int i = 0; i < 60; i++)
				{
					float m1 = lo + (hi - lo) / 3, m2 = hi - (hi - lo) / 3;
					if (BoxDistance(b, Vector3.Lerp(start, end, m1)) < BoxDistance(b, Vector3.Lerp(start, end, m2))) hi = m2; else lo = m1;
				}
				if (BoxDistance(b, Vector3.Lerp(start, end, lo)) <= radius) return true;
			}
			return false;
		}

		static float BoxDistance(Bounds b, Vector3 p)
		{
			Vector3 d = p - b.center, e = b.extents;
			return new Vector3(Math.Max(0, Math.Abs(d.x) - e.x), Math.Max(0, Math.Abs(d.y) - e.y), Math.Max(0, Math.Abs(d.z) - e.z)).magnitude;
		}

		static bool Inside(Bounds b, Vector3 p) { return BoxDistance(b, p) <= 1e-4f; }

		// Slab test: the distance at which the ray enters the box and the face it enters through.
		static bool Enter(Bounds b, Ray ray, out float tEnter, out Vector3 normal)
		{
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] min = { b.center.x - b.extents.x, b.center.y - b.extents.y, b.center.z - b.extents.z };
			float[] max = { b.center.x + b.extents.x, b.center.y + b.extents.y, b.center.z + b.extents.z };
			tEnter = float.NegativeInfinity;
			float tExit = float.PositiveInfinity;
			int axis = 0; float side = 0;
			normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f)
				{
					if (o[i] < min[i] || o[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
				float s = -1;
				if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
				if (t1 > tEnter) { tEnter = t1; axis = i; side = s; }
				tExit = Math.Min(tExit, t2);
			}
			if (tEnter > tExit || tEnter < 0) return false;
			float[] n = new float[3];
			n[axis] = side;
			normal = new Vector3(n[0], n[1], n[2]);
			return true;
		}
	}

	public static class Application
	{
		internal static int pendingLevel = -1;

		public static int loadedLevel { get; internal set; }
		public static void LoadLevel(int index) { pendingLevel = index; }
		public static void Quit() { Host.QuitAsked = true; }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
	}

	public static class Screen
	{
		/// <summary>
		/// This is a fixed list, not the display's supported modes that Unity reports.
		/// </summary>
		static readonly Resolution[] list =
		{
			new Resolution { width = 640, height = 480 }, new Resolution { width = 800, height = 600 },
			new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 720 },
			new Resolution { width = 1920, height = 1080 }
		};

		public static int width { get { return currentResolution.width; } }
		public static int height { get { return currentResolution.height; } }
		public static bool showCursor { get; set; } = true;
		public static Resolution[] resolutions { get { return (Resolution[])list.Clone(); } }
		public static Resolution currentResolution { get; internal set; } = list[2];

		/// <summary>
		/// The fullscreen argument is ignored here, while in Unity it also sets the fullscreen
		/// mode.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			currentResolution = new Resolution { width = width, height = height };
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> values;
		internal static string path;

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (path != null && File.Exists(path))
					foreach (string line in File.ReadAllLines(path))
					{
						string[] p = line.Split('\t');
						if (p.Length == 3) values[p[0]] = p[1] == "int" ? (object)int.Parse(p[2], CultureInfo.InvariantCulture) : float.Parse(p[2], CultureInfo.InvariantCulture);
					}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static int GetInt(string key) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : 0; }
		public static void SetInt(string key, int value) { Values[key] = value; }
		public static float GetFloat(string key) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : 0; }
		public static void SetFloat(string key, float value) { Values[key] = value; }

		public static void Save()
		{
			if (path == null) return;
			var lines = new List<string>();
			foreach (var kv in Values)
				lines.Add(kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t" + ((IFormattable)kv.Value).ToString(null, CultureInfo.InvariantCulture));
			File.WriteAllLines(path, lines);
		}
	}

	public static class QualitySettings
	{
		public static int antiAliasing { get; set; }
		public static int vSyncCount { get; set; }
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { Host.Drawn.Add(new Host.DrawnItem { What = text, Rect = position }); }
		/// <summary>
		/// The style is ignored here, while Unity draws the label with it.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { Label(position, image == null ? "(no texture)" : image.name); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { DrawTexture(position, image, scaleMode); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image, scaleMode); }
	}
}
