using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

// The game's scenes, built in code (there are no scene files): 0 the main menu, 1 a level, 2 the last level.
// Each builder makes the objects that the scripts of that scene look up, with the fields a scene would set.
// Textures and audio clips are blank placeholders.
public static class Scenes
{
	const float MenuZ = 7.489243f;  // the menu's plane, in front of the camera at z 0
	const float PauseZ = -2.968522f; // the pause menu's plane, in front of the pause view at z -10
	const float BallY = -0.75f;      // height of the balls' centres; the table top is at -1.25
	const int BallLayer = 8;         // balls and mines, which MinerScr keeps new mines away from
	static readonly float[] MainY = { 1.108704f, 0.1706339f, -0.7361211f };
	static readonly float[] RowY = { 4.154052f, 3.386876f, 2.584792f, 1.101419f, 0.3840904f, -1.87127f, -2.638582f };
	static readonly float[] AAX = { 20.3423f, 21.49049f, 22.63549f, 23.71703f };
	static Transform mineExp; // the level's explosion prefab, made by Common

	public static void Register(Type menuType = null, Type controlType = null, Type optionsType = null)
	{
		Host.Scenes[0] = () => Menu(menuType ?? typeof(MenuControl), optionsType);
		Host.Scenes[1] = () => Level(controlType ?? typeof(Control));
		Host.Scenes[2] = LastLevel;
	}

	// Scene 0. The camera looks down +z from (0, 1, 0); the menu moves it to x 20 for the options and to
	// y -20 / -40 for the level picker / "press any key". With MenuControl1 the options highlight carries
	// optionsType (MenuControlOptions1 by default, or MenuControlOptions).
	public static void Menu(Type menuType, Type optionsType = null)
	{
		Camera(0, 1, 0, 0, 60);
		if (GameObject.Find("MusicPlayer") == null) MusicPlayer(); // one kept from before stays
		string[] main = { "Play", "Options", "Quit" };
		for (int i = 0; i < 3; i++) Item("MMCP" + i, 0.06f, MainY[i], MenuZ, 3.5f, main[i]);
		Options(MenuZ, false);
		Item("GMCP0", 0.06f, -20.9236f, MenuZ, 5, "Start");
		Item("GMCP1", 0.06f, -21.85108f, MenuZ, 5, "Back");
		Text("LevelLabel", 0, -19, MenuZ, "Level");
		Item("GMDL", -1.5f, -19.8f, MenuZ, 0.8f, "<");
		Text("CurLevText", 0, -19.8f, MenuZ, "");
		Item("GMIL", 1.5f, -19.8f, MenuZ, 0.8f, ">");
		Obj("Mini", 0, -17.8f, MenuZ + 0.3f, 30, 1.5f, 0.1f).AddComponent<Renderer>();
		Text("PressAnyKey", 0, -40, MenuZ, "Press any key");
		GameObject cur = Obj("Cursor", 0.06f, MainY[0], MenuZ + 0.2f, 4, 0.8f, 0.1f);
		cur.AddComponent<Renderer>();
		Set(Add(cur, menuType), "curtex", Tex("curtex"));
		if (menuType == typeof(MenuControl1))
		{
			GameObject opt = Obj("CursorOptions", 17.68134f, RowY[0], MenuZ + 0.2f, 5.3f, 0.8f, 0.1f);
			opt.AddComponent<Renderer>();
			Add(opt, optionsType ?? typeof(MenuControlOptions1));
		}
	}

