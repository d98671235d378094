// The host's part: builds the level scene that the Unity editor would load, with blank placeholders
// for the art, and hands it to the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reflection;
using AppAdvisory.Ads;
using MadLevelManager;
using UnityEngine;

public static class LevelScene
{
	// MadLevel's order: levelId 1 (people), then levelId 2 (animals).
	public static readonly string[] Names = { "people", "animals" };

	/// <summary>
	/// Set again by each Build. After Application.LoadLevel kills the old scene, the old component
	/// counts as false, so loading a name that Build skips leaves Program seeing no level scene.
	/// </summary>
	public static GarredexRCC4WResManager Manager;
	public static GameObject Goods, Finish, PanelPause;
	public static MadSprite Sprite;
	/// <summary>
	/// Build overwrites the four keys "horn", "pause", "home" and "next", so the entries always
	/// point at the newest scene's buttons; Program's click command looks them up by these keys.
	/// </summary>
	public static Dictionary<string, GameObject> Buttons = new Dictionary<string, GameObject>();

	// Loads the named level; each later Application.LoadLevel comes back to Build.
	public static void Load(string name)
	{
		// Setting the order before loading lets MadLevel's next, has-next and reload calls find
		// the loaded name among these two.
		MadLevel.order = Names;
		// The callback must be in place before LoadLevel, because LoadLevel clears the scene and
		// then invokes it; without it the level would load empty.
		Application.onLoadLevel = Build;
		Application.LoadLevel(name);
	}

