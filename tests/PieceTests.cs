/*
 * Tests the scene's other balls and level pieces one at a time. Each test loads scene 1 with
 * Play.Scene and then acts as physics itself: it sends trigger and collision messages through
 * Host.Send, moves bodies, sets velocities or sets Host.Tilt. Time is advanced with Seconds, which
 * rounds a duration to whole frames of Host.FixedStep, or with Stay, which repeats OnTriggerStay
 * once before every frame because nothing else sends it. Mines, AssertTurned and AssertSameTurn do
 * the shared lookups and rotation checks. Every test finishes by requiring Host.Errors to be
 * empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Other balls and the level pieces in the example's level scene (scene 1). The test does the host's part:
// calls a piece's contact handler, moves a ball or sets the tilt, then runs frames.
public class PieceTests
{
	// ---- Other balls ----

	[Theory]
	[InlineData(false, 4)]
	[InlineData(true, 7)]
	public void FallenBallCountsOnceIntoBallsInAndHides(bool pocketed, int lives)
	{
		// A plain fall costs two lives (6 to 4), while a pocketed fall adds one (6 to 7). Either
		// way ballsIn must reach exactly 1 even though TestY sees the fallen ball repeatedly.
		Play.Scene(1);
		Control control = Play.Get<Control>("BallMain");
		GameObject ball = GameObject.Find("Ball1");
		if (pocketed) Host.Send(GameObject.Find("Pocket"), "OnTriggerEnter", ball.GetComponent<Collider>());
		Play.Fall(ball);
		Seconds(4); // TestY runs four times on the fallen ball
		Assert.Equal(1, control.ballsIn);
		Assert.Equal(lives, control.lives);
		// A counted ball is expected hidden, unlit and kinematic, so UntilRest-style loops stop
		// waiting for it.
		Assert.False(ball.GetComponent<Renderer>().enabled);
		Assert.False(ball.light.enabled);
		Assert.True(ball.rigidbody.isKinematic);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BallHittingAMineExplodesItAndDropsOutCountedOnce()
	{
		Play.Scene(1);
		Control control = Play.Get<Control>("BallMain");
		control.SFXVol = 0.6f;
		GameObject ball = GameObject.Find("Ball1"), mine = GameObject.Find("Mine");
		Vector3 at = mine.transform.position;
		// The mine's removal, explosion and sound are checked after one frame. The explosion sits
		// one unit above the mine's spot, and the sound plays at the spot at the effects volume.
		Host.Send(ball, "OnCollisionEnter", new Collision(mine));
		Host.Frame();
		Assert.Null(GameObject.Find("Mine"));
		Assert.Equal(at + Vector3.up, GameObject.Find("MineExp(Clone)").transform.position);
		AudioSource sound = Play.Get<AudioSource>("MineSnd");
		Assert.True(sound.isPlaying);
		Assert.Equal(at, sound.transform.position);
		Assert.Equal(0.6f, sound.volume, 3);
		Seconds(3); // TestY sees the dropped ball below NearPlane three times
		Assert.True(ball.transform.position.y < GameObject.Find("NearPlane").transform.position.y);
		Assert.Equal(1, control.ballsIn);
		Assert.Equal(4, control.lives);
		Assert.False(ball.GetComponent<Renderer>().enabled);
		Assert.True(ball.rigidbody.isKinematic);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BallSoundsOnContactUnlessTheOtherBallIsSounding()
	{
		Play.Scene(1);
		Play.Get<Control>("BallMain").SFXVol = 0.6f;
		GameObject one = GameObject.Find("Ball1"), two = GameObject.Find("Ball2");
		AudioSource oneSound = one.GetComponent<AudioSource>(), twoSound = two.GetComponent<AudioSource>();
		AudioSource wallSound = one.transform.Find("CollideWithWallSnd").GetComponent<AudioSource>();
		one.rigidbody.velocity = new Vector3(15, 0, 0);
		// Ball1 is moving at 15, so its own contact sound plays at 15 / 30 × 0.6 = 0.3.
		Host.Send(one, "OnCollisionEnter", new Collision(two));
		Assert.True(oneSound.isPlaying);
		Assert.Equal(0.3f, oneSound.volume, 3); // 15 / 30 of the effects volume
		// Ball2's matching message for the same contact must stay silent while Ball1's sound is
		// playing. Its later hit on BallMain sounds normally.
		Host.Send(two, "OnCollisionEnter", new Collision(one));
		Assert.False(twoSound.isPlaying);
		Host.Send(two, "OnCollisionEnter", new Collision(GameObject.Find("BallMain")));
		Assert.True(twoSound.isPlaying);
		Host.Send(one, "OnCollisionEnter", new Collision(GameObject.Find("WallLeft")));
		Assert.True(wallSound.isPlaying);
		Assert.Equal(0.3f, wallSound.volume, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CreepingBallIsPushedAndALowBallsLightFades()
	{
		Play.Scene(1);
		GameObject one = GameObject.Find("Ball1"), two = GameObject.Find("Ball2");
		// A ball moving at 0.05 is expected to have x stopped and about -0.09 to -0.1 of downward
		// velocity after one frame.
		one.rigidbody.velocity = new Vector3(0.05f, 0, 0);
		Host.Frame();
		Assert.Equal(0, one.rigidbody.velocity.x);
		Assert.InRange(one.rigidbody.velocity.y, -0.1f, -0.09f);
		// A ball resting at y -3 is expected to keep a dimmed but enabled light and not be counted
		// in ballsIn.
		two.transform.position = new Vector3(79, -3, -62); // under NearPlaneDecLt, above NearPlane, at rest
		Seconds(1);
		Assert.InRange(two.light.intensity, 0.3f, 0.6f);
		Assert.True(two.light.enabled);
		Assert.Equal(0, Play.Get<Control>("BallMain").ballsIn);
		Assert.Empty(Host.Errors);
	}

	// ---- Level pieces ----

	[Fact]
	public void PocketMarksABallDrawsBodiesInAndPushesStopRayOut()
	{
		Play.Scene(1);
		GameObject pocket = GameObject.Find("Pocket"), ball = GameObject.Find("Ball1"), block = GameObject.Find("StopRayBlock");
		Vector3 centre = pocket.transform.position;
		// StopRayBlock enters first to show that only Ball1 gets the inLunka mark.
		Host.Send(pocket, "OnTriggerEnter", block.GetComponent<Collider>());
		Host.Send(pocket, "OnTriggerEnter", ball.GetComponent<Collider>());
		Assert.True(ball.GetComponent<BallScript>().inLunka);
		// Ball1 is put 0.6 to +x of the centre moving along -z, and the block 0.6 toward -z. Ten
		// frames of stay must bend the ball toward the centre (x below -0.2) and slow it, while
		// pushing the block further out along -z.
		ball.transform.position = centre + new Vector3(0.6f, 0, 0);
		ball.rigidbody.velocity = new Vector3(0, 0, -3);
		block.transform.position = centre + new Vector3(0, 0, -0.6f);
		for (int i = 0; i < 10; i++)
		{
			Host.Send(pocket, "OnTriggerStay", ball.GetComponent<Collider>());
			Host.Send(pocket, "OnTriggerStay", block.GetComponent<Collider>());
			Host.Frame();
		}
		Assert.True(ball.rigidbody.velocity.x < -0.2f && ball.rigidbody.velocity.z > -1.5f); // turned toward the centre, slowed
		Assert.True(block.rigidbody.velocity.z < -0.5f);
		Assert.True(block.transform.position.z < centre.z - 0.6f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TeleportHoldingABallOneSecondReleasesItAtTheOtherPad()
	{
		Play.Scene(1);
		Control control = Play.Get<Control>("BallMain");
		GameObject pad1 = GameObject.Find("Teleport1"), pad2 = GameObject.Find("Teleport2");
		Collider ball = control.GetComponent<Collider>();
		// Two seconds let the main ball's light rise, so the later drop below a third of it is
		// measurable.
		Seconds(2); // the main ball's light fades in
		float lit = control.light.intensity;
		ball.transform.position = pad1.transform.position;
		Host.Send(pad1, "OnTriggerEnter", ball);
		// After 25 frames held on pad 1, both pads' particles run, their light ranges exceed 6,
		// inTrig is set and the ball light has faded.
		Stay(pad1, ball, 25);
		Assert.True(Emitting(pad1));
		Assert.True(Emitting(pad2));
		Assert.True(pad1.light.range > 6 && pad2.light.range > 6);
		Assert.True(control.inTrig);
		Assert.True(control.light.intensity < lit / 3);
		// More stays are counted, up to 50, until the ball moves a unit from pad 1. Release is
		// expected on frame 24–27 of this loop, which makes about 50 frames or one second in all,
		// arriving within 0.2 of pad 2.
		int frames = 0;
		while (Vector3.Distance(ball.transform.position, pad1.transform.position) < 1 && frames++ < 50) Stay(pad1, ball, 1);
		Assert.InRange(frames, 24, 27); // 1 s after entering
		Assert.True(Vector3.Distance(ball.transform.position, pad2.transform.position) < 0.2f);
		Assert.InRange(ball.rigidbody.velocity.z, -5, -4.8f); // releaseDir (0, 0, -5) less a frame's drag
		// Pad 2's collider stays off after the release and comes back only between 3.5 and 4.2
		// seconds.
		Assert.False(pad2.GetComponent<Collider>().enabled);
		Seconds(0.5f); // 1.5 s: the particles stopped 1.3 s after entering
		Assert.False(Emitting(pad1));
		Assert.False(Emitting(pad2));
		Assert.False(control.inTrig);
		Seconds(2); // 3.5 s
		Assert.False(pad2.GetComponent<Collider>().enabled);
		Seconds(0.7f);
		Assert.True(pad2.GetComponent<Collider>().enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TeleportLeftBeforeOneSecondIsCancelled()
	{
		Play.Scene(1);
		GameObject pad1 = GameObject.Find("Teleport1");
		Collider ball = GameObject.Find("BallMain").GetComponent<Collider>();
		ball.transform.position = pad1.transform.position;
		Host.Send(pad1, "OnTriggerEnter", ball);
		Stay(pad1, ball, 25);
		// Leaving at 25 frames restarts the count. After re-entering, another 25 frames must leave
		// the ball still on pad 1, so held time is not added across visits.
		Host.Send(pad1, "OnTriggerExit", ball);
		Seconds(1);
		Host.Send(pad1, "OnTriggerEnter", ball);
		Stay(pad1, ball, 25);
		Assert.True(Vector3.Distance(ball.transform.position, pad1.transform.position) < 0.1f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EyeKicksASlowBallSquashesAndSounds()
	{
		Play.Scene(1);
		Play.Get<Control>("BallMain").SFXVol = 0.6f;
		GameObject eye = GameObject.Find("Glaz");
		Collider ball = GameObject.Find("Ball1").GetComponent<Collider>();
		ball.rigidbody.velocity = new Vector3(0.1f, 0, 0);
		// One stay with a ball at speed 0.1 is enough for a kick. Its x and z come out between -10
		// and 9, with the eye's sound at the eye at volume 0.6.
		Stay(eye, ball, 1);
		Vector3 kick = ball.rigidbody.velocity / 0.98f; // less a frame's drag
		Assert.InRange(kick.x, -10, 9);
		Assert.InRange(kick.z, -10, 9);
		Assert.Equal(0, kick.y);
		AudioSource sound = Play.Get<AudioSource>("GlazSnd");
		Assert.True(sound.isPlaying);
		Assert.Equal(eye.transform.position, sound.transform.position);
		Assert.Equal(0.6f, sound.volume, 3);
		// At 0.28 seconds the eye is squashed below a y-scale of 1. By 1.28 seconds it has grown
		// past 2.9.
		Seconds(0.28f);
		Assert.True(eye.transform.localScale.y < 1);
		Seconds(1);
		Assert.True(eye.transform.localScale.y > 2.9f);
		Assert.Empty(Host.Errors);
	}

	// A slow ball staying in the eye is kicked again only after 0.3 s.
	[Fact]
	public void EyeRestsForAThirdOfASecondAfterAKick()
	{
		Play.Scene(1);
		GameObject eye = GameObject.Find("Glaz");
		Collider ball = GameObject.Find("Ball1").GetComponent<Collider>();
		Stay(eye, ball, 1);
		ball.rigidbody.velocity = Vector3.zero;
		// One frame plus 13 is 0.28 seconds, still inside the rest, so the zeroed velocity must
		// stay zero.
		Stay(eye, ball, 13);
		Assert.Equal(Vector3.zero, ball.rigidbody.velocity);
		Stay(eye, ball, 12); // 0.52 s: kicked again at 0.3 s, so still squashed
		Assert.True(eye.transform.localScale.y < 1);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Ball1", 1)]
	[InlineData("BallMain", 1)]
	[InlineData("StopRayBlock", 0)]
	public void CubeMakerDropsACubeForABallAndFlashes(string body, int cubes)
	{
		Play.Scene(1);
		GameObject maker = GameObject.Find("CubeMaker");
		// Only a ball triggers a cube: Ball1 or BallMain gives one, and StopRayBlock gives none.
		// After 0.1 seconds the cube is active with a rigidbody at y 40, with x in 68–80 and z in
		// -67 to -39.
		Host.Send(maker, "OnTriggerEnter", GameObject.Find(body).GetComponent<Collider>());
		Seconds(0.1f);
		GameObject[] made = Host.Objects.Where(o => o.name == "Cube(Clone)").ToArray();
		Assert.Equal(cubes, made.Length);
		foreach (GameObject cube in made)
		{
			Vector3 p = cube.transform.position;
			Assert.True(cube.activeInHierarchy && cube.rigidbody != null);
			Assert.InRange(p.x, 68, 80);
			Assert.Equal(40, p.y);
			Assert.InRange(p.z, -67, -39);
		}
		// The maker's light is above 1.5 exactly when a cube was dropped. It is back within 1–1.05
		// after 3 seconds.
		Assert.Equal(cubes == 1, maker.light.intensity > 1.5f);
		Seconds(3);
		Assert.InRange(maker.light.intensity, 1, 1.05f);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void CubeHittingStopRaySoundsThere()
	{
		Play.Scene(1);
		Play.Get<Control>("BallMain").SFXVol = 0.6f;
		Host.Send(GameObject.Find("CubeMaker"), "OnTriggerEnter", GameObject.Find("Ball1").GetComponent<Collider>());
		Host.Frame();
		GameObject cube = GameObject.Find("Cube(Clone)"), block = GameObject.Find("StopRayBlock");
		AudioSource sound = Play.Get<AudioSource>("CubeSnd");
		// A wall contact must stay silent; only a hit on StopRayBlock sounds, at the block's
		// position.
		Host.Send(cube, "OnCollisionEnter", new Collision(GameObject.Find("WallLeft")));
		Assert.False(sound.isPlaying);
		block.rigidbody.velocity = new Vector3(5, 0, 0); // the script reads the hit body's speed
		Host.Send(cube, "OnCollisionEnter", new Collision(block));
		Assert.True(sound.isPlaying);
		Assert.Equal(block.transform.position, sound.transform.position);
		Assert.Equal(0.3f, sound.volume, 3); // 0.1 x 5 x 0.6
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Ball1", 2)]
	[InlineData("BallMain", 2)]
	[InlineData("StopRayBlock", 0)]
	public void MineMakerLaysTwoMinesNearItsFieldsForABall(string body, int laid)
	{
		Play.Scene(1);
		GameObject old = GameObject.Find("Mine");
		// A ball in the MineMaker must lay two new mines, and a non-ball must lay none. The
		// original scene mine is left out of the count.
		Host.Send(GameObject.Find("MineMaker"), "OnTriggerEnter", GameObject.Find(body).GetComponent<Collider>());
		Host.Frame();
		GameObject[] mines = Mines().Where(m => m != old).ToArray();
		Assert.Equal(laid, mines.Length);
		Vector3[] fields = { new Vector3(73.05786f, 0, -52.5886f), new Vector3(79.13529f, 0, -60.77099f), new Vector3(79.13529f, 0, -44.08678f) };
		foreach (GameObject mine in mines)
		{
			Vector3 p = mine.transform.position;
			Assert.Equal(-0.7349637f, p.y);
			// Each mine lies within -3 to +2 (with 0.001 of slack) in both x and z of one of the
			// three field points. Its y is fixed.
			Assert.Contains(fields, f => p.x - f.x >= -3.001f && p.x - f.x <= 2.001f && p.z - f.z >= -3.001f && p.z - f.z <= 2.001f);
		}
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	public void MinerLaysAMineEveryTenSecondsUpToMaxMine(int maxMine)
	{
		Play.Scene(1);
		Play.Get<MinerScr>("Miner").maxMine = maxMine;
		// Active layer 8 objects are captured before any laying. These give both the set to
		// exclude from the count and the set every new mine must keep more than 2 units from.
		GameObject[] others = Host.Objects.Where(o => o.layer == 8 && o.activeInHierarchy).ToArray();
		Seconds(9.9f);
		Assert.Single(Mines()); // the scene's own mine
		// 31.1 seconds in all covers the 10, 20 and 30 second marks, so a cap of 1 or 2 is what
		// limits the count.
		Seconds(21.2f);
		GameObject[] laid = Mines().Where(m => !others.Contains(m)).ToArray();
		Assert.Equal(maxMine, laid.Length);
		foreach (GameObject mine in laid)
		{
			Vector3 p = mine.transform.position;
			Assert.InRange(p.x, 66.36755f, 82.60691f);
			Assert.InRange(p.z, -65.47522f, -34.24891f);
			Assert.Equal(-0.8315499f, p.y);
			// y is set equal to each object's own y, so only the horizontal distance is tested.
			foreach (GameObject o in others) Assert.True(Vector3.Distance(new Vector3(p.x, o.transform.position.y, p.z), o.transform.position) > 2);
		}
		Assert.Empty(Host.Errors);
	}

	// With no free spot the miner gives up after its tries, lays nothing, and tries again 10 s later.
	[Fact]
	public void MinerGivesUpWhenThereIsNoRoomAndTriesAgainLater()
	{
		Play.Scene(1);
		// A 40 by 50 box around (75, -50) spans the miner's whole laying area checked above, x
		// 66.4–82.6 and z -65.5 to -34.2. No spot is clear of a layer 8 collider.
		GameObject crowd = new GameObject("Crowd");
		crowd.AddComponent<Collider>();
		crowd.layer = 8;
		crowd.transform.position = new Vector3(75, -0.75f, -50);
		crowd.transform.localScale = new Vector3(40, 1, 50);
		Seconds(10.1f);
		Assert.Single(Mines());
		UnityEngine.Object.Destroy(crowd);
		// With the crowd removed, the next try at about 20 seconds must lay exactly one mine.
		Seconds(10);
		Assert.Equal(2, Mines().Length);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NewMineFadesInExplosionFadesAndGoesMineSoundFollowsEffectsVolume()
	{
		Play.Scene(1);
		Control control = Play.Get<Control>("BallMain");
		control.SFXVol = 0.4f;
		GameObject old = GameObject.Find("Mine");
		Host.Send(GameObject.Find("MineMaker"), "OnTriggerEnter", GameObject.Find("Ball1").GetComponent<Collider>());
		Seconds(0.5f);
		Renderer mine = Mines().First(m => m != old).GetComponent<Renderer>();
		// Half a second after laying, the new mine's alpha is about half. At one second it is 1
		// and MineScr has been removed from it.
		Assert.InRange(mine.material.color.a, 0.4f, 0.6f);
		Seconds(0.5f);
		Assert.Equal(1, mine.material.color.a);
		Assert.Null(mine.GetComponent<MineScr>());
		Assert.Equal(0.4f, Play.Get<AudioSource>("MineSnd").volume, 3);
		// The main ball sets off the scene's original mine. Its explosion light is between 0.5 and
		// 2 after a second and is gone by 3.1 seconds.
		Host.Send(control.gameObject, "OnCollisionEnter", new Collision(old));
		Seconds(1);
		Light explosion = Play.Get<Light>("MineExp(Clone)");
		Assert.InRange(explosion.intensity, 0.5f, 2);
		Seconds(2.1f);
		Assert.Null(GameObject.Find("MineExp(Clone)"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TileDestroyerRemovesLayer13Only()
	{
		Play.Scene(1);
		GameObject destroyer = GameObject.Find("PlitiDestroyer");
		Host.Send(destroyer, "OnTriggerEnter", GameObject.Find("Plita1").GetComponent<Collider>());
		Host.Send(destroyer, "OnTriggerEnter", GameObject.Find("Ball1").GetComponent<Collider>());
		// Object.Destroy takes effect at the end of a frame, so the frame is needed before Find
		// can show Plita1 gone. Ball1 and Plita2 must remain.
		Host.Frame();
		Assert.Null(GameObject.Find("Plita1"));
		Assert.NotNull(GameObject.Find("Ball1"));
		Assert.NotNull(GameObject.Find("Plita2"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("Cog", 90, 0, 1, 0)]
	[InlineData("CubeIn19", 30, 0, 1, 0)]
	[InlineData("Ventilator", 90, 1, 0, 1)]
	public void PieceTurnsAtSpdDegreesASecondWhileTimeRuns(string name, float spd, float ax, float ay, float az)
	{
		Play.Scene(1);
		Transform piece = GameObject.Find(name).transform;
		Vector3 at = piece.position, axis = new Vector3(ax, ay, az);
		Quaternion start = piece.rotation;
		Seconds(1);
		AssertTurned(start, piece.rotation, axis, spd);
		// With timeScale 0, another second of frames must leave the rotation unchanged. The
		// position stays fixed throughout.
		Time.timeScale = 0;
		Seconds(1);
		AssertTurned(start, piece.rotation, axis, spd);
		Assert.Equal(at, piece.position);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void ShadowFollowsTheBallAndItsFacingWhenAsked(bool faceForward)
	{
		Play.Scene(1);
		FollowTransform shadow = Play.Get<FollowTransform>("BallShadow");
		shadow.faceForward = faceForward;
		Transform ball = GameObject.Find("BallMain").transform;
		ball.rotation = Quaternion.Euler(0, 40, 0);
		// The ball starts at x 75 moving at 3 along x, so after 0.5 seconds it is past 75.5. The
		// shadow must sit exactly on it.
		ball.GetComponent<Rigidbody>().velocity = new Vector3(3, 0, 2);
		Seconds(0.5f);
		Assert.Equal(ball.position, shadow.transform.position);
		Assert.True(ball.position.x > 75.5f);
		// With faceForward, the shadow copies the ball's facing (40 degrees about y). Without it,
		// the shadow keeps facing +z.
		Vector3 expected = faceForward ? ball.forward : new Vector3(0, 0, 1);
		Assert.True(Vector3.Distance(expected, shadow.transform.forward) < 1e-4f);
		Assert.Empty(Host.Errors);
	}

	// Rolling along z by a quarter turn, then along x: the second turn is still about the world z axis.
	[Fact]
	public void TiltRollsTheBallTurningAboutWorldAxes()
	{
		Play.Scene(1);
		Rigidbody ball = Play.Get<Rigidbody>("TiltBall");
		Vector3 start = ball.position;
		Host.Tilt = new Vector3(1, 0, 0); // the device tipped: the ball runs along +z
		while (ball.position.z - start.z < Math.PI / 4) Host.Frame();
		float along = ball.position.z - start.z, aside = ball.position.x - start.x;
		Assert.Equal(0, aside, 3);
		Quaternion quarter = Quaternion.Euler(along / (float)Math.PI * 360, 0, 0); // radius 0.5: a turn per pi
		AssertSameTurn(quarter, ball.transform.rotation);
		Host.Tilt = new Vector3(0, -1, 0); // now along +x
		ball.velocity = Vector3.zero;
		Seconds(1);
		Vector3 moved = ball.position - start;
		Assert.True(moved.x > 0.5f);
		Assert.Equal(along, moved.z, 3);
		// The second roll is about world -z by moved.x / π × 360. It is applied on the left of
		// quarter, as a world-axis turn, and the z distance must be unchanged.
		AssertSameTurn(Quaternion.Euler(0, 0, -moved.x / (float)Math.PI * 360) * quarter, ball.transform.rotation);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MirrorCameraNearPlaneIsTheWaterPlane()
	{
		Play.Scene(1);
		// Three frames let the mirror camera set its matrices before they are read.
		Host.Frames(3);
		Camera mirror = Play.Get<Camera>("MirrorCamera");
		Matrix4x4 view = mirror.worldToCameraMatrix, projection = mirror.projectionMatrix;
		Func<float, float, float, float> depth = (x, y, z) =>
		{
			Vector3 v = view.MultiplyPoint(new Vector3(x, y, z));
			Vector4 clip = projection * new Vector4(v.x, v.y, v.z, 1);
			// Dividing by w gives the normalised depth, where -1 is the near plane. That is why
			// points on the water must give -1 and points above it less.
			return clip.z / clip.w;
		};
		float water = GameObject.Find("WaterPlane").transform.position.y;
		Assert.Equal(-1, depth(75, water, -50), 3);
		Assert.Equal(-1, depth(79, water, -46), 3);
		Assert.True(depth(75, water + 1, -50) < -1); // above the water is cut off
		Assert.InRange(depth(75, water - 1, -50), -1, 1); // below it is seen
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ProbeBouncesOffWhatItsRayPredictedAndShowsItsDirection()
	{
		Play.Scene(1);
		Rigidbody probe = Play.Get<Rigidbody>("ProbeBall");
		Host.Send(probe.gameObject, "OnCollisionEnter", new Collision(GameObject.Find("Table"))); // it lands
		Host.Frame();
		Vector3 dir = probe.velocity;
		// Landing is expected to start the probe at 5 along (2, 0, -1) normalised, and to draw
		// that direction as text.
		Assert.True(Vector3.Distance(new Vector3(2, 0, -1).normalized * 5, dir) < 0.01f); // Start's ray, off the back wall
		Assert.Contains(Host.Drawn, d => d.What == dir.ToString());
		RaycastHit hit;
		Assert.True(Physics.Raycast(probe.position, dir, out hit, 50));
		// At 5 units a second and 0.02 seconds a frame, this runs about the frames needed to reach
		// the hit point before the contact is sent.
		Host.Frames((int)(hit.distance / 5 / 0.02f));
		Host.Send(probe.gameObject, "OnCollisionEnter", new Collision(hit.transform.gameObject));
		Host.Frame();
		// After that contact, the probe's velocity must be the old direction reflected about the
		// hit normal. That new direction is drawn too.
		Vector3 bounced = Vector3.Reflect(dir, hit.normal);
		Assert.True(Vector3.Distance(bounced, probe.velocity) < 0.01f);
		Assert.Contains(Host.Drawn, d => d.What == probe.velocity.ToString());
		Assert.Empty(Host.Errors);
	}

	// ---- helpers ----

	static void Seconds(float s)
	{
		// Rounding rather than truncating keeps a value such as 0.28 / 0.02 from dropping to 13
		// frames through float error. At that step, 0.28 seconds is 14 frames.
		Host.Frames((int)Math.Round(s / Host.FixedStep));
	}

	// The body stays inside the trigger for the frames.
	static void Stay(GameObject trigger, Collider body, int frames)
	{
		for (int i = 0; i < frames; i++)
		{
			// The stay message is sent before each frame, so every frame the piece runs has seen
			// the body inside.
			Host.Send(trigger, "OnTriggerStay", body);
			Host.Frame();
		}
	}

	static bool Emitting(GameObject pad)
	{
		// Reads the first ParticleSystem on the pad or its children; both pads are checked the
		// same way.
		return ((ParticleSystem)pad.GetComponentInChildren(typeof(ParticleSystem))).enableEmission;
	}

	static GameObject[] Mines()
	{
		// Matching the exact name "Mine" and active state leaves out "MineExp(Clone)" explosions
		// and mines that are being removed.
		return Host.Objects.Where(o => o.name == "Mine" && o.activeInHierarchy).ToArray();
	}

	// to is from turned by degrees about the world axis.
	static void AssertTurned(Quaternion from, Quaternion to, Vector3 axis, float degrees)
	{
		// Turn multiplies on the left, so the turn is about the world axis, not the piece's own
		// axis.
		AssertSameTurn(Turn(axis, degrees) * from, to);
	}

	static void AssertSameTurn(Quaternion expected, Quaternion actual)
	{
		// Comparing where the x and z axes land, rather than quaternion components, accepts q and
		// -q, which are the same rotation. Two non-parallel axes are enough to fix a rotation.
		foreach (Vector3 v in new[] { new Vector3(1, 0, 0), new Vector3(0, 0, 1) })
			Assert.True(Vector3.Distance(expected * v, actual * v) < 1e-3f, "expected " + (expected * v) + " got " + (actual * v));
	}

	static Quaternion Turn(Vector3 axis, float degrees)
	{
		// This is axis-angle form: the normalised axis times sin of half the angle, with cos of
		// half the angle as w. degrees × π / 360 is that half angle in radians. For example, 90
		// about y gives (0, 0.7071, 0, 0.7071), and (1, 0, 1) is normalised first.
		Vector3 n = axis.normalized * (float)Math.Sin(degrees * Math.PI / 360);
		return new Quaternion(n.x, n.y, n.z, (float)Math.Cos(degrees * Math.PI / 360));
	}
}
