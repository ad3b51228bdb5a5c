/*
 * Drives each older level controller and menu version through a simulated engine and checks what a
 * player would see: ball velocity and position, lives, shown texts, fades, saved prefs and scene
 * changes. Every test starts by calling Level or Menu, which reset the engine with Play.Fresh,
 * register the type under test for its scene, load that scene and run one frame so Start has run.
 * The test then holds keys, sends collision messages or sets public fields by reflection, and
 * steps frames with Host. Most tests end by asserting that Host.Errors is empty, so an exception
 * inside the game code fails the test.
 */
using System;
using UnityEngine;
using Xunit;

// The last level (scene 2 with ControlLastLev) and the older versions: the older controllers
// played in the example's level scene, the older menus in its menu scene.
public class VersionTests
{
	/// <summary>
	/// The main ball's resting height in the level scene; BallStart is where falls and mines are
	/// expected to put it back.
	/// </summary>
	const float BallY = -0.75f;
	static readonly Vector3 BallStart = new Vector3(75, BallY, -56);
	// The aim after "a" held 40 frames (48° left of +z): toward the StopRay block.
	static readonly Vector3 TowardBlock = new Vector3(-(float)Math.Sin(48 * Math.PI / 180), 0, (float)Math.Cos(48 * Math.PI / 180));

	// The controllers that share a path, for the theories below.
	public static readonly TheoryData<Type> Control5To9 = new TheoryData<Type> { typeof(Control5), typeof(Control6), typeof(Control7), typeof(Control8), typeof(Control9) };
	/// <summary>
	/// The sets that include ControlLastLev load scene 2 for it; Control5To9 is for tests that rely
	/// on level 1 only, such as lives, restarts and pausing.
	/// </summary>
	public static readonly TheoryData<Type> Control5ToLastLevel = new TheoryData<Type> { typeof(Control5), typeof(Control6), typeof(Control7), typeof(Control8), typeof(Control9), typeof(ControlLastLev) };
	public static readonly TheoryData<Type> Control6ToLastLevel = new TheoryData<Type> { typeof(Control6), typeof(Control7), typeof(Control8), typeof(Control9), typeof(ControlLastLev) };

	// --- the controllers ---