	/// <summary>
	/// Turns a level name into a fully wired scene under one root object, then enters that root so
	/// every descendant is awakened together.
	/// </summary>
	static void Build(string name)
	{
		// IndexOf returns -1 for a name not in Names, which gives levelId 0 and the early return;
		// "people" gives 1 and "animals" gives 2.
		int levelId = Array.IndexOf(Names, name) + 1;
		if(levelId == 0)
		{
			Console.WriteLine("loaded level " + name + ": a scene this example doesn't build");
			return;
		}
		// Every part below is parented to this root, so the single Host.Enter at the end collects
		// all of them.
		GameObject scene = new GameObject(name);
		GarredexRCC4WResManager m = Manager = Make("Logic", scene, "logic").AddComponent<GarredexRCC4WResManager>();
		m.levelId = levelId;
		// Boats and needy prefabs are made with no parent, so Host.Enter(scene) leaves them out of
		// the scene; only a copy made through Object.Instantiate enters it and can be found by tag
		// or by FindObjectsOfType.
		m.Vehicles = new[] { Boat(false), Boat(true) };
		m.PrefabMan = NeedyPrefab(NeedyType.man);
		m.PrefabWomman = NeedyPrefab(NeedyType.woman);
		m.PrefabBoy = NeedyPrefab(NeedyType.boy);
		m.PrefabGirl = NeedyPrefab(NeedyType.girl);
		m.PrefabPregWoman = NeedyPrefab(NeedyType.pregwoman);
		m.PrefabGranny = NeedyPrefab(NeedyType.granny);
		m.PrefabCow = NeedyPrefab(NeedyType.cow);
		m.PrefabGoat = NeedyPrefab(NeedyType.goat);
		m.PrefabPig = NeedyPrefab(NeedyType.pig);
		// The counts decide how many points each list holds: 10 for men and women, and 2 each for
		// kids, pregnant women and grannies.
		m.MenAndWomenSpawnPoints = Parts("SpawnPoint", 10, scene);
		m.KidsSpawnPoints = Parts("KidSpawnPoint", 2, scene);
		m.PregWomanSpawnPoints = Parts("PregWomanSpawnPoint", 2, scene);
		m.GrannySpawnPoints = Parts("GrannySpawnPoint", 2, scene);
		m.initPositions = Parts("InitPosition", 3, scene);
		m.Cam = Make("Cam", scene);
		m.Cam.AddComponent<RCCCarCamera>();
		m.Cam.AddComponent<AudioListener>();
		m.SecondCam = Make("SecondCam", scene);
		m.PanelControls = Make("PanelControls", scene);
		m.PanelTips = Make("PanelTips", scene);
		m.PanelGame = Make("PanelGame", scene);
		// The cleared and failed panels start inactive, so Show lists them only once the game
		// scripts switch them on.
		m.PanelLevelCleared = Make("PanelLevelCleared", scene, "Untagged", false);
		m.PanelLevelFailed = Make("PanelLevelFailed", scene, "Untagged", false);
		m.healthbars = Parts("HealthBar", 3, scene, false);
		// Every public UILabel field on the manager gets its own object, named after the field, so
		// a UILabel field added later is filled without a line here; Show reads the labels back
		// the same way.
		foreach(FieldInfo field in typeof(GarredexRCC4WResManager).GetFields())
		{
			if(field.FieldType == typeof(UILabel))
			{
				field.SetValue(m, Make(field.Name, scene).AddComponent<UILabel>());
			}
		}
		m.MiniMap = Make("MiniMap", scene, "Untagged", false);
		// MiniMapZoom is pointed at the UIMiniMap on the same inactive object, and Show reports
		// its zoom.
		m.MiniMap.AddComponent<MiniMapZoom>().miniMap = m.MiniMap.AddComponent<UIMiniMap>();

		// Host.Enter runs Awake on VFXManager and BGMManager, which stores them in their static
		// instance fields.
		GameObject vfx = Make("VFX", scene, "vfx");
		vfx.AddComponent<AudioSource>();
		vfx.AddComponent<AudioListener>();
		VFXManager vfxManager = vfx.AddComponent<VFXManager>();
		// Each clip is named so that Show can print which clip each AudioSource played last.
		vfxManager.hornClip = new AudioClip { name = "horn" };
		vfxManager.buttonClip = new AudioClip { name = "button" };
		GameObject bgm = Make("BGM", scene, "bgm");
		bgm.AddComponent<AudioSource>();
		bgm.AddComponent<BGMManager>().screamClip = new AudioClip { name = "lady scream" };
		Make("AdManager", scene, "adm").AddComponent<AdManagerScript>();
		Make("Passenger", scene, "passenger");

		Buttons["horn"] = Make("HornButton", scene);
		Buttons["horn"].AddComponent<HornButton>();
		Buttons["pause"] = Make("PauseButton", scene);
		PauseButton pause = Buttons["pause"].AddComponent<PauseButton>();
		// PanelPause is also kept in a static field so that Show can list it; it starts inactive.
		pause.PanelPause = PanelPause = Make("PanelPause", scene, "Untagged", false);
		pause.PanelGame = m.PanelGame;
		Buttons["home"] = Make("HomeButton", scene);
		Buttons["home"].AddComponent<HomeButton>();
		Buttons["next"] = Make("LoadNextLevelButton", scene);
		Buttons["next"].AddComponent<LoadNextLevelButton>();
		GameObject resetProfile = Make("ResetProfile", scene);
		// Kept for Program's sprite command, which invokes whichever input delegates the game
		// scripts have assigned to it.
		Sprite = resetProfile.AddComponent<MadSprite>();
		resetProfile.AddComponent<ResetProfileScript>().resetOnRKey = true;
		// Goods and Finish are kept so that Program's hit and finish commands can send them
		// collision and trigger messages.
		Goods = Make("Goods", scene);
		Goods.AddComponent<BoxCollider>();
		Goods.AddComponent<GoodsObj>();
		Finish = Make("FinishLine", scene);
		Finish.AddComponent<BoxCollider>();
		Finish.AddComponent<FinishLine>();

		// This must come last, because Awake runs inside Enter and would otherwise see fields that
		// are not set yet.
		Host.Enter(scene);
	}