	// Scene 1: a table with the main ball "BallMain" carrying controlType, other balls, walls, a pocket and
	// one each of the level pieces. The pieces that look up Control on "BallMain" (BallScript, the pause
	// menu, GlazScr, the teleports, the cube maker, MineSndScr) and the pocket script (it needs BallScript)
	// go in only with Control; with an older controller the other balls are plain tagged bodies.
	public static void Level(Type controlType)
	{
		bool full = controlType == typeof(Control);
		RenderSettings.fog = true; // the level's fog, which the pause view turns off
		GameObject ball = Common(controlType, full);
		for (int i = 0; i < 2; i++)
		{
			GameObject b = Box("Ball" + (i + 1), i == 0 ? 71 : 79, BallY, i == 0 ? -45 : -62, 1, 1, 1, "ball");
			b.AddComponent<Rigidbody>().drag = 1;
			b.layer = BallLayer;
			if (!full) continue;
			Light lt = b.AddComponent<Light>();
			lt.intensity = 1;
			lt.range = 3;
			Sound(b, "ballHit", 0.5f);
			Sound(Child(b, "CollideWithWallSnd"), "wallHit", 0.5f);
			b.AddComponent<BallScript>().mineExp = mineExp;
		}
		if (controlType == typeof(Control1) || controlType == typeof(Control2))
		{
			for (int i = 1; i <= 20; i++) Obj("PointShotLine" + i, 75, BallY, -56, 0.2f, 0.2f, 0.2f).AddComponent<Renderer>();
			Obj("arrow", 75, BallY, -55, 0.3f, 0.1f, 1).AddComponent<Renderer>();
		}
		// pieces that work with any controller
		Box("StopRayBlock", 70, BallY, -52, 1, 2, 3, "StopRay").AddComponent<Rigidbody>().drag = 1;
		Box("Cog", 69, BallY, -40, 2, 1, 2).AddComponent<CogScr>().spd = 90;
		Box("CubeIn19", 68.5f, BallY, -57, 1, 1, 1).AddComponent<CubeIn19Scr>().spd = 30;
		Obj("Ventilator", 75, 3, -36, 3, 0.2f, 0.5f).AddComponent<VentilatorScr>().spd = 90;
		Transform mine = MinePrefab().transform;
		MinerScr miner = Obj("Miner", 75, 5, -50).AddComponent<MinerScr>();
		miner.mine = mine;
		miner.maxMine = 1;
		miner.mk = new LayerMask { value = 1 << BallLayer };
		MineMakerScr maker = Box("MineMaker", 83, BallY, -64, 1.5f, 1, 1.5f).AddComponent<MineMakerScr>();
		maker.mine = mine;
		Box("PlitiDestroyer", 75, -4, -50, 40, 1, 50).AddComponent<PlitiDestroyerScr>();
		FollowTransform shadow = Obj("BallShadow", 75, -1.2f, -56, 1, 0.05f, 1).AddComponent<FollowTransform>();
		shadow.gameObject.AddComponent<Renderer>();
		shadow.targetTransform = ball.transform;
		GameObject tilt = Box("TiltBall", 90, BallY, -50, 1, 1, 1);
		tilt.AddComponent<Rigidbody>().drag = 1;
		tilt.AddComponent<RollABall>().speed = 300;
		GameObject water = Obj("WaterPlane", 75, -1.25f, -50, 18, 0.01f, 32);
		GameObject mirror = Obj("MirrorCamera", 75, 20, -50);
		mirror.transform.rotation = Quaternion.Euler(90, 0, 0);
		mirror.AddComponent<Camera>();
		mirror.AddComponent<ObliqueNear>().plane = water.transform;
		GameObject psl = Box("ProbeBall", 72, BallY, -36, 1, 1, 1);
		psl.AddComponent<Rigidbody>();
		psl.AddComponent<PointShotLineScr>().spd = 5;
		if (!full) return;
		// pieces that look up Control on "BallMain"
		Sound(Obj("GlazSnd", 70, BallY, -63), "glaz", 0.5f);
		Box("Glaz", 70, BallY, -63, 1, 3, 1).AddComponent<GlazScr>();
		Sound(Obj("CubeSnd", 75, BallY, -50), "cube", 0.5f);
		GameObject cube = Box("Cube", 0, 40, 0, 1, 1, 1);
		cube.SetActive(false);
		cube.AddComponent<Rigidbody>();
		cube.AddComponent<CubeSndScr>();
		GameObject cubeMaker = Box("CubeMaker", 82.5f, BallY, -58, 1.5f, 1, 1.5f);
		Light cl = cubeMaker.AddComponent<Light>();
		cl.intensity = 1;
		cl.range = 5;
		cubeMaker.AddComponent<CubeLev10MakerScr>().cube = cube.transform;
		GameObject.Find("MineSnd").AddComponent<MineSndScr>();
		GameObject pad1 = Pad("Teleport1", 68, -65), pad2 = Pad("Teleport2", 82.5f, -35.5f);
		OtherBallsScrTeleport1 t1 = pad1.AddComponent<OtherBallsScrTeleport1>(), t2 = pad2.AddComponent<OtherBallsScrTeleport1>();
		t1.releasePoint = pad2.transform;
		t1.releaseDir = new Vector3(0, 0, -5);
		t2.releasePoint = pad1.transform;
		t2.releaseDir = new Vector3(0, 0, 5);
		// the pause menu, seen from the pause view (20, 1, -10)
		Obj("PauseMenu", 20.82064f, 1.045304f, PauseZ);
		Options(PauseZ, true);
		GameObject cur = Obj("Cursor", 17.68134f, RowY[0], PauseZ + 0.2f, 5.3f, 0.8f, 0.1f);
		cur.AddComponent<Renderer>();
		cur.AddComponent<MenuControlPause>().curtex = Tex("curtex");
	}

	// Scene 2: the last level, ControlLastLev on "BallMain" (no other balls: it counts none).
	public static void LastLevel()
	{
		Common(typeof(ControlLastLev), true);
	}

