// The scenes, built from the game's classes with their fields set as each scene holds them.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	public static void Register()
	{
		Engine.Register("UIMainMenu", MainMenu);
		Engine.Register("UILevelSelection", LevelSelection);
		// All six level names share the one Level builder, so every level scene holds the same
		// objects.
		for (int level = 1; level <= 6; level++)
			Engine.Register("Level" + level, Level);
	}

	// The first behaviour of type T in the scene.
	public static T Find<T>() where T : Component =>
		Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c);

	/// <summary>
	/// The GameObject constructor adds the object to Engine.objects, so anything made while a
	/// builder runs belongs to the scene being loaded. The parent only links the child for GetChild
	/// and FindChild; it does not move it.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, bool active = true)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// Each component gets an object of its own, named after it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component, new() =>
		Make(name, parent).AddComponent<T>();

	/// <summary>
	/// The position is the box's centre and the sizes are full extents, so the box spans position ±
	/// size / 2.
	/// </summary>
	static GameObject Box(string name, float x, float y, float z, float width, float height, float depth,
		string tag = "Untagged", bool trigger = false)
	{
		GameObject o = Make(name);
		o.tag = tag;
		o.transform.position = new Vector3(x, y, z);
		// Raycasts and Physics.Step see only objects that carry a Collider.
		Collider box = o.AddComponent<Collider>();
		box.size = new Vector3(width, height, depth);
		box.isTrigger = trigger;
		return o;
	}

	static void MainMenu()
	{
		UIMainMenu menu = Add<UIMainMenu>("MainMenu");
		menu.gamePanel = Make("GamePanel");
		// The exit panel starts hidden, so only the game panel shows at load.
		menu.exitPanel = Make("ExitPanel", null, false);
		menu.buttonSound = Add<AudioSource>("ButtonSound");
	}

	static void LevelSelection()
	{
		UILevelSelection selection = Add<UILevelSelection>("LevelSelection");
		selection.totalLevels = 6;
		selection.levelsSelection = Make("Levels");
		// Levels get their children in order, Level1 to Level6, so child i - 1 is level i. Each
		// level has an active Lock and a hidden Selected child.
		for (int i = 1; i <= 6; i++)
		{
			Transform level = Make("Level" + i, selection.levelsSelection.transform).transform;
			Make("Lock", level);
			Make("Selected", level, false);
		}
		selection.loadingScreen = Make("LoadingScreen", null, false);
		selection.buttonSound = Add<AudioSource>("ButtonSound");
	}

	static void Level()
	{
		// The heli's centre is at y 126.21 and its height is 52.42, so its bottom sits at 126.21 -
		// 26.21 = 100, the ground plane's top being at 0.
		GameObject heliObject = Box("Heli", 0, 126.21f, 0, 10, 52.42f, 20, "Player");
		// This is the only Rigidbody in the level, and Physics.Step skips pairs without one, so
		// every enter and exit message involves the heli.
		heliObject.AddComponent<Rigidbody>();
		HeliScript heli = heliObject.AddComponent<HeliScript>();
		heli.HeliObject = Make("HeliObject", heli.transform).transform;
		heli.HeliMesh = Make("HeliMesh", heli.HeliObject).transform;
		Add<rotationScript>("Rotor", heli.transform);
		heli.accel = Add<Slider>("Accel");
		heli.ExplosionSound = Add<AudioSource>("ExplosionSound");
		heli.levelFailedSound = Add<AudioSource>("LevelFailedSound");
		heli.levelCompletedSound = Add<AudioSource>("LevelCompletedSound");
		heli.aeroSound = Add<AudioSource>("AeroSound");
		heli.warningPanel = Make("WarningPanel", null, false);

		// The joystick sits far from the level's boxes, so it never overlaps them. Its camera is
		// at z -10 and faces +z, so a pointer offset of (x, y) pixels casts a ray x / 100 and y /
		// 100 units from the box's centre.
		GameObject stick = Box("Joystick", 5000, 5000, 0, 2, 2, 1);
		Joystick joystick = stick.AddComponent<Joystick>();
		joystick.radius = 3;
		joystick.cameraObject = Make("JoystickCamera");
		joystick.cameraObject.transform.position = new Vector3(5000, 5000, -10);
		joystick.cameraObject.AddComponent<Camera>();
		heli.moveJoystickObject = stick;

		heli.explosion = Make("Explosion", null, false);
		heli.fwdRevText = Add<Text>("FwdRevText");
		heli.fwdRevText.text = "R";
		heli.altitudeText = Add<Text>("AltitudeText");
		heli.speedText = Add<Text>("SpeedText");
		heli.HandBrakeButton = Make("HandBrakeButton", null, false);
		heli.FwdRevButton = Make("FwdRevButton", null, false);

		Timer timer = Add<Timer>("Timer");
		timer.timeText = Add<Text>("TimeText");
		timer.level_fail_sound = Add<AudioSource>("TimerFailSound");

		GameObject panel = Make("MissionPanel");
		MissionStatement mission = Add<MissionStatement>("Mission");
		mission.statementPanel = panel;
		mission.typeSound = Add<AudioSource>("TypeSound");
		mission.textComp = Add<Text>("MissionText", panel.transform);
		mission.textComp.text = "Fly over the building and land on the pad.";

		// The soldier is a trigger box spanning z 1695 to 1705 and y 0 to 10.
		Box("Soldier", 0, 5, 1700, 10, 10, 10, "Untagged", true).AddComponent<soldiers>().gameObject.AddComponent<Animation>();

		// The ground, with its top at y 0.
		Box("Plane", 0, -1, 0, 100000, 2, 100000);
		// The missile spans y 400 to 500 and z 800 to 1200.
		Box("Missile", 0, 450, 1000, 400, 100, 400, "Missile");
		// The building spans y 0 to 60, z 900 to 1100 and x from -100 to 100.
		Box("Building", 0, 30, 1000, 200, 60, 200, "Building");
		// The water is a trigger spanning y -5 to 5 and z 1200 to 1400.
		Box("Daylight Simple Water", 0, 0, 1300, 400, 10, 200, "Untagged", true);
		// The brake zone is a trigger spanning y 0 to 300 and z 1500 to 2500.
		Box("BrakePoint", 0, 150, 2000, 400, 300, 1000, "BrakePoint", true);
		// The pad is a trigger spanning y 0 to 30, z 1970 to 2030 and x from -30 to 30.
		Box("LandingPoint", 0, 15, 2000, 60, 30, 60, "LandingPoint", true);

		GameObject map = Make("InnerMap");
		// The minimap's size; a map part reads its radius from it.
		map.AddComponent<RectTransform>().sizeDelta = new Vector2(200, 100);
		map.AddComponent<Image>();
		map.AddComponent<InnerMap>();
		Make("MapArrow").AddComponent<RectTransform>().gameObject.AddComponent<MapArrow>();
		Make("MarkerGroup").AddComponent<RectTransform>().gameObject.AddComponent<MarkerGroup>();
	}
}
