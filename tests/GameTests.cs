/*
 * Runs the game's scripts in the scenes that Scenes builds and checks what they print, set and
 * store: the menus, level selection, flight, the joystick, landing and failure, the timer, the
 * mission text, the rotor, the soldier and the minimap. The constructor resets the static state
 * that the scripts read and captures standard output, so Lines counts only what the current test
 * printed. A test loads a scene with Engine.Load or Level. It drives the scene through Input,
 * slider values, positions or the scripts' public methods, advances time with Frames, and then
 * asserts on objects found by name or by type.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, so the tests run one at a time, each from a fresh scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
	const string Interstitial = "ad: an interstitial would show";
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own empty writer.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public GameTests()
	{
		// Registering again is harmless, because Engine.Register overwrites a builder under the
		// same name.
		Scenes.Register();
		PlayerPrefs.store.Clear();
		Input.held.Clear();
		Input.touches.Clear();
		Input.mousePosition = new Vector3();
		Application.platform = RuntimePlatform.LinuxPlayer;
		GamePlayValues.isLevelFailed = GamePlayValues.islevelCompleted = false;
		// Standard output feeds Lines, while Debug.Log and LogError write to standard error, which
		// is thrown away here.
		Console.SetOut(output);
		Console.SetError(TextWriter.Null);
	}

	static void Frames(int count)
	{
		// Each frame is 0.02 seconds of game time while timeScale stays 1, so 50 frames make one
		// second.
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	static GameObject Named(string name) => Engine.objects.Find(o => o.name == name);
	/// <summary>
	/// Levels are numbered from 1, and the scene adds them to Levels in order, so level n is child
	/// n - 1.
	/// </summary>
	static GameObject LevelPart(int level, string part) => Named("Levels").transform.GetChild(level - 1).FindChild(part).gameObject;
	/// <summary>
	/// Whole lines are compared after trimming, so a trailing '\r' or a longer line with the same
	/// start does not count.
	/// </summary>
	int Lines(string line) => output.ToString().Split('\n').Count(l => l.Trim() == line);

	static HeliScript Level(int number)
	{
		// The level number is stored before the load, so the Start calls that run during
		// Engine.Load can see it.
		PlayerPrefs.SetInt("levelNumber", number);
		Engine.Load("Level" + number);
		return Scenes.Find<HeliScript>();
	}

	// Puts the heli at (0, y, z) at full throttle and flies it straight on for the given frames.
	static HeliScript Fly(HeliScript heli, float y, float z, int frames)
	{
		// Transforms are world space, so this moves the heli's box at once, and the next
		// Physics.Step sees the new overlaps.
		heli.transform.position = new Vector3(0, y, z);
		heli.accel.value = 1;
		Frames(frames);
		return heli;
	}

	static void Stick(float x, float y)
	{
		// The button goes down while the pointer is still where it was, (0, 0) after the
		// constructor. That is the joystick camera's centre, so the press lands over the knob. The
		// pointer moves only afterwards, so later frames see the button held at the new spot.
		Input.held.Add(KeyCode.Mouse0);
		Frames(1);
		Input.mousePosition = new Vector3(x, y, 0);
	}

	[Fact]
	public void MainMenuShowsAdsSwapsPanelsAndLoadsScenes()
	{
		Engine.Load("UIMainMenu");
		UIMainMenu menu = Scenes.Find<UIMainMenu>();
		Assert.Equal(1, Lines(Interstitial));
		menu.OnMoreGamesClick();
		Assert.Equal(1, Lines("opens market://search?q=pub:Example Studio"));
		menu.OnExitClick();
		Assert.Equal(2, Lines(Interstitial));
		Assert.True(menu.exitPanel.activeSelf && !menu.gamePanel.activeSelf);
		menu.OnNoClick();
		Assert.True(menu.gamePanel.activeSelf && !menu.exitPanel.activeSelf);
		Input.held.Add(KeyCode.Escape);
		// Escape stays held for ten frames but adds only one interstitial, because GetKeyDown is
		// true only on the first frame.
		Frames(10);
		Assert.Equal(3, Lines(Interstitial));
		Assert.True(menu.exitPanel.activeSelf && !menu.gamePanel.activeSelf);
		menu.OnYesClick();
		Assert.True(Engine.quit);
		// The scene can still change after the quit, because these tests call methods and Frames
		// directly, and neither checks Engine.quit.
		menu.OnRemoveAdsClick();
		Frames(1);
		// LoadLevel only prints and records the scene; the switch happens at the end of the next
		// frame.
		Assert.Equal(1, Lines("loads scene UIMainMenu"));
		Scenes.Find<UIMainMenu>().OnPlayClick();
		Frames(1);
		Assert.Equal("UILevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void LevelSelectionUnlocksLevelOneAndStartsTheChosenLevel()
	{
		Engine.Load("UILevelSelection");
		UILevelSelection selection = Scenes.Find<UILevelSelection>();
		Assert.Equal(1, PlayerPrefs.GetInt("unlockedLevels"));
		Assert.Equal(1, Lines("ad: a video would show"));
		Assert.True(AdsManager.isAdmobInterstitialLoaded());
		for (int icon = 1; icon <= 5; icon++)
			selection.OnImageClicked(icon);
		// Distinct makes the five clicks count only if they open five different pages.
		Assert.Equal(5, output.ToString().Split('\n').Distinct().Count(l => l.StartsWith("opens market://details?id=")));
		selection.OnLevelClick(1);
		Assert.True(LevelPart(1, "Selected").activeSelf);
		selection.OnNextClick();
		Assert.True(selection.loadingScreen.activeSelf);
		Frames(1);
		Assert.Equal("Level1", Application.loadedLevelName);
		Engine.Load("UILevelSelection");
		Scenes.Find<UILevelSelection>().OnBackClick();
		Frames(1);
		Assert.Equal("UIMainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void LockedLevelsStayLockedAndLeaveNextDoingNothing()
	{
		PlayerPrefs.SetInt("unlockedLevels", 3);
		Engine.Load("UILevelSelection");
		UILevelSelection selection = Scenes.Find<UILevelSelection>();
		Assert.Equal(new[] { true, false, false, true, true, true }, Enumerable.Range(1, 6).Select(l => LevelPart(l, "Lock").activeSelf));
		selection.OnLevelClick(3);
		selection.OnLevelClick(4);
		Assert.False(LevelPart(3, "Selected").activeSelf);
		Assert.True(LevelPart(4, "Selected").activeSelf);
		selection.OnNextClick();
		Frames(1);
		Assert.Equal("UILevelSelection", Application.loadedLevelName);
		Assert.False(selection.loadingScreen.activeSelf);
		Assert.Equal(3, PlayerPrefs.GetInt("levelNumber"));
	}

	[Fact]
	public void ThrottleAndJoystickFlyTheHeli()
	{
		HeliScript heli = Level(1);
		heli.accel.value = 1;
		Frames(100);
		// 100 frames are 2 seconds at full throttle.
		Assert.InRange(HeliScript.speed, 3, 3.5f);
		Assert.Equal(HeliScript.speed / 10, heli.aeroSound.pitch, 4);
		Assert.Matches("^3[0-9][0-9] kph$", heli.speedText.text);
		Assert.Equal("100 m", heli.altitudeText.text);
		// 300 pixels is 3 world units on the joystick camera, which equals the radius set in
		// Scenes, so this is a full push to the left.
		Stick(-300, 0);
		Frames(50);
		Assert.InRange(heli.transform.eulerAngles.y, 340, 359);
		Assert.InRange(heli.HeliMesh.eulerAngles.z, 1, 10);
		Input.mousePosition = new Vector3(0, 300, 0);
		float height = heli.transform.position.y;
		Frames(20);
		Assert.True(heli.transform.position.y < height - 5);
	}

	[Fact]
	public void SpeedEasesBackClimbsSlidesAndBrakes()
	{
		// The heli flies at full throttle for 8 seconds, then eases back for another 8.
		HeliScript heli = Fly(Level(1), 126.21f, 0, 400);
		heli.accel.value = 0;
		Frames(400);
		Assert.InRange(HeliScript.speed, 3, 3.01f);
		heli.accel.value = 1;
		Stick(0, -300);
		float height = heli.transform.position.y;
		Frames(20);
		Assert.True(heli.transform.position.y > height + 5);
		foreach ((KeyCode key, float slide) in new[] { (KeyCode.Q, -0.09f), (KeyCode.E, 0.09f) })
		{
			Input.held.Add(key);
			Vector3 before = heli.transform.position;
			Frames(1);
			Input.held.Remove(key);
			// The sideways step is measured along the heli's own right axis, so the check holds
			// whatever way the heli faces; it is exact to 3 decimals.
			Assert.Equal(slide, Vector3.Dot(heli.transform.position - before, heli.transform.rotation * new Vector3(1, 0, 0)), 3);
		}
		heli.FwdRevSwitching();
		Assert.Equal("D", heli.fwdRevText.text);
		float z = heli.transform.position.z;
		Frames(1);
		Assert.True(heli.transform.position.z < z);
		heli.FwdRevSwitching();
		Assert.Equal("R", heli.fwdRevText.text);
		heli.HandBrakePressed();
		Frames(400);
		Assert.InRange(HeliScript.speed, 0, 0.01f);
	}

	[Fact]
	public void JoystickKnobFollowsTheMouseWithinItsRadius()
	{
		Level(1);
		Joystick joystick = Scenes.Find<Joystick>();
		Stick(150, 0);
		Frames(1);
		// 150 pixels is 1.5 units, half of the radius of 3, which gives 0.5. Later, -600 pixels is
		// 6 units, past the radius, and it reads as -1.
		Assert.Equal(0.5f, joystick.GetPosition().x, 3);
		Input.mousePosition = new Vector3(0, -600, 0);
		Frames(1);
		Assert.Equal(-1, joystick.GetPosition().y, 3);
		Input.held.Clear();
		Frames(1);
		Assert.Equal(0, joystick.GetPosition().magnitude);
	}

	[Fact]
	public void OnAPhoneOnlyATouchThatBeganOnTheKnobDragsIt()
	{
		Application.platform = RuntimePlatform.Android;
		Level(1);
		Joystick joystick = Scenes.Find<Joystick>();
		Action<int, float, TouchPhase> touch = (finger, x, phase) =>
		{
			Input.touches.Clear();
			Input.touches.Add(new Touch { fingerId = finger, position = new Vector2(x, 0), phase = phase });
			Frames(1);
		};
		// Finger 1 begins at x 1000, which is 10 units from the camera centre and off the 2-unit
		// knob box. Finger 2 begins at 0, which is on the knob.
		touch(1, 1000, TouchPhase.Began);
		touch(1, 150, TouchPhase.Moved);
		Assert.Equal(0, joystick.GetPosition().x);
		touch(2, 0, TouchPhase.Began);
		touch(2, 150, TouchPhase.Moved);
		Assert.Equal(0.5f, joystick.GetPosition().x, 3);
		touch(2, 150, TouchPhase.Ended);
		touch(2, 300, TouchPhase.Moved);
		Assert.Equal(0, joystick.GetPosition().x);
	}

	// The hand brake stops the heli, which is then put on the pad.
	static void StopOnThePad(HeliScript heli)
	{
		heli.HandBrakePressed();
		Frames(300);
		// At (0, 50, 1990) the heli's box spans y 23.79 to 76.21 and z 1980 to 2000, so it
		// overlaps the pad, which spans y 0 to 30 and z 1970 to 2030.
		Fly(heli, 50, 1990, 10);
	}

	[Fact]
	public void OnlyASlowLandingOnThePadCompletesTheLevel()
	{
		// The heli starts at z 1700 and at this height clears the building, so it is already
		// inside the brake zone, which spans z 1500 to 2500.
		HeliScript heli = Fly(Level(1), 50, 1700, 150);
		Assert.False(heli.levelCompletedSound.isPlaying);
		Assert.True(heli.HandBrakeButton.activeSelf && heli.FwdRevButton.activeSelf);
		StopOnThePad(heli);
		Assert.True(heli.levelCompletedSound.isPlaying);
		Frames(60);
		Assert.True(GamePlayValues.islevelCompleted);
		Assert.False(GamePlayValues.isLevelFailed);
	}

	[Fact]
	public void BrakeZoneShowsItsButtonsOnlyWhileTheHeliIsInIt()
	{
		// At z 1600 the heli spans z 1590 to 1610 and y 100 to 152.42, which is inside the brake
		// zone; at z 0 it is outside.
		HeliScript heli = Fly(Level(1), 126.21f, 1600, 2);
		Assert.True(heli.HandBrakeButton.activeSelf && heli.FwdRevButton.activeSelf);
		Fly(heli, 126.21f, 0, 2);
		Assert.False(heli.HandBrakeButton.activeSelf || heli.FwdRevButton.activeSelf);
	}

	[Fact]
	public void CrashingIntoTheBuildingExplodesAndFailsTheLevel()
	{
		// The heli spans y 13.79 to 66.21 and starts with its front at z 860, 40 units short of
		// the building's face at z 900. The loop waits for the clone that Instantiate names
		// "Explosion(Clone)".
		HeliScript heli = Fly(Level(1), 40, 850, 0);
		for (int i = 0; i < 200 && !Named("Explosion(Clone)"); i++)
			Frames(1);
		Assert.True(heli.levelFailedSound.isPlaying);
		Assert.False(GamePlayValues.isLevelFailed);
		Frames(50);
		Assert.True(GamePlayValues.isLevelFailed);
	}

	[Theory]
	[InlineData(30, 1150)]
	[InlineData(420, 850)]
	public void AFailureBeforeThePadLeavesTheLevelUncompleted(float y, float z)
	{
		// At (30, 1150) the heli's bottom, 3.79, is below the water's top at 5, and the water
		// starts at z 1200. At (420, 850) the heli spans y 393.79 to 446.21, which is already
		// inside the missile's box.
		HeliScript heli = Fly(Level(1), y, z, 100);
		StopOnThePad(heli);
		Frames(100);
		Assert.True(GamePlayValues.isLevelFailed);
		Assert.False(GamePlayValues.islevelCompleted);
	}

	[Fact]
	public void WaterAfterThePadLeavesTheLevelCompleted()
	{
		HeliScript heli = Fly(Level(1), 50, 1990, 10);
		// At y 30, z 1250 the heli's box reaches into the water trigger after it has touched the
		// pad.
		Fly(heli, 30, 1250, 100);
		Assert.True(GamePlayValues.islevelCompleted);
		Assert.False(GamePlayValues.isLevelFailed);
	}

	[Fact]
	public void TimerCountsDownAndFailsTheLevelOnceAtZero()
	{
		Level(4);
		Timer timer = Scenes.Find<Timer>();
		// 35 seconds leave 5, so level 4 starts at 40 seconds, which matches "00:39" below.
		Frames(50 * 35);
		Assert.Equal("00:05", timer.timeText.text);
		Frames(50 * 5);
		Assert.Equal("00:00", timer.timeText.text);
		Assert.Equal(1, Lines("sound: TimerFailSound"));
		Frames(100);
		Assert.True(GamePlayValues.isLevelFailed);
		Assert.Equal(1, Lines("sound: TimerFailSound"));
	}

	[Theory]
	[InlineData(1, "00:44")]
	[InlineData(2, "01:49")]
	[InlineData(3, "00:59")]
	[InlineData(4, "00:39")]
	[InlineData(5, "01:44")]
	[InlineData(6, "01:59")]
	public void EachLevelStartsItsTimerAtItsOwnTimeUntilFrozen(int level, string afterOneSecond)
	{
		Level(level);
		Frames(50);
		Assert.Equal(afterOneSecond, Scenes.Find<Timer>().timeText.text);
		// freeze is static, so the change is seen by every Timer.
		Timer.freeze = true;
		Frames(100);
		Assert.Equal(afterOneSecond, Scenes.Find<Timer>().timeText.text);
	}

	[Fact]
	public void MissionTextIsTypedLetterByLetterUntilFinished()
	{
		Level(1);
		MissionStatement mission = Scenes.Find<MissionStatement>();
		Assert.Equal("F", mission.textComp.text);
		Assert.True(mission.typeSound.isPlaying);
		Frames(4);
		Assert.Equal("Fl", mission.textComp.text);
		Frames(200);
		Assert.Equal("Fly over the building and land on the pad.", mission.textComp.text);
		Assert.False(mission.typeSound.isPlaying);
		mission.Finish();
		Assert.False(mission.statementPanel.activeSelf);
	}

	[Fact]
	public void RotorSpinsFasterWithTheSpeed()
	{
		HeliScript heli = Level(1);
		Transform rotor = Named("Rotor").transform;
		Func<float> step = () =>
		{
			float before = rotor.eulerAngles.z;
			Frames(1);
			// Adding 360 before the modulo keeps the step positive when the angle wraps past 360.
			return (rotor.eulerAngles.z - before + 360) % 360;
		};
		float idle = step();
		Assert.InRange(idle, 10, 11);
		Fly(heli, 126.21f, 0, 200);
		Assert.True(step() > idle + 10);
	}

	[Theory]
	[InlineData("Player", 1)]
	[InlineData("Untagged", 0)]
	public void SoldierDiesWhenThePlayerEntersItsTrigger(string tag, int deaths)
	{
		HeliScript heli = Level(1);
		heli.tag = tag;
		// The heli spans z 1685 to 1705 and y 3.79 to 56.21, which already overlaps the soldier's
		// trigger, at z 1695 to 1705 and y 0 to 10.
		Fly(heli, 30, 1695, 2);
		Assert.Equal(deaths, Lines("Soldier plays Rifle_Death_03"));
	}

	[Fact]
	public void MinimapPartsGiveTheirRadiusRotationAndRect()
	{
		Level(1);
		// The scene builds the map's RectTransform with sizeDelta (200, 100).
		Assert.Equal(50, Scenes.Find<InnerMap>().getMapRadius());
		Scenes.Find<MapArrow>().rotate(Quaternion.Euler(0, 0, 90));
		Assert.Equal(90, Named("MapArrow").transform.eulerAngles.z, 3);
		Assert.Same(Named("MarkerGroup").transform, Scenes.Find<MarkerGroup>().MarkerGroupRect);
	}
}