	// What every level has: camera, music (when not kept from the menu), table, walls, pocket, a mine, two
	// breaking tiles, the aim, preview line, power bar, lives texts, planes, fade quad, mine sound and
	// explosion, and "BallMain" with the controller. Returns the main ball.
	static GameObject Common(Type controlType, bool pocketScript)
	{
		Camera(75, 45, -50, 90, 40);
		if (GameObject.Find("MusicPlayer") == null) MusicPlayer();
		Box("Table", 75, -1.75f, -50, 18, 1, 32);
		Box("WallLeft", 65.5f, BallY, -50, 1, 2, 34, "stolStenka");
		Box("WallRight", 84.5f, BallY, -50, 1, 2, 34, "stolStenka");
		Box("WallFront", 75, BallY, -66.5f, 20, 2, 1, "stolStenka");
		Box("WallBack", 75, BallY, -33.5f, 20, 2, 1, "stolStenka");
		GameObject pocket = Box("Pocket", 66.75f, BallY, -34.75f, 1.5f, 1, 1.5f, "lunka");
		if (pocketScript) pocket.AddComponent<OtherBallsScr>();
		Box("Mine", 81, BallY, -52, 0.8f, 0.3f, 0.8f).layer = BallLayer;
		for (int i = 0; i < 2; i++)
		{
			GameObject tile = Box("Plita" + (i + 1), 72 + 2 * i, -1.74f, -61, 2, 1, 2, "plita");
			tile.layer = 13;
			tile.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll; // held in place until the ball breaks it
		}
		Obj("Aim", 75, BallY, -49, 0.3f, 0.3f, 0.3f).AddComponent<Renderer>();
		Obj("line", 75, BallY, -56).AddComponent<LineRenderer>();
		Obj("Plane_000", 80, 20, -53, 0.3f, 0.03f, 1).AddComponent<Renderer>().enabled = false;
		Obj("Plane_001", 80, 20, -53, 0.3f, 1, 1).AddComponent<Renderer>().enabled = false;
		Text("livesText1", 73.6f, BallY, -55.6f, "");
		Text("livesText2", 73.6f, BallY, -55.6f, ""); // the change popup, empty until a turn changes the lives
		Obj("NearPlane", 75, -5, -50);
		Obj("NearPlaneDecLt", 75, -2, -50);
		Obj("HideQuad", 75, 44, -50, 30, 0.01f, 30).AddComponent<Renderer>();
		Sound(Obj("MineSnd", 81, BallY, -52), "mine", 1.5f);
		GameObject exp = Obj("MineExp", 0, 0, 0);
		exp.SetActive(false);
		Light el = exp.AddComponent<Light>();
		el.intensity = 8;
		el.range = 10;
		exp.AddComponent<MineExpScr>();
		mineExp = exp.transform;
		GameObject ball = Box("BallMain", 75, BallY, -56, 1, 1, 1, "ballMain");
		ball.layer = BallLayer;
		ball.AddComponent<Rigidbody>().drag = 1;
		Light lt = ball.AddComponent<Light>();
		lt.intensity = 1;
		lt.range = 4;
		Sound(ball, "shot", 0.5f);
		Sound(Child(ball, "CollideWithWallSnd"), "wallHit", 0.5f);
		Component ctl = Add(ball, controlType);
		Set(ctl, "mineExp", exp.transform);
		Set(ctl, "pauseTex", Tex("pauseTex"));
		return ball;
	}

	// The options page (x 14.5 .. 24.6 at height 1) on the plane z: rows OMCP0-6 (0-5 in the pause menu,
	// whose row 5 quits), their buttons, value texts and the AA / vsync cursors.
	static void Options(float z, bool pause)
	{
		string[] rows = { "Resolution", "Anti-aliasing", "Vertical sync", "Music volume", "Effects volume", pause ? "Quit" : "OK", "Back" };
		for (int i = 0; i < (pause ? 6 : 7); i++) Item("OMCP" + i, 16.5f, RowY[i], z, 4, rows[i]);
		Item("OMDR", 19.8f, RowY[0], z, 0.8f, "<");
		Text("ResolutionText", 22, RowY[0], z, "");
		Item("OMIR", 24.2f, RowY[0], z, 0.8f, ">");
		string[] aa = { "Off", "2x", "4x", "8x" };
		for (int i = 0; i < 4; i++) Item("OMAA" + i, AAX[i], RowY[1], z, 1, aa[i]);
		Item("OMVS0", 20.34395f, RowY[2], z, 1.5f, "On");
		Item("OMVS1", 22.16733f, RowY[2], z, 1.5f, "Off");
		Item("OMMVD", 19.8f, RowY[3], z, 0.8f, "-");
		Text("MusicVolText", 22, RowY[3], z, "");
		Item("OMMVI", 24.2f, RowY[3], z, 0.8f, "+");
		Item("OMSVD", 19.8f, RowY[4], z, 0.8f, "-");
		Text("SFXVolText", 22, RowY[4], z, "");
		Item("OMSVI", 24.2f, RowY[4], z, 0.8f, "+");
		Obj("CursorAA", AAX[0], RowY[1], z + 0.2f, 1.1f, 0.8f, 0.1f).AddComponent<Renderer>();
		Obj("CursorVS", 20.34395f, RowY[2], z + 0.2f, 1.6f, 0.8f, 0.1f).AddComponent<Renderer>();
	}

