using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The start: registers the scenes, loads the main menu and plays it on lines read from standard input.
//   KEYS [N]   hold the keys (Unity names joined by +, - for none) for N frames (default 1), then release for a frame
//   mouse X Y  move the mouse there (pixels, y up) and run a frame
//   click X Y  move there, press button 0 for a frame, release for a frame
// After each line it prints what a player would see, and the music track heard. Arguments may name older
// versions to play instead, e.g. `-- MenuControl1 MenuControlOptions Control3`.
public static class Program
{
	static int errorsShown;

	public static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Type menu = null, control = null, options = null;
		foreach (string a in args)
		{
			Type t = typeof(Control).Assembly.GetType(a);
			if (t == null) { Console.WriteLine("no script " + a); return; }
			if (a.StartsWith("MenuControlOptions")) options = t; else if (a.StartsWith("Menu")) menu = t; else control = t;
		}
		Scenes.Register(menu, control, options);
		Host.Reset("prefs.txt");
		Application.LoadLevel(0);
		Step();
		Show();
		string line;
		while (!Host.QuitAsked && (line = Console.ReadLine()) != null)
		{
			string[] p = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			float x = 0, y = 0;
			int n = 1;
			if (p.Length == 0) continue;
			if ((p[0] == "mouse" || p[0] == "click") && p.Length == 3 && float.TryParse(p[1], out x) && float.TryParse(p[2], out y))
			{
				Host.Mouse = new Vector3(x, y, 0);
				if (p[0] == "click") Host.MouseButton = true;
				Step();
				if (p[0] == "click") { Host.MouseButton = false; Step(); }
			}
			else if (p.Length == 1 || (p.Length == 2 && int.TryParse(p[1], out n)))
			{
				if (p[0] != "-") foreach (string k in p[0].Split('+')) Host.Held.Add(k);
				for (int i = 0; i < n && !Host.QuitAsked; i++) Step();
				Host.Held.Clear();
				Step();
			}
			else
			{
				Console.WriteLine("? " + line.Trim() + "   (KEYS [N] | mouse X Y | click X Y)");
				continue;
			}
			Console.WriteLine("> " + line.Trim());
			Show();
		}
		if (Host.QuitAsked) Console.WriteLine("quit");
	}

	// One frame, then any new errors.
	static void Step()
	{
		if (Host.QuitAsked) return;
		Host.Frame();
		for (; errorsShown < Host.Errors.Count; errorsShown++) Console.WriteLine("error: " + Host.Errors[errorsShown].Split('\n')[0]);
	}

	static void Show()
	{
		Camera cam = Camera.main;
		List<GameObject> live = Host.Objects.Where(o => o.activeSelf).ToList();
		Console.WriteLine("scene " + Application.loadedLevel + (Time.timeScale != 1 ? "  timeScale " + Time.timeScale : ""));
		List<string> texts = new List<string>();
		foreach (GameObject o in live)
		{
			TextMesh t = o.GetComponent<TextMesh>();
			Renderer r = o.GetComponent<Renderer>();
			if (t != null && r != null && r.enabled && !string.IsNullOrEmpty(t.text) && InView(cam, o.transform.position))
				texts.Add(o.name + "=" + t.text);
		}
		if (texts.Count > 0) Console.WriteLine("  texts: " + string.Join("  ", texts));
		if (Host.Drawn.Count > 0)
			Console.WriteLine("  drawn: " + string.Join("  ", Host.Drawn.Select(d => d.What + "@(" + d.Rect.x + "," + d.Rect.y + ")")));
		MusicScr music = live.Select(o => o.GetComponent<MusicScr>()).FirstOrDefault(m => m != null);
		if (music != null && music.m != null)
			foreach (AudioSource track in music.m.Where(a => a != null && a.isPlaying)) Console.WriteLine("  music: " + track.clip.name + " at " + track.volume.ToString("0.00"));
		if (cam != null) Console.WriteLine("  camera " + cam.transform.position);
		List<string> cursors = live.Where(o => o.name.StartsWith("Cursor") && InView(cam, o.transform.position))
			.Select(o => o.name + " " + o.transform.position).ToList();
		if (cursors.Count > 0) Console.WriteLine("  highlight: " + string.Join("  ", cursors));
		List<GameObject> balls = live.Where(o => o.name == "BallMain" || o.tag == "ball").ToList();
		if (balls.Count > 0)
			Console.WriteLine("  balls: " + string.Join("  ", balls.Select(b => b.name + " " + b.transform.position
				+ (b.GetComponent<Rigidbody>() != null ? " v " + b.GetComponent<Rigidbody>().velocity.magnitude.ToString("0.0") : ""))));
		GameObject line = live.FirstOrDefault(o => o.name == "line");
		LineRenderer lr = line == null ? null : line.GetComponent<LineRenderer>();
		if (lr != null && lr.enabled && lr.startColor.a > 0 && lr.GetPositions().Length > 0) Console.WriteLine("  line: " + string.Join(" ", lr.GetPositions().Select(v => v.ToString())));
		List<string> dots = live.Where(o => o.name.StartsWith("PointShotLine") && o.GetComponent<Renderer>() != null && o.GetComponent<Renderer>().enabled)
			.Select(o => o.transform.position.ToString()).ToList();
		if (dots.Count > 0) Console.WriteLine("  dots: " + string.Join(" ", dots));
	}

	// Whether a point is inside the camera's view (perspective, vertical fieldOfView, screen aspect).
	static bool InView(Camera cam, Vector3 p)
	{
		if (cam == null) return false;
		Vector3 v = cam.worldToCameraMatrix.MultiplyPoint(p); // the camera looks along -z here
		float h = -v.z * (float)Math.Tan(cam.fieldOfView * Math.PI / 360), w = h * Screen.width / Screen.height;
		return -v.z > 0.3f && Math.Abs(v.y) <= h && Math.Abs(v.x) <= w;
	}
}
