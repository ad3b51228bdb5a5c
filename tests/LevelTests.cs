/*
 * Plays level scene 1 the way the host would, by feeding held keys, mouse clicks and contact
 * messages through Host and Play and then advancing frames. Each test asserts on lives, text,
 * sounds, camera, prefs and load or quit state. Most tests start with Level, which runs
 * Play.Fresh, writes the prefs the menu would leave and loads scene 1. The static properties look
 * objects up again on every access, so after a reload they return the new scene's objects. Every
 * test ends by requiring Host.Errors to be empty, so any error logged during its frames fails it.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Level play: scene 1 of the start with Control on "BallMain" and MenuControlPause on the
// pause menu, played by keys, the mouse and contact handlers as the host would.
public class LevelTests
{
	/// <summary>
	/// Centre height of the main ball on the table. Every expected ball or preview point uses it as
	/// y, and respawns are expected 0.1 above it.
	/// </summary>
	const float BallY = -0.75f;
	/// <summary>
	/// Cursor heights of the pause menu rows, top row first. The settings test expects index 4
	/// after four "s" presses, and the idle test expects index 0.
	/// </summary>
	static readonly float[] RowY = { 4.154052f, 3.386876f, 2.584792f, 1.101419f, 0.3840904f, -1.87127f };

	/// <summary>
	/// These are looked up on each access, not cached. That is what lets Assert.NotSame(control,
	/// Control) detect that the level was reloaded.
	/// </summary>
	static GameObject Ball { get { return GameObject.Find("BallMain"); } }
	static Rigidbody Body { get { return Ball.rigidbody; } }
	static Control Control { get { return Play.Get<Control>("BallMain"); } }
	/// <summary>
	/// Alpha of the HideQuad overlay's shared material. The tests read a drop as fading in and a
	/// rise of 0.3 or more as fading out before a load or quit.
	/// </summary>
	static float Fade { get { return Play.Get<Renderer>("HideQuad").sharedMaterial.color.a; } }

	// Level 1 as the menu leaves it: volumes, display settings and LEVCUR saved by the menu.
	static Control Level(int levcur = 1, int camup = 0)
	{
		Play.Fresh();
		PlayerPrefs.SetFloat("MUSV", 0.3f);
		PlayerPrefs.SetFloat("SFXV", 0.6f);
		PlayerPrefs.SetInt("LEVCUR", levcur);
		PlayerPrefs.SetInt("CAMUP", camup);
		// Saved reads the prefs file, so the values written here are saved before the scene starts
		// and reads them.
		PlayerPrefs.Save();
		QualitySettings.antiAliasing = 4;
		QualitySettings.vSyncCount = 1;
		Scenes.Register();
		Application.LoadLevel(1);
		// One frame runs the scene's start before the caller's first assertions, such as the lives
		// text already showing "6".
		Host.Frame();
		return Control;
	}

	// What the prefs file holds for the key.
	static string Saved(string key)
	{
		// Each prefs line is split on tabs, with field 0 as the key and field 2 as the stored
		// text, so AASAV is expected to read "8". SingleOrDefault gives null for an unwritten key
		// and throws if the key appears twice.
		return File.ReadAllLines(Play.Prefs).Select(l => l.Split('\t')).Where(p => p[0] == key).Select(p => p[2]).SingleOrDefault();
	}

	// Frames until every ball rests, then the frame that settles the turn.
	static void UntilRest()
	{
		// Runs up to 1000 frames while any "ball"-tagged object or the main ball is non-kinematic
		// and moving at 0.1 or more. Kinematic (fallen) balls are ignored. The extra frame
		// afterwards is the one the tests expect to change lives and show the popup.
		for (int i = 0; i < 1000 && GameObject.FindGameObjectsWithTag("ball").Append(Ball).Any(b => !b.rigidbody.isKinematic && b.rigidbody.velocity.magnitude >= 0.1f); i++) Host.Frame();
		Host.Frame();
	}

	// The heading of a flat direction in degrees, 0 along +z, 90 along +x.
	static float Heading(Vector3 v)
	{
		// Atan2(x, z) ignores y: (0, 0, 1) gives 0, (1, 0, 0) gives 90 and (-1, 0, 0) gives -90.
		return (float)(Math.Atan2(v.x, v.z) * 180 / Math.PI);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// Tolerance is 0.01 world units, and the message prints both vectors.
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", got " + actual);
	}

	/// <summary>
	/// LEVCUR 0 is expected to be saved as 1, while 5 stays 5. Over 50 frames the lives text alpha
	/// must drop by at least 0.05 and the overlay by at least 0.3.
	/// </summary>
	[Theory]
	[InlineData(0, 1)]
	[InlineData(5, 5)]
	public void StartShowsLivesFadesInAndRaisesLevcur(int levcur, int expectedLevcur)
	{
		Control control = Level(levcur);
		TextMesh lives = Play.Get<TextMesh>("livesText1");
		Assert.Equal("6", lives.text);
		Assert.Equal(45 - 25 - 0.01f, Play.Get<Renderer>("Plane_001").transform.position.y, 3);
		Assert.Equal(0.6f, control.SFXVol);
		Assert.Equal(expectedLevcur.ToString(), Saved("LEVCUR"));
		float shown = lives.color.a, dark = Fade;
		Host.Frames(50);
		Assert.InRange(lives.color.a, 0.85f, shown - 0.05f);
		Assert.InRange(Fade, 0.3f, dark - 0.3f);
		Assert.Empty(Host.Errors);
	}

	/// <summary>
	/// After 50 frames, d/right and a/left turn the aim to plus or minus 60 degrees, while s/down
	/// and w/up give only plus or minus 5. The aim point stays 7 units from the ball.
	/// </summary>
	[Theory]
	[InlineData("d", 60)]
	[InlineData("right", 60)]
	[InlineData("a", -60)]
	[InlineData("left", -60)]
	[InlineData("s", 5)]
	[InlineData("down", 5)]
	[InlineData("w", -5)]
	[InlineData("up", -5)]
	public void AimKeysTurnTheAimAroundTheBall(string key, float degrees)
	{
		Level();
		Play.Keys(key, 50);
		Vector3 aim = GameObject.Find("Aim").transform.position - Ball.transform.position;
		Assert.Equal(degrees, Heading(aim), 0);
		Assert.Equal(7, aim.magnitude, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PreviewLineRunsTwentyUnitsBouncingOffColliders()
	{
		Level();
		LineRenderer line = Play.Get<LineRenderer>("line");
		// nothing within 20 units straight ahead: one straight segment of 20
		Assert.Equal(new[] { new Vector3(75, BallY, -56), new Vector3(75, BallY, -36) }, line.GetPositions());
		// turned 60° right: off the mine's face, the right wall, and cut where 20 units run out
		Play.Keys("d", 50);
		// Four points give three segments: to the mine's face at z -52.4, to the right wall at x
		// 84, and on to the cut.
		Vector3[] points = line.GetPositions();
		Assert.Equal(4, points.Length);
		Near(new Vector3(75, BallY, -56), points[0]);
		Assert.Equal(-52.4f, points[1].z, 3);
		Assert.Equal(84, points[2].x, 3);
		// The three segment lengths must add up to 20, the same total as the unobstructed straight
		// line.
		Assert.Equal(20, Enumerable.Range(1, 3).Sum(i => Vector3.Distance(points[i - 1], points[i])), 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PreviewLineEndsAtAPocket()
	{
		Level();
		GameObject.Find("Pocket").transform.position = new Vector3(75, BallY, -45);
		// One frame lets the preview be redrawn for the moved pocket.
		Host.Frame();
		Assert.Equal(new[] { new Vector3(75, BallY, -56), new Vector3(75, BallY, -45.75f) }, Play.Get<LineRenderer>("line").GetPositions());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SpaceChargesTheBarAndReleaseShootsAtThatPower()
	{
		Level();
		Renderer bar = Play.Get<Renderer>("Plane_000");
		// Space is held for 30 frames. The power bar must be shown with a height between 0.1 and
		// 0.2.
		Host.Held.Add("space");
		Host.Frames(30);
		Assert.True(bar.enabled);
		float height = bar.transform.localScale.y;
		Assert.InRange(height, 0.1f, 0.2f);
		Host.Held.Clear();
		Host.Frame();
		float speed = Body.velocity.magnitude;
		Assert.Equal(0, Heading(Body.velocity), 1);
		// The bar height is tied to the shot speed as 0.03 + speed × 0.0316. For example, a speed
		// of 4 gives about 0.156.
		Assert.Equal(0.03f + speed * 0.0316f, bar.transform.localScale.y, 2);
		Assert.False(bar.enabled);
		AudioSource shot = Ball.GetComponent<AudioSource>();
		Assert.True(shot.isPlaying);
		// The shot sound volume is speed / 30 times the saved effects volume 0.6, so a speed of 15
		// would give 0.3.
		Assert.Equal(speed / 30 * 0.6f, shot.volume, 3);
		// The preview line's start alpha is expected to be 0 once the ball is shot.
		Assert.Equal(0, Play.Get<LineRenderer>("line").startColor.a);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ShotKeepsTheAimTakenAtThePress()
	{
		Level();
		Host.Held.Add("space");
		Host.Frame();
		// "d" is held together with space after the press. The aim turns to 30–40 degrees, but the
		// shot must still go along heading 0, the aim at the press.
		Play.Keys("space+d", 30);
		Assert.Equal(0, Heading(Body.velocity), 1);
		Assert.InRange(Heading(GameObject.Find("Aim").transform.position - Ball.transform.position), 30, 40);
		Assert.InRange(Body.velocity.magnitude, 3, 5);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PowerPastThirtyShootsWhileSpaceIsHeld()
	{
		Level();
		Host.Held.Add("space");
		// Space is never released. The loop waits up to 300 frames for the ball to move, and the
		// shot must fire on its own at a speed of just over 30.
		for (int i = 0; i < 300 && Body.velocity.magnitude == 0; i++) Host.Frame();
		Assert.InRange(Body.velocity.magnitude, 30, 30.2f);
		Assert.False(Play.Get<Renderer>("Plane_000").enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MissedTurnCostsALifeWithARedPopup()
	{
		Control control = Level();
		// A 5-frame tap gives a weak shot that pots nothing. Lives go 6 to 5, and the popup shows
		// "-1" in red.
		Play.Keys("space", 5);
		UntilRest();
		Assert.Equal(5, control.lives);
		Assert.Equal("5", Play.Get<TextMesh>("livesText1").text);
		TextMesh popup = Play.Get<TextMesh>("livesText2");
		Assert.Equal("-1", popup.text);
		Assert.True(popup.GetComponent<Renderer>().enabled);
		Assert.Equal(1, popup.color.r);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PottingEveryBallGivesLivesAndLoadsTheNextLevelAfterTwoSeconds()
	{
		Control control = Level();
		// Each tagged ball is sent into the pocket trigger and then dropped, as if potted, before
		// the main ball's shot ends the turn.
		foreach (GameObject ball in GameObject.FindGameObjectsWithTag("ball"))
		{
			Host.Send(GameObject.Find("Pocket"), "OnTriggerEnter", ball.GetComponent<Collider>());
			Play.Fall(ball);
		}
		Host.Frames(50);
		Play.Keys("space", 5);
		UntilRest();
		// After the turn, lives are expected at 8 with a green "+2" popup.
		Assert.Equal(8, control.lives);
		TextMesh popup = Play.Get<TextMesh>("livesText2");
		Assert.Equal("+2", popup.text);
		Assert.Equal(1, popup.color.g);
		float fade = Fade;
		// At 90 frames after the turn settles, the overlay has darkened but level 1 is still
		// loaded. Level 2 loads within 11 more frames.
		Host.Frames(90);
		Assert.InRange(Fade, fade + 0.3f, 1);
		Assert.Equal(1, Application.loadedLevel);
		Host.Frames(11);
		Assert.Equal(2, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LivesBelowOneRestartTheLevelRatherThanAdvance()
	{
		Control control = Level();
		// With one life, the missed turn leaves 0. After 101 frames, scene 1 is loaded again with
		// a new Control back at 6 lives.
		control.lives = 1;
		Play.Keys("space", 5);
		UntilRest();
		Assert.Equal("0", Play.Get<TextMesh>("livesText1").text);
		Host.Frames(101);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotSame(control, Control);
		Assert.Equal(6, Control.lives);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FallCostsTwoLivesAndPutsTheBallWhereItLastRested()
	{
		Control control = Level();
		Ball.transform.position = new Vector3(72, BallY, -50);
		// The frame at rest at (72, -50) makes that the spot the ball is expected to respawn at,
		// 0.1 above, after falling.
		Host.Frame();
		Play.Fall(Ball);
		Host.Frame();
		Assert.Equal(4, control.lives);
		Near(new Vector3(72, BallY + 0.1f, -50), Ball.transform.position);
		Assert.Equal(Vector3.zero, Body.velocity);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FallWithTilesInTheSceneLandsOnARemainingTileOrWhereItRestedWhenNoneIsLeft()
	{
		Control control = Level();
		// With plitiInScene set, a fall is expected to put the ball on a tile that is still
		// present, 0.5 above Plita2.
		control.plitiInScene = true;
		Ball.transform.position = new Vector3(74, BallY, -61);
		Host.Send(Ball, "OnCollisionExit", new Collision(GameObject.Find("Plita1")));
		Play.Fall(Ball);
		Host.Frame();
		Assert.Equal(4, control.lives);
		Near(GameObject.Find("Plita2").transform.position + new Vector3(0, 0.5f, 0), Ball.transform.position);
		// The ball is moved back to the start and given a frame there before Plita2 is left. Its
		// next fall is expected to land 0.1 above that spot, costing lives 4 to 2.
		Ball.transform.position = new Vector3(75, BallY, -56);
		Host.Frame();
		Host.Send(Ball, "OnCollisionExit", new Collision(GameObject.Find("Plita2")));
		Play.Fall(Ball);
		Host.Frame();
		Assert.Equal(2, control.lives);
		Near(new Vector3(75, BallY + 0.1f, -56), Ball.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BallLightRisesThenFadesBelowDecLtAndFastInATrigger()
	{
		Level();
		Light light = Ball.GetComponent<Light>();
		// After 50 frames the light has risen to between 0.4 and 0.6.
		Host.Frames(50);
		float lit = light.intensity;
		Assert.InRange(lit, 0.4f, 0.6f);
		Ball.transform.position = new Vector3(75, -3, -56);
		Host.Frame();
		// Below the decLt height (y -3), each frame multiplies the intensity by 1 - 0.02 × 0.7 =
		// 0.986.
		Assert.Equal(lit * (1 - 0.02f * 0.7f), light.intensity, 4);
		Ball.transform.position = new Vector3(75, BallY, -56);
		Host.Send(GameObject.Find("Teleport1"), "OnTriggerEnter", Ball.GetComponent<Collider>());
		lit = light.intensity;
		Host.Frame();
		// Inside a teleport trigger the per-frame factor is 1 - 0.02 × 3 = 0.94.
		Assert.Equal(lit * (1 - 0.02f * 3), light.intensity, 4);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EscapeTapPausesAndAnotherResumes()
	{
		Control control = Level();
		Camera cam = Camera.main;
		Color background = cam.backgroundColor;
		// A tap pauses the game. It stops time, moves the camera to (20, 1, -10) looking along +z
		// with field of view 60, turns fog off, clears to black and draws pauseTex.
		Play.Keys("escape");
		Assert.True(control.pause);
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(new Vector3(20, 1, -10), cam.transform.position);
		Near(new Vector3(0, 0, 1), cam.transform.forward);
		Assert.Equal(60, cam.fieldOfView);
		Assert.False(RenderSettings.fog);
		Assert.Equal(Color.black, cam.backgroundColor);
		Assert.Contains(Host.Drawn, d => d.What == "pauseTex");
		// A second tap must restore the play camera exactly: (75, 45, -50), looking down, field of
		// view 40, fog on and the original background.
		Play.Keys("escape");
		Assert.False(control.pause);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new Vector3(75, 45, -50), cam.transform.position);
		Near(new Vector3(0, -1, 0), cam.transform.forward);
		Assert.Equal(40, cam.fieldOfView);
		Assert.True(RenderSettings.fog);
		Assert.Equal(background, cam.backgroundColor);
		Assert.DoesNotContain(Host.Drawn, d => d.What == "pauseTex");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseMenuIgnoresKeysUntilPaused()
	{
		Level();
		// These keys come before the pause and must leave the cursor on the top row and the
		// resolution at 1024x768.
		Play.Keys("s");
		Play.Keys("d");
		Play.Keys("escape");
		Host.Frames(10);
		Assert.Equal(RowY[0], GameObject.Find("Cursor").transform.position.y, 3);
		Assert.Equal("1024x768", Play.Get<TextMesh>("ResolutionText").text);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void PauseMenuRowsChangeSettingsAndEscapeSavesThemForControl()
	{
		Control control = Level();
		// Frames 100 and 40 let the menu settle before checks. The cursor and selectors are
		// compared to two places only.
		Host.Frames(100);
		Play.Keys("escape");
		foreach (string key in new[] { "d", "s", "d", "s", "d", "s", "d", "s", "a" }) Play.Keys(key);
		Assert.Equal("1280x720", Play.Get<TextMesh>("ResolutionText").text);
		Assert.Equal("35", Play.Get<TextMesh>("MusicVolText").text);
		Assert.Equal("55", Play.Get<TextMesh>("SFXVolText").text);
		Assert.All(GameObject.Find("MusicPlayer").GetComponent<MusicScr>().m, m => Assert.Equal(0.35f, m.volume, 3));
		Host.Frames(40);
		Assert.Equal(RowY[4], GameObject.Find("Cursor").transform.position.y, 2);
		Assert.Equal(23.71703f, GameObject.Find("CursorAA").transform.position.x, 2);
		Assert.Equal(22.16733f, GameObject.Find("CursorVS").transform.position.x, 2);
		// SFXV still holds 0.6 while the menu is open. The settings are expected in the prefs file
		// only after escape.
		Assert.Equal("0.6", Saved("SFXV"));
		Play.Keys("escape");
		Assert.False(control.pause);
		Assert.Equal(0.55f, control.SFXVol, 3);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(8, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.Equal(0.35f, float.Parse(Saved("MUSV"), System.Globalization.CultureInfo.InvariantCulture), 3);
		Assert.Equal(0.55f, float.Parse(Saved("SFXV"), System.Globalization.CultureInfo.InvariantCulture), 3);
		Assert.Equal("8", Saved("AASAV"));
		Assert.Equal("0", Saved("VSSAV"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void VolumesNeverSavedStayFullInThePauseMenuAndForControl()
	{
		// Play.Scene skips Level, so no volumes are written. The test expects full volume (1,
		// shown as "100"), and 1 is saved on leaving the pause.
		Play.Scene(1);
		Assert.Equal(1, Control.SFXVol);
		Play.Keys("escape");
		Assert.Equal("100", Play.Get<TextMesh>("MusicVolText").text);
		Assert.Equal("100", Play.Get<TextMesh>("SFXVolText").text);
		Play.Keys("escape");
		Assert.Equal(1, Control.SFXVol);
		Assert.Equal("1", Saved("MUSV"));
		Assert.Equal("1", Saved("SFXV"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void PauseMenuQuitsBySpaceOnTheLastRowOrAClick(bool click)
	{
		Level();
		Play.Keys("escape");
		if (click)
		{
			// A click at screen point (181, 112) is expected to request a quit.
			Host.Mouse = new Vector3(181, 112, 0);
			Host.MouseButton = true;
			Host.Frame();
		}
		else
		{
			// "w" from the top row is expected to reach the quit row. It must not quit by itself;
			// only space there does.
			Play.Keys("w");
			Assert.False(Host.QuitAsked);
			Play.Keys("space");
		}
		Assert.True(Host.QuitAsked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HoldingRASecondFadesOutAndReloadsTheLevel()
	{
		Control control = Level();
		Ball.transform.position = new Vector3(72, BallY, -50);
		// 55 frames is longer than a second of holding. The fade runs 90 frames with the same
		// Control, and the level reloads within 10 more frames, putting the ball back at the
		// start.
		Play.Keys("r", 55);
		float fade = Fade;
		Host.Frames(90);
		Assert.InRange(Fade, fade + 0.3f, 1);
		Assert.Same(control, Control);
		Host.Frames(10);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotSame(control, Control);
		Near(new Vector3(75, BallY, -56), Ball.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void HoldingEscapeASecondFadesOutAndQuits()
	{
		Control control = Level();
		// A long hold must not pause, because only a tap pauses. It fades out and requests a quit
		// after about 100 frames.
		Play.Keys("escape", 55);
		Assert.False(control.pause);
		float fade = Fade;
		Host.Frames(90);
		Assert.InRange(Fade, fade + 0.3f, 1);
		Assert.False(Host.QuitAsked);
		Host.Frames(10);
		Assert.True(Host.QuitAsked);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("r")]
	[InlineData("escape")]
	public void LettingGoWithinASecondCancels(string key)
	{
		Control control = Level();
		// 45 frames is under a second, so the hold is cancelled. An escape press may have paused,
		// so a tap unpauses before 200 frames confirm there is no reload, no quit and no fade.
		Play.Keys(key, 45);
		if (control.pause) Play.Keys("escape");
		Host.Frames(200);
		Assert.Same(control, Control);
		Assert.False(Host.QuitAsked);
		Assert.InRange(Fade, 0, 0.1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void F6RaisesAndF5LowersTheCameraSavedAndAppliedWhenTheLevelStarts()
	{
		Level();
		Play.Keys("f6");
		// Two f6 presses raise the camera from 45 to 53, and CAMUP is saved as 1.
		Play.Keys("f6");
		Assert.Equal(53, Camera.main.transform.position.y);
		Assert.Equal("1", Saved("CAMUP"));
		// Reloading without Level keeps the saved CAMUP. The raised height must survive both the
		// new start and a pause round trip.
		Application.LoadLevel(1);
		Host.Frame();
		Assert.Equal(53, Camera.main.transform.position.y);
		Play.Keys("escape");
		Play.Keys("escape");
		Assert.Equal(53, Camera.main.transform.position.y);
		Play.Keys("f5");
		Assert.Equal(45, Camera.main.transform.position.y);
		Assert.Equal("0", Saved("CAMUP"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MineContactExplodesAndKicksTheBallAtRandom()
	{
		Control control = Level();
		GameObject mine = GameObject.Find("Mine");
		// The mine is destroyed, an explosion is spawned 1 above the mine's spot (81, -52) with
		// the sound at the mine, and two lives are lost.
		Host.Send(Ball, "OnCollisionEnter", new Collision(mine));
		Host.Frame();
		Assert.DoesNotContain(mine, Host.Objects);
		Near(new Vector3(81, BallY + 1, -52), GameObject.Find("MineExp(Clone)").transform.position);
		AudioSource sound = Play.Get<AudioSource>("MineSnd");
		Assert.True(sound.isPlaying);
		Near(new Vector3(81, BallY, -52), sound.transform.position);
		Assert.Equal(4, control.lives);
		// Dividing by 0.98 undoes one frame's drag to recover the kick. Its x and z lie between
		// -10 and 9, and y is 0.
		Vector3 kick = Body.velocity / 0.98f;
		Assert.InRange(kick.x, -10.01f, 9.01f);
		Assert.InRange(kick.z, -10.01f, 9.01f);
		Assert.Equal(0, kick.y);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WallContactSoundsBySpeed()
	{
		Level();
		Body.velocity = new Vector3(15, 0, 0);
		Host.Send(Ball, "OnCollisionEnter", new Collision(GameObject.Find("WallRight")));
		AudioSource sound = Ball.transform.Find("CollideWithWallSnd").GetComponent<AudioSource>();
		Assert.True(sound.isPlaying);
		// A wall hit at speed 15 sounds at 15 / 30 × 0.6 = 0.3.
		Assert.Equal(15f / 30 * 0.6f, sound.volume, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LeavingATileWhileStandingOnAnotherBreaksIt()
	{
		Level();
		GameObject tile = GameObject.Find("Plita1");
		Ball.transform.position = new Vector3(72, BallY, -61);
		// Leaving Plita1 from x 72 must leave it tagged "plita" and constrained.
		Host.Send(Ball, "OnCollisionExit", new Collision(tile));
		Assert.Equal("plita", tile.tag);
		Assert.NotEqual(RigidbodyConstraints.None, tile.rigidbody.constraints);
		Ball.transform.position = new Vector3(74, BallY, -61);
		// Leaving from x 74 untags it and frees its constraints, so within 5 frames it starts to
		// turn.
		Host.Send(Ball, "OnCollisionExit", new Collision(tile));
		Assert.Equal("Untagged", tile.tag);
		Assert.Equal(RigidbodyConstraints.None, tile.rigidbody.constraints);
		Host.Frames(5);
		Assert.NotEqual(Quaternion.identity, tile.transform.rotation);
		Assert.Empty(Host.Errors);
	}
}