	// "MusicPlayer": MusicScr with five blank tracks of a few seconds and the help line shown by F1.
	static void MusicPlayer()
	{
		GameObject go = Obj("MusicPlayer", 0, 0, 0);
		AudioSource[] m = new AudioSource[5];
		for (int i = 0; i < 5; i++) m[i] = Sound(go, "track" + i, 3 + i % 3);
		MusicScr ms = go.AddComponent<MusicScr>();
		ms.m = m;
		ms.tx = "W/S or mouse: choose  A/D: change  Space/click: select  Esc: back, pause (hold: quit)  "
			+ "aim A/D fast, W/S fine  Space: charge and shoot  R (hold): restart  F5/F6: camera  N: next track  F1: this help";
		ms.st = new GUIStyle();
	}

	static void Camera(float x, float y, float z, float pitch, float fov)
	{
		GameObject go = Obj("Main Camera", x, y, z);
		go.transform.rotation = Quaternion.Euler(pitch, 0, 0);
		go.tag = "MainCamera";
		go.AddComponent<Camera>().fieldOfView = fov;
	}

	// A teleport pad: a flat box at the balls' height (a ball released there sits on the table), with a light
	// and a child with particles.
	static GameObject Pad(string name, float x, float z)
	{
		GameObject pad = Box(name, x, BallY, z, 1.5f, 0.2f, 1.5f);
		Light lt = pad.AddComponent<Light>();
		lt.intensity = 2;
		lt.range = 3;
		Child(pad, "Particles").AddComponent<ParticleSystem>();
		return pad;
	}

	// An inactive "Mine" (a prefab): a box that fades in with MineScr.
	static GameObject MinePrefab()
	{
		GameObject mine = Box("Mine", 0, -0.7349637f, 0, 0.8f, 0.3f, 0.8f);
		mine.layer = BallLayer;
		mine.SetActive(false);
		mine.AddComponent<MineScr>();
		return mine;
	}

	static GameObject Obj(string name, float x, float y, float z, float sx = 1, float sy = 1, float sz = 1)
	{
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		go.transform.localScale = new Vector3(sx, sy, sz);
		return go;
	}

	// A visible box that rays hit.
	static GameObject Box(string name, float x, float y, float z, float sx, float sy, float sz, string tag = null)
	{
		GameObject go = Obj(name, x, y, z, sx, sy, sz);
		go.AddComponent<Renderer>();
		go.AddComponent<Collider>();
		if (tag != null) go.tag = tag;
		return go;
	}

	// A clickable menu entry: a box of the given width showing its label.
	static void Item(string name, float x, float y, float z, float width, string label)
	{
		GameObject go = Box(name, x, y, z, width, 0.7f, 0.2f);
		go.AddComponent<TextMesh>().text = label;
	}

	static TextMesh Text(string name, float x, float y, float z, string text)
	{
		GameObject go = Obj(name, x, y, z);
		go.AddComponent<Renderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		return t;
	}

	static GameObject Child(GameObject parent, string name)
	{
		Vector3 p = parent.transform.position;
		GameObject go = Obj(name, p.x, p.y, p.z);
		go.transform.parent = parent.transform;
		return go;
	}

	static AudioSource Sound(GameObject go, string clip, float length)
	{
		AudioSource a = go.AddComponent<AudioSource>();
		a.clip = new AudioClip(clip, length);
		return a;
	}

	static Texture Tex(string name)
	{
		Texture t = new Texture();
		t.name = name;
		return t;
	}

	// AddComponent<T>() for a type known at run time.
	static Component Add(GameObject go, Type type)
	{
		MethodInfo m = typeof(GameObject).GetMethods().First(x => x.Name == "AddComponent" && x.IsGenericMethodDefinition && x.GetParameters().Length == 0);
		try { return (Component)m.MakeGenericMethod(type).Invoke(go, null); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	// Sets a public field the scene would set, where the component has it.
	static void Set(object o, string field, object value)
	{
		FieldInfo f = o.GetType().GetField(field);
		if (f != null) f.SetValue(o, value);
	}
}
