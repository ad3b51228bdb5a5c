using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the engine afresh on a temporary prefs file and plays the example's scenes as the host does.
static class Play
{
	public static string Prefs;

	public static void Fresh()
	{
		Prefs = Path.GetTempFileName();
		File.Delete(Prefs);
		Host.Reset(Prefs);
	}

	public static void Scene(int index, Type menu = null, Type control = null)
	{
		Fresh();
		Scenes.Register(menu, control);
		Application.LoadLevel(index);
		Host.Frame();
	}

	// Holds the keys (joined by +) for the frames, then lets them go for one frame.
	public static void Keys(string keys, int frames = 1)
	{
		foreach (string k in keys.Split('+')) Host.Held.Add(k);
		Host.Frames(frames);
		Host.Held.Clear();
		Host.Frame();
	}

	public static T Get<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	// The screen pixel whose ray from the menu camera (looking along +z) meets the item's centre.
	public static Vector3 Pixel(string item)
	{
		Camera cam = Camera.main;
		Vector3 p = GameObject.Find(item).transform.position - cam.transform.position;
		float t = (float)Math.Tan(cam.fieldOfView * Math.PI / 360);
		return new Vector3((p.x / p.z / t * Screen.height / Screen.width + 1) * Screen.width / 2, (p.y / p.z / t + 1) * Screen.height / 2, 0);
	}

	// A fall: the body below "NearPlane", moving down as a falling body does.
	public static void Fall(GameObject body)
	{
		body.transform.position = new Vector3(body.transform.position.x, -6, body.transform.position.z);
		body.rigidbody.velocity = new Vector3(0, -3, 0);
	}
}