	[Theory]
	[InlineData(typeof(Control1), 20, 0)]
	[InlineData(typeof(Control2), 20, 3)]
	[InlineData(typeof(Control3), 30, 3)]
	[InlineData(typeof(Control4), 30, 3)]
	[InlineData(typeof(Control5), 30, 3)]
	[InlineData(typeof(Control6), 30, 2)]
	[InlineData(typeof(Control7), 30, 2)]
	[InlineData(typeof(Control8), 30, 2)]
	[InlineData(typeof(Control9), 30, 2)]
	[InlineData(typeof(ControlLastLev), 30, 3)] // the last level has no block: off the left wall
	public void ChargedShotFliesAtTheAimTakenAtThePressAndFiresItselfAtTheCap(Type control, float cap, int linePoints)
	{
		// Level resets all engine state, so no key or object is left over from an earlier case.
		Level(control);
		Play.Keys("a", 40);
		// Control1 has no line; Control2-5 bounce it off the StopRay block, later versions end it there
		Assert.Equal(linePoints, Play.Get<LineRenderer>("line").GetPositions().Length);
		// Space is pressed one frame before "d" is held. The aim keeps turning after the press, so
		// the direction check further down only passes if the shot uses the aim taken at the
		// press.
		Host.Held.Add("space");
		Host.Frame();
		Host.Held.Add("d");
		Rigidbody ball = Play.Get<Rigidbody>("BallMain");
		// Space is never released, so the ball only moves once the charge reaches its cap and
		// fires by itself; the loop stops at the first frame with speed, or after 400 frames.
		for (int i = 0; i < 400 && ball.velocity.magnitude < 0.1f; i++) Host.Frame();
		// The upper bound allows the last charge step to overshoot the cap slightly.
		Assert.InRange(ball.velocity.magnitude, cap, cap + 0.3f);
		Near(TowardBlock, ball.velocity.normalized);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void Control1DotsHopHalfAUnitAndBounceOffTheBlock()
	{
		Level(typeof(Control1));
		Play.Keys("a", 40);
		// Dot n sits (n-1)·0.5 along the aim: dot 2 at 0.5 and dot 13 at 12·0.5 = 6.
		Near(BallStart + TowardBlock * 0.5f, Dot(2));
		Near(BallStart + TowardBlock * 6, Dot(13));
		// the 13th hop meets the block's face x 70.5 and turns back toward +x
		Vector3 back = new Vector3(-TowardBlock.x, 0, TowardBlock.z);
		// Dot 20 is six hops past dot 14, so it is 6·0.5 = 3 along the mirrored direction.
		Near(Dot(14) + back * 3, Dot(20));
		Assert.InRange(Dot(14).x, 70.5f, 71);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control1))]
	[InlineData(typeof(Control2))]
	public void DotsShowAtRestHideOnTheShotAndThePowerIsDrawn(Type control)
	{
		Level(control);
		Host.Held.Add("space");
		Host.Frames(10);
		float power;
		// After 10 frames of charging, a number above 0.5 is drawn at (10,10). TryParse skips any
		// other label drawn in that frame.
		Assert.Contains(Host.Drawn, d => d.Rect.x == 10 && d.Rect.y == 10 && float.TryParse(d.What, out power) && power > 0.5f);
		// The dots stay visible while the shot is charging and only hide once it is released.
		Assert.True(AllDotsShown(true));
		Host.Held.Clear();
		Host.Frame();
		Assert.True(Play.Get<Rigidbody>("BallMain").velocity.magnitude > 0.5f);
		Assert.True(AllDotsShown(false));
		// After 150 frames the ball has settled and the dots show again.
		Host.Frames(150);
		Assert.True(AllDotsShown(true));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control1))]
	[InlineData(typeof(Control2))]
	public void ArrowTurnsWithTheAimForEveryAimKey(Type control)
	{
		Level(control);
		// Each aim key is held in turn, so the check below covers a, s and w together.
		Play.Keys("a", 20);
		Play.Keys("s", 20);
		Play.Keys("w", 10);
		Vector3 ball = Play.Get<Transform>("BallMain").position;
		// Only directions from the ball are compared, so the arrow's distance from the ball does
		// not matter.
		Near((Play.Get<Transform>("Aim").position - ball).normalized, (Play.Get<Transform>("arrow").position - ball).normalized);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control))] // the level play's controller too
	[InlineData(typeof(Control3))]
	[InlineData(typeof(Control4))]
	[MemberData(nameof(Control5To9))]
	public void SpacePressedWhileABallRollsShootsNothingOnRelease(Type control)
	{
		Component ctl = Level(control);
		// Another ball rolls at the moment Space is pressed.
		Rigidbody other = Play.Get<Rigidbody>("Ball1");
		other.velocity = new Vector3(0, 0, 3);
		Host.Held.Add("space");
		Host.Frame();
		// The ball is stopped before the release, so only its state at the press can stop the
		// shot. Lives staying at 6 shows that no shot was counted.
		other.velocity = Vector3.zero;
		Play.Keys("space", 5);
		Host.Frames(50);
		Assert.Equal(0, Play.Get<Rigidbody>("BallMain").velocity.magnitude);
		Assert.Equal(6, Lives(ctl));
		Assert.Empty(Host.Errors);
	}

	// Nothing in an older level raises ballsIn (BallScript counts into Control only): it is public for
	// that, and each version compares it with the balls tagged "ball" it found at Start.
	[Theory]
	[InlineData(typeof(Control1), "ballsIn", 1)]
	[InlineData(typeof(Control2), "ballsIn", 1)]
	[InlineData(typeof(Control3), "ballsIn", 2)]
	[InlineData(typeof(Control3), "lives", 1)]
	[InlineData(typeof(Control4), "ballsIn", 2)]
	[InlineData(typeof(Control4), "lives", 1)]
	public void OlderLevelReloadsOrMovesOnAtOnceWhenAllBallsAreInOrTheLivesRunOut(Type control, string field, int level)
	{
		Component ctl = Level(control);
		GameObject ball = GameObject.Find("BallMain");
		Host.Frames(10);
		// Nothing reloads before the field changes.
		Assert.Same(ball, GameObject.Find("BallMain"));
		// ballsIn is set to the number of objects tagged "ball", so every ball counts as in; lives
		// is set to 0 instead.
		control.GetField(field).SetValue(ctl, field == "ballsIn" ? GameObject.FindGameObjectsWithTag("ball").Length : 0);
		Host.Frames(2);
		// For Control1 and Control2, level 1 means a reload of the same scene. Control3 and
		// Control4 move on to 2 when all balls are in and reload 1 when the lives run out.
		Assert.Equal(level, Application.loadedLevel);
		// A new BallMain shows the scene was really reloaded, even when the index did not change.
		Assert.NotSame(ball, GameObject.Find("BallMain"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control3))]
	[InlineData(typeof(Control4))]
	[MemberData(nameof(Control5To9))]
	public void MissedShotCostsALifeShownBesideTheBall(Type control)
	{
		Component ctl = Level(control);
		Assert.Equal("6", Shown("livesText1"));
		// A five-frame tap is too weak to sink a ball; 150 frames let it settle as a miss.
		Play.Keys("space", 5);
		Host.Frames(150);
		Assert.Equal(5, Lives(ctl));
		Assert.Equal("5", Shown("livesText1"));
		// The second text shows the change next to the count.
		Assert.Equal("-1", Shown("livesText2"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control5), true)]
	[InlineData(typeof(Control6), false)]
	[InlineData(typeof(Control7), true)]
	[InlineData(typeof(Control8), false)]
	[InlineData(typeof(Control9), true)]
	public void SettledShotFadesOutToTheNextLevelWhenAllAreInOrRestartsOnTheLastLife(Type control, bool allIn)
	{
		Component ctl = Level(control);
		// Either every ball already counts as in, or the next miss uses the last life.
		if (allIn) control.GetField("ballsIn").SetValue(ctl, GameObject.FindGameObjectsWithTag("ball").Length);
		else control.GetField("lives").SetValue(ctl, 1);
		GameObject ball = GameObject.Find("BallMain");
		Play.Keys("space", 5);
		Host.Frames(150);
		float shade = Shade();
		Host.Frames(30);
		// Shade rising over 30 frames means the fade has started, but the scene has not changed
		// yet.
		Assert.True(Shade() > shade);
		Assert.Same(ball, GameObject.Find("BallMain"));
		Host.Frames(80);
		// Scene 2 is the next level and scene 1 a restart.
		Assert.Equal(allIn ? 2 : 1, Application.loadedLevel);
		Assert.NotSame(ball, GameObject.Find("BallMain"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control3), 5, 3)]
	[InlineData(typeof(Control4), 5, 3)]
	[InlineData(typeof(Control5), 4, 0.1f)]
	[InlineData(typeof(Control6), 4, 0.1f)]
	[InlineData(typeof(Control7), 4, 0.1f)]
	[InlineData(typeof(Control8), 4, 0.1f)]
	[InlineData(typeof(Control9), 4, 0.1f)]
	public void FallCostsLivesAndPutsTheBallAboveWhereItRested(Type control, int livesLeft, float above)
	{
		Component ctl = Level(control);
		Fall();
		// Control3 and Control4 take one life (6 to 5); later versions take two (6 to 4).
		Assert.Equal(livesLeft, Lives(ctl));
		Rigidbody ball = Play.Get<Rigidbody>("BallMain");
		// Control3 and Control4 drop the ball 3 units above its rest point; later versions drop it
		// 0.1 above.
		Near(BallStart + new Vector3(0, above, 0), ball.position);
		Assert.Equal(0, ball.velocity.magnitude);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[MemberData(nameof(Control5To9))]
	public void FallWithEveryTileBrokenPutsTheBallAboveWhereItRested(Type control)
	{
		Component ctl = Level(control);
		// plitiInScene is set and the ball leaves both tiles, so every tile has been broken before
		// the fall.
		control.GetField("plitiInScene").SetValue(ctl, true);
		foreach (string tile in new[] { "Plita1", "Plita2" })
			Host.Send(GameObject.Find("BallMain"), "OnCollisionExit", new Collision(GameObject.Find(tile)));
		Fall();
		Assert.Equal(4, Lives(ctl));
		// The ball is placed at the same spot as when the tiles are still whole.
		Near(BallStart + new Vector3(0, 0.1f, 0), Play.Get<Rigidbody>("BallMain").position);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control4))]
	[MemberData(nameof(Control5ToLastLevel))]
	public void BallLightFadesOnceBelowNearPlaneDecLt(Type control)
	{
		Level(control);
		// After 100 frames the light has reached its resting brightness, which must lie between
		// 0.5 and 1.
		Host.Frames(100);
		Light light = Play.Get<Light>("BallMain");
		float lit = light.intensity;
		Assert.InRange(lit, 0.5f, 1);
		Rigidbody ball = Play.Get<Rigidbody>("BallMain");
		// The ball is put below the near plane and given downward speed, which is what starts the
		// fade.
		ball.position = new Vector3(75, -3, -56);
		ball.velocity = new Vector3(0, -1, 0);
		Host.Frames(40);
		// Within 40 frames the light must lose at least 30% of its brightness.
		Assert.InRange(light.intensity, 0, lit * 0.7f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LastLevelRecordsItselfAndAFallFadesOutAndQuits()
	{
		Component ctl = Level(typeof(ControlLastLev));
		// Frames are 0.02 s here, so 20 frames of Escape is 0.4 s, short of the one second needed
		// to quit.
		Play.Keys("escape", 20);
		Host.Frames(150);
		Assert.False(Host.QuitAsked); // Escape let go before 1 s
		Fall();
		float shade = Shade();
		// The fade takes longer than 75 frames but finishes within 105, and the quit follows it.
		Host.Frames(75);
		Assert.True(Shade() > shade);
		Assert.False(Host.QuitAsked);
		Host.Frames(30);
		Assert.True(Host.QuitAsked);
		// Falling on the last level costs no life.
		Assert.Equal(6, Lives(ctl));
		Assert.Empty(Host.Errors);
		ReadSavedPrefs();
		// LEVCUR was saved as 2 when the last level started.
		Assert.Equal(2, PlayerPrefs.GetInt("LEVCUR"));
	}

	[Theory]
	[MemberData(nameof(Control5ToLastLevel))]
	public void HoldingEscapeOneSecondFadesOutAndQuits(Type control)
	{
		Level(control);
		Host.Frames(100);
		// 55 frames at 0.02 s is 1.1 s, just past the one-second hold.
		Play.Keys("escape", 55);
		float shade = Shade();
		Host.Frames(50);
		Assert.True(Shade() > shade);
		Assert.False(Host.QuitAsked);
		Host.Frames(60);
		Assert.True(Host.QuitAsked);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[MemberData(nameof(Control5To9))]
	public void HoldingROneSecondRestartsTheLevel(Type control)
	{
		Level(control);
		GameObject ball = GameObject.Find("BallMain");
		// 40 frames is 0.8 s, too short to restart; the 55-frame hold below is 1.1 s.
		Play.Keys("r", 40);
		Host.Frames(150);
		Assert.Same(ball, GameObject.Find("BallMain"));
		Play.Keys("r", 55);
		Host.Frames(105);
		Assert.NotSame(ball, GameObject.Find("BallMain"));
		Assert.Equal(1, Application.loadedLevel);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control5), 75)] // Control5 only freezes time, the camera stays
	[InlineData(typeof(Control6), 20)]
	[InlineData(typeof(Control7), 20)]
	[InlineData(typeof(Control8), 20)]
	[InlineData(typeof(Control9), 20)]
	public void EscapeTapPausesAndASecondResumes(Type control, float pauseViewX)
	{
		Level(control);
		Transform cam = Camera.main.transform, aim = GameObject.Find("Aim").transform;
		Vector3 camAt = cam.position, aimAt = aim.position;
		// A one-frame tap of Escape pauses at once.
		Play.Keys("escape");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(pauseViewX, cam.position.x, 3);
		Assert.Contains(Host.Drawn, d => d.What == "pauseTex");
		// With time stopped, holding an aim key must leave the aim where it was.
		Play.Keys("d", 10);
		Near(aimAt, aim.position);
		Play.Keys("escape");
		Assert.Equal(1, Time.timeScale);
		// Resuming puts the camera back where it was before the pause.
		Near(camAt, cam.position);
		Assert.DoesNotContain(Host.Drawn, d => d.What == "pauseTex");
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[MemberData(nameof(Control6ToLastLevel))]
	public void MineBlowsUpCostsTwoLivesAndKicksTheBall(Type control)
	{
		Component ctl = Level(control);
		GameObject mine = GameObject.Find("Mine");
		Vector3 at = mine.transform.position;
		// The collision message is sent directly, so the ball does not have to roll onto the mine.
		Host.Send(GameObject.Find("BallMain"), "OnCollisionEnter", new Collision(mine));
		Host.Frame();
		Assert.Null(GameObject.Find("Mine"));
		// The explosion appears one unit above where the mine was.
		Near(at + new Vector3(0, 1, 0), GameObject.Find("MineExp(Clone)").transform.position);
		AudioSource sound = Play.Get<AudioSource>("MineSnd");
		Assert.True(sound.isPlaying);
		Near(at, sound.transform.position);
		// A mine costs two lives: 6 to 4.
		Assert.Equal(4, Lives(ctl));
		Vector3 kick = Play.Get<Rigidbody>("BallMain").velocity;
		// The kick is random in x and z within these bounds and has no vertical part.
		Assert.InRange(kick.x, -10, 9);
		Assert.InRange(kick.z, -10, 9);
		Assert.Equal(0, kick.y);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control3), 5)]
	[InlineData(typeof(Control4), 5)]
	[InlineData(typeof(Control5), 4)]
	public void OlderMineCostsLivesAndSendsTheBallBack(Type control, int livesLeft)
	{
		Component ctl = Level(control);
		// The ball is shot first so it is moving when it hits the mine; the mine must stop it and
		// return it to BallStart.
		Play.Keys("space", 5);
		Host.Frames(10);
		Rigidbody ball = Play.Get<Rigidbody>("BallMain");
		Host.Send(ball.gameObject, "OnCollisionEnter", new Collision(GameObject.Find("Mine")));
		Assert.Equal(livesLeft, Lives(ctl));
		Near(BallStart, ball.position);
		Assert.Equal(0, ball.velocity.magnitude);
		// The mine is gone only after a frame has run.
		Host.Frame();
		Assert.Null(GameObject.Find("Mine"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control3), 0.5f)]
	[InlineData(typeof(Control4), 0.5f)]
	[InlineData(typeof(Control5), 0.5f)]
	[InlineData(typeof(Control6), 0.3f)] // from Control6 on, times the effects volume 0.6
	[InlineData(typeof(Control7), 0.3f)]
	[InlineData(typeof(Control8), 0.3f)]
	[InlineData(typeof(Control9), 0.3f)]
	[InlineData(typeof(ControlLastLev), 0.3f)]
	[InlineData(typeof(Control6), 0.5f, false)] // an effects volume never saved stays 1
	[InlineData(typeof(Control7), 0.5f, false)]
	[InlineData(typeof(Control8), 0.5f, false)]
	[InlineData(typeof(Control9), 0.5f, false)]
	[InlineData(typeof(ControlLastLev), 0.5f, false)]
	public void WallContactSoundsAtSpeedOverThirty(Type control, float volume, bool sfxvSaved = true)
	{
		// With sfxvSaved false, SFXV is never written, so the effects volume falls back to 1.
		Level(control, sfxvSaved);
		Rigidbody ball = Play.Get<Rigidbody>("BallMain");
		ball.velocity = new Vector3(0, 0, 15);
		Host.Send(ball.gameObject, "OnCollisionEnter", new Collision(GameObject.Find("WallBack")));
		AudioSource sound = ball.transform.Find("CollideWithWallSnd").GetComponent<AudioSource>();
		Assert.True(sound.isPlaying);
		// 0.5 times the saved 0.6 gives 0.3.
		Assert.Equal(volume, sound.volume, 3);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[MemberData(nameof(Control5ToLastLevel))]
	public void LeavingATileWhileStandingOnAnotherThingBreaksIt(Type control)
	{
		Level(control);
		GameObject tile = GameObject.Find("Plita1");
		Host.Send(GameObject.Find("BallMain"), "OnCollisionExit", new Collision(tile));
		// Only the tile the ball left loses its "plita" tag; the tile it still stands on keeps it.
		Assert.Equal("Untagged", tile.tag);
		Assert.Equal("plita", GameObject.Find("Plita2").tag);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(Control3))]
	[InlineData(typeof(Control4))]
	[InlineData(typeof(Control5))]
	public void ChargingScrollsThePowerBarTexture(Type control)
	{
		Renderer bar = ChargeForAWhile(control);
		// Worked example: 0.4 s / 0.015 s is about 26.7 steps, and 26.7 × 0.00156 is about 0.042,
		// inside the range.
		Assert.InRange(bar.sharedMaterial.mainTextureOffset.x, 0.035f, 0.05f); // 0.00156 each 0.015 s
		Release(bar);
	}

	[Theory]
	[MemberData(nameof(Control6ToLastLevel))]
	public void ChargingGrowsThePowerBar(Type control)
	{
		Renderer bar = ChargeForAWhile(control);
		// Worked example: 0.03 + 26 × 0.00316 is about 0.112.
		Assert.InRange(bar.transform.localScale.y, 0.1f, 0.12f); // from 0.03, 0.00316 each 0.015 s
		Release(bar);
	}

	[Fact]
	public void Control9CameraRaisedByF6IsKeptForTheNextStartAndF5LowersIt()
	{
		Level(typeof(Control9));
		Play.Keys("f6");
		Assert.Equal(53, Camera.main.transform.position.y, 3);
		// Restarting the engine on the same prefs and reloading level 1 shows that the raised
		// camera was saved.
		Host.Reset(Play.Prefs);
		Application.LoadLevel(1);
		Host.Frame();
		Assert.Equal(53, Camera.main.transform.position.y, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("LEVCUR"));
		Play.Keys("f5");
		Assert.Equal(45, Camera.main.transform.position.y, 3);
		// F5 lowers the camera and also clears the saved CAMUP flag.
		Assert.Equal(0, PlayerPrefs.GetInt("CAMUP"));
		Assert.Empty(Host.Errors);
	}

	// --- the menus ---

	[Theory]
	[InlineData(typeof(MenuControl1), false)]
	[InlineData(typeof(MenuControl2), true)]
	[InlineData(typeof(MenuControl3), false)]
	[InlineData(typeof(MenuControl4), true)]
	public void OlderMenuPlayStartsTheFirstLevel(Type menu, bool byClick)
	{
		Menu(menu);
		// Click variants click the first menu item; the others press Space on the starting row.
		if (byClick) Click("MMCP0"); else Play.Keys("space");
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(GameObject.Find("BallMain"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(MenuControlOptions), false, true)]
	[InlineData(typeof(MenuControlOptions), true, false)]
	[InlineData(typeof(MenuControlOptions1), true, true)]
	[InlineData(typeof(MenuControlOptions1), false, false)]
	public void OptionsBesideMenuControl1GiveTheMainMenuBackOnOkOrBack(Type options, bool byClick, bool ok)
	{
		Menu(typeof(MenuControl1), options);
		// Either way, the options open and the camera slides to x 20 within 60 frames.
		if (byClick) Click("MMCP1"); else Press("s,space");
		Host.Frames(60);
		Assert.Equal(20, Camera.main.transform.position.x, 2);
		Transform main = GameObject.Find("Cursor").transform;
		float mainY = main.position.y;
		// The number of s presses is 5 or 6 minus the starting row: clicking gives 5 or 6 presses,
		// keys give 4 or 5.
		for (int row = byClick ? 0 : 1; row < (ok ? 5 : 6); row++) Play.Keys("s");
		Host.Frames(30);
		Assert.Equal(mainY, main.position.y, 3); // w/s move only the options highlight
		Assert.Equal(ok ? -1.87127f : -2.638582f, GameObject.Find("CursorOptions").transform.position.y, 2);
		Play.Keys("space");
		Host.Frames(50);
		// OK and Back both slide the camera back to the main menu at x 0.
		Assert.Equal(0, Camera.main.transform.position.x, 2);
		Play.Keys("w");
		Host.Frames(30);
		Assert.Equal(1.108704f, main.position.y, 2); // the main menu answers again: up to Play
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(MenuControl2), "w,w,space", 640)] // OK (row 5)
	[InlineData(typeof(MenuControl2), "w,space", 1024)]  // Back (row 6)
	[InlineData(typeof(MenuControl3), "w,w,space", 640)]
	[InlineData(typeof(MenuControl3), "w,space", 1024)]
	[InlineData(typeof(MenuControl4), "w,w,space", 640)]
	[InlineData(typeof(MenuControl4), "escape", 1024)]
	public void OlderMenuOptionsApplyTheChosenResolutionOnlyOnOk(Type menu, string leave, int width)
	{
		Menu(menu);
		Press("s,space");
		Host.Frames(60);
		Transform cursor = GameObject.Find("Cursor").transform;
		Assert.Equal(20, Camera.main.transform.position.x, 2);
		Assert.Equal(17.68134f, cursor.position.x, 3);
		Assert.Equal(4.154052f, cursor.position.y, 2);
		// Three presses of d step from the current resolution past the last one and wrap around to
		// 640x480.
		Press("d,d,d"); // from 1024x768 past the last one, wrapping to the first
		Assert.Equal("640x480", Play.Get<TextMesh>("ResolutionText").text);
		Press(leave);
		Host.Frames(60);
		Assert.Equal(0, Camera.main.transform.position.x, 2);
		Assert.Equal(0.05951774f, cursor.position.x, 3);
		// Leaving by Back or Escape keeps the 1024 width that was in place before.
		Assert.Equal(width, Screen.width);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(typeof(MenuControl3))]
	[InlineData(typeof(MenuControl4))]
	public void OlderMenuClicksChooseAntiAliasingAndVsyncAppliedOnOk(Type menu)
	{
		Menu(menu);
		Click("MMCP1");
		Host.Frames(60);
		// Each click moves its option's cursor; nothing changes in QualitySettings until OK is
		// clicked.
		Click("OMAA1");
		Click("OMVS1");
		Host.Frames(30);
		Assert.Equal(21.49049f, GameObject.Find("CursorAA").transform.position.x, 2);
		Assert.Equal(22.16733f, GameObject.Find("CursorVS").transform.position.x, 2);
		// Clicking OK applies antialiasing 2 and turns vsync off.
		Click("OMCP5");
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Host.Frames(60);
		Assert.Equal(0, Camera.main.transform.position.x, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MenuControl4ChangesTheVolumesAndSavesThemOnOk()
	{
		Menu(typeof(MenuControl4));
		// After this sequence the options show music at 85 and effects at 55.
		Press("s,space,s,s,s,d,s,a");
		Assert.Equal("85", Play.Get<TextMesh>("MusicVolText").text);
		Assert.Equal("55", Play.Get<TextMesh>("SFXVolText").text);
		// Moving down to OK and confirming writes all four settings.
		Press("s,space");
		Assert.Empty(Host.Errors);
		ReadSavedPrefs();
		Assert.Equal(0.85f, PlayerPrefs.GetFloat("MUSV"), 3);
		Assert.Equal(0.55f, PlayerPrefs.GetFloat("SFXV"), 3);
		// The antialiasing and vsync values that were not touched are saved as they stood.
		Assert.Equal(8, PlayerPrefs.GetInt("AASAV"));
		Assert.Equal(1, PlayerPrefs.GetInt("VSSAV"));
	}

	[Fact]
	public void MenuControl4QuitsFromItsMainMenu()
	{
		Menu(typeof(MenuControl4));
		// Going up from the first row and pressing Space asks the host to quit.
		Press("w,space");
		Assert.True(Host.QuitAsked);
	}

	// --- helpers ---

	// Plays level 1 with the controller (the last level, scene 2, for ControlLastLev) on prefs holding the
	// effects volume 0.6 that the menu's first run saves (or none); returns the controller.
	static Component Level(Type control, bool sfxvSaved = true)
	{
		// This resets everything, so a value saved by an earlier test never carries over.
		Play.Fresh();
		if (sfxvSaved) PlayerPrefs.SetFloat("SFXV", 0.6f);
		// No menu is registered; the controller is attached to the level scene.
		Scenes.Register(null, control);
		Application.LoadLevel(control == typeof(ControlLastLev) ? 2 : 1);
		// One frame runs Start, so the controller has found its balls and read the prefs before
		// the test begins.
		Host.Frame();
		return GameObject.Find("BallMain").GetComponent(control);
	}

	static void Menu(Type menu, Type options = null)
	{
		Play.Fresh();
		// The options type, when given, is registered next to the menu in the menu scene.
		Scenes.Register(menu, null, options);
		Application.LoadLevel(0);
		Host.Frame();
	}

	static int Lives(Component ctl)
	{
		// lives is a public field on every version, so one reflection call reads it for all of
		// them.
		return (int)ctl.GetType().GetField("lives").GetValue(ctl);
	}

	// Keys tapped one after another.
	static void Press(string keys)
	{
		// Each comma-separated key is tapped and released before the next one.
		foreach (string k in keys.Split(',')) Play.Keys(k);
	}

	// Moves the mouse onto the named menu item as the menu camera (looking along +z) shows it and clicks.
	static void Click(string name)
	{
		// The button is down for one frame and up the next, so both the press and the release
		// reach the menu.
		Host.Mouse = Play.Pixel(name);
		Host.MouseButton = true;
		Host.Frame();
		Host.MouseButton = false;
		Host.Frame();
	}

	// The main ball drops below "NearPlane", falling.
	static void Fall()
	{
		Play.Fall(GameObject.Find("BallMain"));
		Host.Frame();
	}

	// How dark the fade quad is (0 clear, 1 black).
	static float Shade()
	{
		return Play.Get<Renderer>("HideQuad").sharedMaterial.color.a;
	}

	// The text a player sees on the named object, or null.
	static string Shown(string name)
	{
		TextMesh t = Play.Get<TextMesh>(name);
		// A hidden renderer or fully transparent text counts as not shown, so the function returns
		// null.
		return t.GetComponent<Renderer>().enabled && t.color.a > 0 ? t.text : null;
	}

	static Vector3 Dot(int n)
	{
		// The dots are named PointShotLine1 to PointShotLine20.
		return GameObject.Find("PointShotLine" + n).transform.position;
	}

	static bool AllDotsShown(bool shown)
	{
		for (int n = 1; n <= 20; n++)
			if (Play.Get<Renderer>("PointShotLine" + n).enabled != shown) return false;
		return true;
	}

	// Holds Space for 0.4 s: the power bar (Plane_000 over Plane_001) shows.
	static Renderer ChargeForAWhile(Type control)
	{
		Level(control);
		Host.Held.Add("space");
		// 20 frames at 0.02 s is the 0.4 s of charging.
		Host.Frames(20);
		Assert.True(Play.Get<Renderer>("Plane_001").enabled);
		Renderer bar = Play.Get<Renderer>("Plane_000");
		Assert.True(bar.enabled);
		return bar;
	}

	// Lets Space go: the shot hides the bar.
	static void Release(Renderer bar)
	{
		Host.Held.Clear();
		Host.Frame();
		// The release fires the shot, which must hide both planes of the bar.
		Assert.False(bar.enabled);
		Assert.False(Play.Get<Renderer>("Plane_001").enabled);
		Assert.Empty(Host.Errors);
	}

	// Starts the engine again on the same prefs file, so PlayerPrefs reads what was saved.
	static void ReadSavedPrefs()
	{
		Host.Reset(Play.Prefs);
	}

	static void Near(Vector3 expected, Vector3 actual)
	{
		// A distance of up to 0.02 is accepted, which absorbs float rounding in the physics steps.
		Assert.True(Vector3.Distance(expected, actual) < 0.02f, "expected " + expected + ", was " + actual);
	}
}
