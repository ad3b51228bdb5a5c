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
}
