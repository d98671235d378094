// The start: plays the host's part for the game's scripts. It builds the level scene (LevelScene), runs
// the engine stand-in's frames, and turns each line typed on standard input into what a player or the
// scene does. Every result it shows comes from the game's own scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AppAdvisory.Ads;
using UnityEngine;

public static class Program
{
	// What the garage and menu scenes save, by the name the save command takes.
	static readonly Dictionary<string, string> SavedInts = new Dictionary<string, string>
	{
		{ "vehicle", "PREFS_CUR_VEHID" }, { "control", GameData.PREFS_GAME_CONTROL }, { "music", GameData.PREFS_MUSIC_STATE },
		{ "level1", "PREFS_CUR_LEVEL_ENV1" }, { "level2", "PREFS_CUR_LEVEL_ENV2" }
	};

	public static void Main()
	{
		// A fixed seed makes Random.Range give the same sequence each run, so the same input
		// always gives the same output.
		UnityEngine.Random.InitState(1);
		string line;
		// ReadLine returns null at the end of input, which ends the program.
		while((line = Console.ReadLine()) != null)
		{
			Do(line);
		}
	}

	public static void Do(string line)
	{
		// Dropping empty entries lets repeated spaces separate words, and a blank line gives no
		// words and does nothing.
		string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A missing argument, a badly formatted number or an unknown dictionary key throws here;
		// it is reported, and the next line is still read.
		try
		{
			if(a.Length > 0 && !Command(a))
			{
				Console.WriteLine("unknown command: " + line);
			}
		}
		catch(Exception e)
		{
			Console.WriteLine("can't do '" + line + "': " + e.Message);
		}
	}

