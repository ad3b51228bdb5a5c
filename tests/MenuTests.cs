/*
 * Tests for scene 0's main menu, options screen, level picker and music, driven through Play and
 * Host. Each test loads the scene on its own prefs file and feeds it keys, mouse moves and clicks
 * as Do steps. It then checks cursor and camera positions, shown texts, engine settings and values
 * read back from the prefs file. Menu and StartAgain let a test seed the unlocked level or restart
 * on the same file, so saved settings can be seen surviving a restart. Every test ends by checking
 * that Host.Errors is empty.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The main menu (MenuControl on "Cursor") and the music (MusicScr on "MusicPlayer") of scene 0, played by keys
// and by mouse as the start plays them.
public class MenuTests
{
	/// <summary>
	/// Cursor heights on the three main menu items, top first, as the wrap tests compare them
	/// against At("Cursor").y.
	/// </summary>
	static readonly float[] MainY = { 1.108704f, 0.1706339f, -0.7361211f };
	/// <summary>
	/// Cursor heights on the seven option rows, which the OK test walks as resolution,
	/// anti-aliasing, vsync, music volume, effects volume, OK (OMCP5) and back (OMCP6).
	/// </summary>
	static readonly float[] RowY = { 4.154052f, 3.386876f, 2.584792f, 1.101419f, 0.3840904f, -1.87127f, -2.638582f };

	// Scene 0 on a fresh prefs file; with more than level 1 unlocked, as a run that reached it saved.
	static void Menu(int unlocked = 1)
	{
		Play.Fresh();
		// The level is written and saved before StartAgain reopens the file, so the scene reads it
		// on load; with 1 nothing is written and the first start's default of 1 applies.
		if (unlocked > 1) { PlayerPrefs.SetInt("LEVCUR", unlocked); PlayerPrefs.Save(); }
		StartAgain();
	}

	// The game started again on the same prefs file.
	static void StartAgain()
	{
		// Reopens the same file rather than a fresh one, so what an earlier run saved is what this
		// start reads.
		Host.Reset(Play.Prefs);
		Scenes.Register();
		Application.LoadLevel(0);
		// One frame lets the loaded scene run before the test looks at it.
		Host.Frame();
	}

	// Steps joined by spaces: keys as Play.Keys takes them, "hover:Item" moves the mouse onto an item,
	// "click:Item" clicks it; after each step the sliding parts settle.
	static void Do(string steps)
	{
		foreach (string step in steps.Split(' '))
		{
			// Substring(6) strips the "hover:" or "click:" prefix, both six characters long.
			if (step.StartsWith("hover:")) Host.Mouse = Play.Pixel(step.Substring(6));
			else if (step.StartsWith("click:"))
			{
				Host.Mouse = Play.Pixel(step.Substring(6));
				// The button is held down for exactly one frame and released before the settling
				// frames, so a click is a single press.
				Host.MouseButton = true;
				Host.Frame();
				Host.MouseButton = false;
			}
			else Play.Keys(step);
			// Sixty frames follow every step, single key presses included, so sliding cursors and
			// the camera reach their targets before the next step.
			Host.Frames(60);
		}
	}

	/// <summary>
	/// Each copy is preceded by a space, so the result can be appended straight after a step:
	/// Repeat("s", 2) gives " s s".
	/// </summary>
	static string Repeat(string key, int times) { return string.Concat(Enumerable.Repeat(" " + key, times)); }
	static Vector3 At(string name) { return GameObject.Find(name).transform.position; }
	static string Text(string name) { return Play.Get<TextMesh>(name).text; }
	static AudioSource[] Tracks() { return Play.Get<MusicScr>("MusicPlayer").m; }
	/// <summary>
	/// Only the first five tracks are checked.
	/// </summary>
	static int[] Playing() { return Enumerable.Range(0, 5).Where(i => Tracks()[i].isPlaying).ToArray(); }

	[Fact]
	public void MainMenuHighlightWrapsBothWays()
	{
		Play.Scene(0);
		Do("w");
		// Up from the top item wraps to the third.
		Assert.Equal(MainY[2], At("Cursor").y, 2);
		Do("s");
		Assert.Equal(MainY[0], At("Cursor").y, 2);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("space", 1, 0, -40)]
	[InlineData("click:MMCP0", 1, 0, -40)]
	[InlineData("space", 2, 0, -20)]
	[InlineData("click:MMCP0", 2, 0, -20)]
	[InlineData("s space", 1, 20, 1)]
	[InlineData("hover:MMCP1 space", 1, 20, 1)]
	[InlineData("click:MMCP1", 1, 20, 1)]
	public void PlayAndOptionsMoveTheCamera(string steps, int unlocked, float x, float y)
	{
		// With only level 1 unlocked, Play goes straight to the press-any-key view at y -40; with
		// level 2 unlocked it stops at the picker at y -20. Options lands at x 20, y 1.
		Menu(unlocked);
		Do(steps);
		Assert.Equal(x, Camera.main.transform.position.x, 2);
		Assert.Equal(y, Camera.main.transform.position.y, 2);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("w space")]
	[InlineData("hover:MMCP2 space")]
	[InlineData("click:MMCP2")]
	public void QuitQuits(string steps)
	{
		Play.Scene(0);
		// "w" from the first item wraps to Quit, the third.
		Do(steps);
		Assert.True(Host.QuitAsked);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void OptionRowsWrapBothWays()
	{
		Play.Scene(0);
		// Entering options puts the cursor on row 0, so one w wraps to row 6.
		Do("s space w");
		Assert.Equal(RowY[6], At("Cursor").y, 2);
		Do("s");
		Assert.Equal(RowY[0], At("Cursor").y, 2);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("s space d s a s d s d s a s space")]
	[InlineData("click:MMCP1 click:OMIR click:OMAA1 click:OMVS1 click:OMMVI click:OMSVD click:OMCP5")]
	public void OkAppliesAndSavesTheChangedOptions(string steps)
	{
		Play.Scene(0);
		// d changes resolution, a lowers anti-aliasing from 4 to 2, d turns vsync off, d raises
		// music from 30 to 35 and a lowers effects from 60 to 55, one step being 5; space on row 5
		// is OK.
		Do(steps);
		Assert.Equal(0, Camera.main.transform.position.x, 2);
		Assert.Equal("1280x720", Text("ResolutionText"));
		Assert.Equal("35", Text("MusicVolText"));
		Assert.Equal("55", Text("SFXVolText"));
		Assert.Equal(21.49049f, At("CursorAA").x, 2);
		Assert.Equal(22.16733f, At("CursorVS").x, 2);
		Assert.Equal(1280, Screen.width);
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);
		Assert.All(Tracks(), track => Assert.Equal(0.35f, track.volume, 3));
		// Reopening the prefs file makes the reads below come from what OK saved, not from values
		// held in memory.
		Host.Reset(Play.Prefs);
		Assert.Equal(0.35f, PlayerPrefs.GetFloat("MUSV"), 3);
		Assert.Equal(0.55f, PlayerPrefs.GetFloat("SFXV"), 3);
		Assert.Equal(2, PlayerPrefs.GetInt("AASAV"));
		Assert.Equal(0, PlayerPrefs.GetInt("VSSAV"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("s s s space")]
	[InlineData("escape")]
	[InlineData("click:OMCP6")]
	public void BackLeavesThePrefsUnsaved(string back)
	{
		Play.Scene(0);
		// Changes anti-aliasing and music volume, then leaves by back on row 6 (three s from row
		// 3), by escape or by a click; the checks show neither change was applied or saved.
		Do("s space s a s s d " + back);
		Assert.Equal(0, Camera.main.transform.position.x, 2);
		Assert.Equal(MainY[0], At("Cursor").y, 2);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Host.Reset(Play.Prefs);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MUSV"), 3);
		Assert.Equal(4, PlayerPrefs.GetInt("AASAV"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("d d d", "640x480")]
	[InlineData("a a a", "1920x1080")]
	public void ResolutionWrapsAtBothEnds(string keys, string shown)
	{
		Play.Scene(0);
		Do("s space " + keys);
		Assert.Equal(shown, Text("ResolutionText"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("s d d", "CursorAA", 20.3423f)]
	[InlineData("s a a a", "CursorAA", 23.71703f)]
	[InlineData("s s d", "CursorVS", 22.16733f)]
	[InlineData("s s a a", "CursorVS", 20.34395f)]
	public void ChoiceCursorsWrapAtBothEnds(string keys, string cursor, float x)
	{
		Play.Scene(0);
		Do("s space " + keys);
		Assert.Equal(x, At(cursor).x, 2);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData(3, "a", "MusicVolText", "0", "MUSV", 0)]
	[InlineData(3, "d", "MusicVolText", "100", "MUSV", 1)]
	[InlineData(4, "a", "SFXVolText", "0", "SFXV", 0)]
	[InlineData(4, "d", "SFXVolText", "100", "SFXV", 1)]
	public void VolumesStopAt0And100(int row, string key, string text, string shown, string pref, float saved)
	{
		Play.Scene(0);
		// Fifteen steps of 5 is 75 points, more than either volume needs to hit a limit from its
		// default: music at 30 needs 6 down or 14 up, effects at 60 needs 12 down or 8 up.
		Do("s space" + Repeat("s", row) + Repeat(key, 15));
		Assert.Equal(shown, Text(text));
		// From row 3 or 4, 5 - row presses of s reach OK on row 5; Trim drops Repeat's leading
		// space so Split yields no empty step.
		Do(Repeat("s", 5 - row).Trim() + " space");
		// The pref holds the volume as a fraction, so 100 is saved as 1.
		Assert.Equal(saved, PlayerPrefs.GetFloat(pref));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("a a", "1", 0)]
	[InlineData("a d d", "2", -5)]
	[InlineData("click:GMDL click:GMDL", "1", 0)]
	[InlineData("click:GMDL click:GMIL click:GMIL", "2", -5)]
	public void PickerStaysWithin1AndTheUnlockedLevel(string steps, string shown, float stripX)
	{
		Menu(2);
		// Space on Play opens the picker at the highest unlocked level, 2.
		Do("space");
		Assert.Equal("2", Text("CurLevText"));
		// Going down from 2 stops at 1 and going up from 1 stops at 2; the Mini strip sits at x 0
		// for level 1 and x -5 for level 2.
		Do(steps);
		Assert.Equal(shown, Text("CurLevText"));
		Assert.Equal(stripX, At("Mini").x, 2);
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("space")]
	[InlineData("click:GMCP0")]
	public void PickerStartShowsPressAnyKeyAndAnyKeyLoadsTheLevel(string start)
	{
		Menu(2);
		// The component is taken before the load so Assert.Same can show the same music player
		// carries on into level 2.
		MusicScr music = Play.Get<MusicScr>("MusicPlayer");
		Do("space " + start);
		Assert.Equal(-40, Camera.main.transform.position.y, 2);
		// Still scene 0, on the press-any-key view; the next key loads the picked level.
		Assert.Equal(0, Application.loadedLevel);
		Do("x");
		Assert.Equal(2, Application.loadedLevel);
		Assert.Same(music, Play.Get<MusicScr>("MusicPlayer"));
		Assert.Empty(Host.Errors);
	}

	[Theory]
	[InlineData("w space")]
	[InlineData("s s s space")]
	[InlineData("hover:GMCP1 space")]
	[InlineData("click:GMCP1")]
	public void PickerRowsWrapAndBackReturnsToTheMainMenu(string back)
	{
		Menu(2);
		// The picker has two rows, start and back: w from start wraps to back, and three presses
		// of s from start also end on back.
		Do("space " + back);
		Assert.Equal(1, Camera.main.transform.position.y, 2);
		Assert.Equal(MainY[0], At("Cursor").y, 2);
		// This move shows the main menu takes keys again after back.
		Do("s");
		Assert.Equal(MainY[1], At("Cursor").y, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void FirstStartSavesAndAppliesTheDefaults()
	{
		Play.Scene(0);
		// Before any input the scene has already written these defaults, as the reads after
		// reopening the file show.
		Assert.Equal("30", Text("MusicVolText"));
		Assert.Equal("60", Text("SFXVolText"));
		Assert.Equal(22.63549f, At("CursorAA").x, 2);
		Assert.Equal(20.34395f, At("CursorVS").x, 2);
		Assert.Equal(4, QualitySettings.antiAliasing);
		Assert.Equal(1, QualitySettings.vSyncCount);
		Host.Reset(Play.Prefs);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat("MUSV"));
		Assert.Equal(0.6f, PlayerPrefs.GetFloat("SFXV"));
		Assert.Equal(4, PlayerPrefs.GetInt("AASAV"));
		Assert.Equal(1, PlayerPrefs.GetInt("VSSAV"));
		Assert.Equal(1, PlayerPrefs.GetInt("LEVCUR"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SecondStartReadsTheSavedSettings()
	{
		Play.Scene(0);
		// The same keys as the OK test; StartAgain then reopens that file.
		Do("s space s a s d s d s a s space");
		StartAgain();
		Assert.Equal("35", Text("MusicVolText"));
		Assert.Equal("55", Text("SFXVolText"));
		Assert.Equal(21.49049f, At("CursorAA").x, 2);
		Assert.Equal(22.16733f, At("CursorVS").x, 2);
		Assert.Equal(2, QualitySettings.antiAliasing);
		Assert.Equal(0, QualitySettings.vSyncCount);
		// Volume is read after 60 frames, since the music test shows the first track starting
		// between 45 and 55 frames in.
		Host.Frames(60);
		Assert.Equal(0.35f, Tracks()[0].volume, 3);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DrawnCursorFollowsTheMouseButNotOnPressAnyKey()
	{
		Play.Scene(0);
		Host.Mouse = new Vector3(100, 200, 0);
		Host.Frame();
		Host.DrawnItem cursor = Assert.Single(Host.Drawn);
		Assert.Equal("curtex", cursor.What);
		Assert.Equal(100, cursor.Rect.x);
		// The mouse counts pixels up from the bottom and the drawn rect counts down from the top,
		// so 200 becomes Screen.height - 200.
		Assert.Equal(Screen.height - 200, cursor.Rect.y);
		// Space on Play with only level 1 unlocked opens press-any-key, where the cursor is no
		// longer drawn.
		Do("space");
		Assert.DoesNotContain(Host.Drawn, d => d.What == "curtex");
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MusicStartsAfterASecondAndEachTrackEndingPlaysTheNextWrappingAfterTheFifth()
	{
		Play.Scene(0);
		// At 45 frames nothing plays; by 55 the first track does, at the default music volume of
		// 0.3.
		Host.Frames(45);
		Assert.Empty(Playing());
		Host.Frames(10);
		Assert.Equal(new[] { 0 }, Playing());
		Assert.Equal(0.3f, Tracks()[0].volume, 3);
		var order = new System.Collections.Generic.List<int> { 0 };
		// Over 1000 frames exactly one track plays on each frame and every change is recorded, so
		// the order shows the five tracks and then a wrap to 0.
		for (int frame = 0; frame < 1000; frame++)
		{
			Host.Frame();
			int[] now = Playing();
			Assert.Single(now);
			if (now[0] != order.Last()) order.Add(now[0]);
		}
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 0 }, order);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NextTrackKeyStopsAllAndPlaysTheNextWrappingAfterTheFifth()
	{
		Play.Scene(0);
		// After 110 frames track 0 is playing, so each n moves one track on and the fifth press
		// wraps to 0.
		Host.Frames(110);
		foreach (int next in new[] { 1, 2, 3, 4, 0 })
		{
			Play.Keys("n");
			Assert.Equal(new[] { next }, Playing());
		}
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void F1TogglesTheHelpTextMidScreen()
	{
		Play.Scene(0);
		string help = Play.Get<MusicScr>("MusicPlayer").tx;
		Play.Keys("f1");
		Host.DrawnItem shown = Assert.Single(Host.Drawn, d => d.What == help);
		// The help box is placed 250 pixels left of and above the screen centre.
		Assert.Equal(Screen.width / 2 - 250, shown.Rect.x);
		Assert.Equal(Screen.height / 2 - 250, shown.Rect.y);
		Play.Keys("f1");
		Assert.DoesNotContain(Host.Drawn, d => d.What == help);
		Assert.Empty(Host.Errors);
	}
}