	// Vehicle 1 carries the needy; vehicle 2 also picks a passenger.
	static GameObject Boat(bool picksPassenger)
	{
		// The "Player" tag is what Program.Vehicle searches for, and it matches only a copy of
		// this boat that has entered the scene.
		GameObject boat = Make("Boat", null, "Player");
		boat.AddComponent<Rigidbody>();
		boat.AddComponent<RCCCarControllerV2>();
		MyVehicleProp prop = boat.AddComponent<MyVehicleProp>();
		prop.isPassengerPick = picksPassenger;
		// Five seats, three animal places and three camera views, named with index suffixes, such
		// as Seat0 to Seat4.
		prop.boatSitPos = Parts("Seat", 5, boat);
		prop.boatAnimPos = Parts("AnimalPlace", 3, boat);
		prop.refLeftStandPos = Make("LeftStandPos", boat);
		prop.refRightStandPos = Make("RightStandPos", boat);
		prop.PassengerCam = Make("PassengerCam", boat, "Untagged", false);
		prop.LeftCam = Make("LeftCam", boat, "Untagged", false);
		prop.RightCam = Make("RightCam", boat, "Untagged", false);
		prop.camViews = Parts("CamView", 3, boat);
		prop.playerChar = Make("Driver", boat);
		prop.playerChar.AddComponent<UnityEngine.Animation>();
		prop.vehDoor = Make("Door", boat);
		prop.vehMaterial = new Material { name = "paint" };
		prop.vehTextures = new[] { new Texture { name = "colour 1" }, new Texture { name = "colour 2" }, new Texture { name = "colour 3" } };
		prop.isCharAvailable = prop.isColorChangeable = prop.isDoorAvailable = true;
		// Program.Part finds these colliders by tag (boat_left, boat_right, veh_body) or by the
		// name Hull, for the board, finish and hit commands.
		Make("BoatLeft", boat, "boat_left").AddComponent<BoxCollider>();
		Make("BoatRight", boat, "boat_right").AddComponent<BoxCollider>();
		Make("Body", boat, "veh_body").AddComponent<BoxCollider>();
		Make("Hull", boat).AddComponent<BoxCollider>();
		return boat;
	}

	/// <summary>
	/// Builds one prefab per NeedyType, named after the enum value, with a Needy whose rings and
	/// body are child objects.
	/// </summary>
	static GameObject NeedyPrefab(NeedyType kind)
	{
		GameObject prefab = Make(kind.ToString(), null);
		Needy needy = prefab.AddComponent<Needy>();
		needy.needyType = kind;
		needy.HighlightRingSZ = Make("RingSafeZone", prefab);
		needy.HighlightRingHosp = Make("RingHospital", prefab);
		needy.Body = Make("Body", prefab);
		needy.Body.AddComponent<Renderer>();
		needy.dresses = new[] { new Material { name = "dress" } };
		prefab.AddComponent<BoxCollider>();
		prefab.AddComponent<UnityEngine.Animation>();
		prefab.AddComponent<NJGMapItem>().type = 1;
		return prefab;
	}

	/// <summary>
	/// Builds count children named name plus index, placed 10 units apart along x; for example,
	/// Parts("CamView", 3, boat) places CamView2 at (20, 0, 5).
	/// </summary>
	static GameObject[] Parts(string name, int count, GameObject parent, bool active = true)
	{
		GameObject[] parts = new GameObject[count];
		for(int i = 0; i < count; i ++)
		{
			parts[i] = Make(name + i, parent, "Untagged", active);
			parts[i].transform.position = new Vector3(10f * i, 0f, 5f);
		}
		return parts;
	}

	static GameObject Make(string name, GameObject parent, string tag = "Untagged", bool active = true)
	{
		GameObject gameObject = new GameObject(name);
		gameObject.tag = tag;
		gameObject.SetActive(active);
		// The implicit bool makes both a null parent and a destroyed one leave the new object at
		// root level.
		if(parent)
		{
			gameObject.transform.parent = parent.transform;
		}
		return gameObject;
	}
}