	/// <summary>
	/// Returns false only when the first word matches no case; a refused command still returns
	/// true, so it is not reported as unknown.
	/// </summary>
	static bool Command(string[] a)
	{
		GarredexRCC4WResManager m = LevelScene.Manager;
		// These five commands work without a level scene; the rest need Manager, which is false
		// when it is null or its scene has been killed.
		if(!m && !new[] { "save", "load", "run", "press", "show" }.Contains(a[0]))
		{
			Console.WriteLine("no level scene is loaded");
			return true;
		}
		switch(a[0])
		{
			case "save":
				// For example, "save colors 2 0 1" stores "2,0,1", while "save unlocked 1 0 1"
				// stores true, false, true, since only 1 counts as true.
				if(a[1] == "colors" || a[1] == "unlocked")
				{
					int[] values = a.Skip(2).Select(int.Parse).ToArray();
					if(a[1] == "colors")
						PlayerPrefsX.SetIntArray(GameData.PREFS_VEH_COLOR, values);
					else
						PlayerPrefsX.SetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS, values.Select(v => v == 1).ToArray());
				}
				else
				{
					// The second word is looked up in SavedInts, so "save level1 3" sets
					// PREFS_CUR_LEVEL_ENV1 to 3; any other word throws KeyNotFoundException.
					PlayerPrefs.SetInt(SavedInts[a[1]], int.Parse(a[2]));
				}
				break;
			case "load":
				// A name that is not in LevelScene.Names still clears the scene but builds
				// nothing.
				LevelScene.Load(a[1]);
				break;
			case "run":
				// Host.Run rounds seconds times 64 to whole frames, so "run 0.5" gives 32 frames
				// and "run 0.001" gives none.
				Host.Run(float.Parse(a[1]));
				break;
			case "press":
				// Parsing ignores case, so "press r" works; the key is held for exactly one frame.
				Host.Press((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
				break;
			case "click":
				// SendMessage calls OnClick on every behaviour of that button, not only the button
				// script.
				LevelScene.Buttons[a[1]].SendMessage("OnClick", null);
				break;
			case "sprite":
				MadLevelManager.MadSprite sprite = LevelScene.Sprite;
				// An unknown word and an unassigned delegate both end up null and print the same
				// message.
				MadLevelManager.MadSprite.InputDelegate input = a[1] == "enter" ? sprite.onMouseEnter : a[1] == "exit" ? sprite.onMouseExit : a[1] == "down" ? sprite.onMouseDown : a[1] == "tap" ? sprite.onTap : null;
				if(input == null)
					Console.WriteLine("the sprite has no " + a[1] + " handler (yet)");
				else
					input(sprite);
				break;
			case "board":
				// The index counts in the same order as Show's "needy left" list, because both
				// call NeedyLeft.
				Needy[] left = NeedyLeft();
				int i = int.Parse(a[1]);
				if(i < 0 || i >= left.Length)
					Console.WriteLine("no needy number " + i + " in the scene");
				else if(!left[i].GetComponent<BoxCollider>().enabled)
					Console.WriteLine("needy " + i + " has its collider off: no trigger");
				else
					left[i].gameObject.SendMessage("OnTriggerEnter", Part(a[2] == "left" ? "boat_left" : a[2] == "right" ? "boat_right" : null));
				break;
			case "zone":
				// Only level 1 holds people; every other levelId drops animals.
				if(m.levelId == 1)
					m.DropPpl(int.Parse(a[1]));
				else
					m.DropAnimals(int.Parse(a[1]));
				break;
			case "hit":
				LevelScene.Goods.SendMessage("OnCollisionEnter", new Collision { collider = Part("Hull") });
				break;
			case "finish":
				LevelScene.Finish.SendMessage("OnTriggerEnter", Part("veh_body"));
				break;
			case "retry":
				m.ResetLevel();
				break;
			case "nextlevel":
				m.NextLevel();
				break;
			case "unlock":
				m.UnlockVehicle(int.Parse(a[1]));
				break;
			case "resetpoint":
				// The reset point always gets a zero rotation.
				m.SetLastResetPoint(new Vector3(float.Parse(a[1]), float.Parse(a[2]), float.Parse(a[3])), Quaternion.Euler(0f, 0f, 0f));
				break;
			case "cam":
				m.ChangeCam();
				break;
			case "speed":
				// With no active Player-tagged object, Vehicle returns null and this throws, which
				// Do reports.
				Vehicle().GetComponent<RCCCarControllerV2>().speed = float.Parse(a[1]);
				break;
			case "show":
				Show();
				break;
			default:
				return false;
		}
		return true;
	}

	public static Needy[] NeedyLeft()
	{
		// A needy with a parent sits on a boat, so only the unparented ones count as left;
		// inactive ones are not found at all.
		return UnityEngine.Object.FindObjectsOfType<Needy>().Where(n => n.transform.parent == null).ToArray();
	}

	public static GameObject Vehicle()
	{
		return GameObject.FindGameObjectWithTag("Player");
	}

	// The boat's collider of that tag or name.
	static Collider Part(string tagOrName)
	{
		// First throws InvalidOperationException when no active collider has that tag or name.
		return UnityEngine.Object.FindObjectsOfType<Collider>().First(c => c.tag == tagOrName || c.gameObject.name == tagOrName);
	}

	/// <summary>
	/// Prints the level name, time scale and prefs even with no scene; the panel, needy and boat
	/// lines need Manager, and the camera, boat and controller lines also need an active boat.
	/// </summary>
	static void Show()
	{
		GarredexRCC4WResManager m = LevelScene.Manager;
		Console.WriteLine("level: " + Application.loadedLevelName + "; time scale " + Time.timeScale);
		if(m)
		{
			// activeSelf reads each object's own flag, so a panel whose parent is inactive is
			// still listed.
			GameObject[] shown = { m.PanelGame, m.PanelLevelCleared, m.PanelLevelFailed, LevelScene.PanelPause, m.PanelControls, m.PanelTips, m.MiniMap };
			Console.WriteLine("panels shown: " + string.Join(", ", shown.Where(p => p.activeSelf).Select(p => p.name)) + "; minimap zoom " + m.MiniMap.GetComponent<UIMiniMap>().zoom);
			Console.WriteLine("health bars: " + string.Join(" ", m.healthbars.Select(h => h.activeSelf ? "on" : "off")));
			// Labels whose text is still empty are left out.
			Console.WriteLine("labels: " + string.Join(", ", typeof(GarredexRCC4WResManager).GetFields().Where(f => f.FieldType == typeof(UILabel)).Select(f => (UILabel)f.GetValue(m)).Where(l => l.text != string.Empty).Select(l => l.gameObject.name + " \"" + l.text + "\"")));
			Console.WriteLine("needy left: " + string.Join(", ", NeedyLeft().Select((n, i) => i + " " + Describe(n))));
			Console.WriteLine("aboard: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<Needy>().Where(n => n.transform.parent != null).Select(n => n.transform.parent.gameObject.name + " " + Describe(n))));
			Console.WriteLine("audio listeners: " + string.Join(" ", UnityEngine.Object.FindObjectsOfType<AudioListener>().Select(l => l.enabled ? "on" : "off")));
			Console.WriteLine("sounds: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Select(s => s.gameObject.name + " " + (s.lastPlayed ? s.lastPlayed.name : "none"))));
			Console.WriteLine("ads: " + Fields(AdManagerScript.instance) + "; reset-profile sprite scale " + LevelScene.Sprite.transform.localScale);
		}
		if(m && Vehicle())
		{
			MyVehicleProp prop = Vehicle().GetComponent<MyVehicleProp>();
			GameObject[] cams = { m.Cam, m.SecondCam, prop.LeftCam, prop.RightCam, prop.PassengerCam };
			// SecondCam gets " at " plus its parent's name when it has been reparented.
			Console.WriteLine("camera: " + string.Join(", ", cams.Where(c => c.activeSelf).Select(c => c.name + (c == m.SecondCam && c.transform.parent != null ? " at " + c.transform.parent.gameObject.name : ""))) + "; following " + (m.Cam.GetComponent<RCCCarCamera>().playerCar ? "the boat" : "nothing"));
			Console.WriteLine("boat: at " + prop.transform.position + ", colour " + (prop.vehMaterial.mainTexture ? prop.vehMaterial.mainTexture.name : "none") + ", driver " + prop.playerChar.GetComponent<UnityEngine.Animation>().lastPlayed + ", kinematic " + prop.GetComponent<Rigidbody>().isKinematic + ", ready " + RCCCarControllerV2.isReady);
			Console.WriteLine("car controller: " + Fields(prop.GetComponent<RCCCarControllerV2>()));
		}
		// Only keys that have been saved are printed; the int keys are read with GetInt, and the
		// two array keys as their comma-joined strings.
		Console.WriteLine("prefs: " + string.Join(", ", SavedInts.Values.Concat(new[] { "prefs_overall_ppl_pts", "prefs_overall_anim_pts" }).Where(PlayerPrefs.HasKey).Select(k => k + "=" + PlayerPrefs.GetInt(k))
			.Concat(new[] { GameData.PREFS_VEH_COLOR, GameData.PREFS_VEH_UNLOCKEDSTATUS }.Where(PlayerPrefs.HasKey).Select(k => k + "=" + PlayerPrefs.GetString(k)))));
	}

	static string Describe(Needy n)
	{
		return n.needyType + (n.isEmergency ? " (emergency)" : "") + " anim " + n.GetComponent<UnityEngine.Animation>().lastPlayed + " map " + n.GetComponent<NJGMapItem>().type;
	}

	static string Fields(object o)
	{
		// DeclaredOnly keeps inherited fields such as enabled out, so only the type's own public
		// fields are printed.
		return string.Join(", ", o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(f => f.Name + " " + f.GetValue(o)));
	}
}
