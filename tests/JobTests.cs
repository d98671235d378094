/*
 * Each test starts the level scene through Play with a list of commands, drives it further with
 * Do, and then checks the resulting objects, label texts and saved preferences. Play clears
 * PlayerPrefs, resets the time scale and reseeds the random generator before every run, so tests
 * share no state. Within a test, only the command order matters. Run times add up: "run 1"
 * followed by another "run 1" checks the scene at 2 s.
 */
using System.Linq;
using AppAdvisory.Ads;
using UnityEngine;
using Xunit;

// One test a job of ../shared/jobs.md.
public class JobTests : SceneTest
{
	[Fact]
	public void StartPeopleLevel()
	{
		// Level 6 starts with control mode 2 and music on, and the first "run 1" stops at 1 s,
		// before the camera has a player car.
		GarredexRCC4WResManager m = Play("save level1 6", "save control 2", "save music 1", "load people", "run 1");
		Assert.Equal("Level 6", m.levelName.text);
		Assert.Equal("Rescue Operation Begins!", m.labelMsg.text);
		Assert.True(AdManagerScript.instance.adsStopped);
		Assert.All(Object.FindObjectsOfType<AudioListener>(), l => Assert.True(l.enabled));
		Assert.Contains(Boat.transform.position, m.initPositions.Select(p => p.transform.position));
		Assert.Null(m.Cam.GetComponent<RCCCarCamera>().playerCar);
		// By 2 s the camera follows the boat and the car controller is live.
		Do("run 1");
		Assert.Same(Boat.transform, m.Cam.GetComponent<RCCCarCamera>().playerCar);
		RCCCarControllerV2 car = Boat.GetComponent<RCCCarControllerV2>();
		Assert.True(car.mobileController && car.canControl && car.engineRunning && m.PanelControls.activeSelf);
		Assert.Equal("Idle", Boat.playerChar.GetComponent<Animation>().lastPlayed);
		// The texture name comes from the "save colors 2 1" that Play issues before every test.
		Assert.Equal("colour 2", Boat.vehMaterial.mainTexture.name);
		Assert.All(m.healthbars.Append(m.MiniMap), g => Assert.True(g.activeSelf));
		Assert.Equal(5f, m.MiniMap.GetComponent<UIMiniMap>().zoom);
		// At 5 s the start message is cleared.
		Do("run 3");
		Assert.Equal("", m.labelMsg.text);
	}

	[Theory]
	[InlineData(3, 3)]
	[InlineData(9, 8)]
	public void StartAnimalLevel(int level, int count)
	{
		// Level 3 spawns 3 animals and level 9 spawns 8.
		Play("save level2 " + level, "load animals", "run 0.1");
		Needy[] animals = Program.NeedyLeft();
		Assert.Equal(count, animals.Length);
		foreach(Needy animal in animals)
		{
			// The cast applies to x before the division, so x 35.7 gives 35 / 10 = 3, a cow, and
			// 55 gives 5, a goat; 70 or more gives a pig.
			int point = (int)animal.transform.position.x / 10;
			Assert.Equal(point < 4 ? NeedyType.cow : point < 7 ? NeedyType.goat : NeedyType.pig, animal.needyType);
		}
	}

	[Fact]
	public void BoardNeedy()
	{
		// Boarding from the right side switches to the boat's right camera and makes its rigidbody
		// kinematic while the boarding lasts.
		GarredexRCC4WResManager m = Play("save level1 1", "load people", "run 2", "board 0 right");
		Needy needy = Object.FindObjectsOfType<Needy>()[0];
		Assert.True(Boat.RightCam.activeSelf && Boat.GetComponent<Rigidbody>().isKinematic);
		Assert.False(m.Cam.activeSelf || m.PanelGame.activeSelf || needy.GetComponent<BoxCollider>().enabled || needy.HighlightRingHosp.activeSelf || needy.HighlightRingSZ.activeSelf);
		Assert.Equal(needy.needyType == NeedyType.man ? "m_show_hand" : "f_show_hand", needy.GetComponent<Animation>().lastPlayed);
		// At 3.6 s the boarding is done: the needy sits at the first seat, has earned 10 points,
		// its map item type is 0, and the main camera is back.
		Do("run 1.6");
		Assert.Same(Boat.boatSitPos[0].transform, needy.transform.parent);
		Assert.Equal("10 pts", m.levelPts.text);
		Assert.Equal(0, needy.GetComponent<NJGMapItem>().type);
		Assert.True(m.Cam.activeSelf && !Boat.RightCam.activeSelf);
	}

	[Theory]
	[InlineData("people", "save level1 21", "No people to drop at safe zone!", "No sick people to drop at Hospital!")]
	[InlineData("animals", "save level2 8", "No animals to drop at safe zone!", "No sick animals to drop at Hospital!")]
	public void DropAtZones(string scene, string level, string noneSafe, string noneSick)
	{
		GarredexRCC4WResManager m = Play(level, "load " + scene, "run 2");
		// Each boarding adds 10 points, so two give 20.
		Board(n => n.isEmergency);
		Do("run 2");
		Board(n => !n.isEmergency);
		// Dropping the non-emergency one at zone 2, the safe zone, adds 25 to reach 45.
		Do("run 2", "zone 2", "run 0.1");
		Assert.Equal("45 pts", m.levelPts.text);
		Assert.True(Aboard().Single().isEmergency);
		Do("zone 2");
		Assert.Equal(noneSafe, m.labelMsg.text);
		// Dropping the emergency one at zone 1, the hospital, adds 15 to reach 60.
		Do("zone 1", "run 0.1");
		Assert.Equal("60 pts", m.levelPts.text);
		Assert.Empty(Aboard());
		// Zone 1 again with the boat empty finds nobody sick to drop.
		Do("zone 1");
		Assert.Equal(noneSick, m.labelMsg.text);
	}

	[Fact]
	public void ClearLevelWhenAllDropped()
	{
		GarredexRCC4WResManager m = Play("save level1 1", "load people", "run 2");
		// Level 1 has a single needy, so one drop clears it. An emergency goes to zone 1 for 10 +
		// 15 = 25, and any other goes to zone 2 for 10 + 25 = 35.
		bool emergency = Board(n => true).isEmergency;
		Do("run 2", "zone " + (emergency ? 1 : 2), "run 1");
		int points = emergency ? 25 : 35;
		Assert.True(m.PanelLevelCleared.activeSelf);
		Assert.Equal(new[] { "1", "0", "0", "0", "Total: " + points + " pts", "Overall: " + points + " pts" }, new[] { m.label_LSMenAndWomen, m.label_LSKids, m.label_LSPregnantWoman, m.label_LSGranny, m.label_LSTotPoints, m.label_LSOverallPoints }.Select(l => l.text));
		Assert.Equal(points, PlayerPrefs.GetInt("prefs_overall_ppl_pts"));
		// Clearing level 1 saves level 2 as the current one.
		Assert.Equal(2, PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV1"));
		Assert.Equal(1, AdManagerScript.instance.interstitialsAsked);
	}

	[Fact]
	public void ClearLevelAtFinishLine()
	{
		// With no vehicle saved, touching the finish clears the level without any boarding, and
		// level 3 then saves 4.
		GarredexRCC4WResManager m = Play("save level1 3", "load people", "run 2", "finish");
		Assert.True(m.PanelLevelCleared.activeSelf);
		Assert.Equal(4, PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV1"));
	}

	[Fact]
	public void FailOnHit()
	{
		// A hit with nobody aboard leaves the level running; after a boarding, one more hit opens
		// the failed panel.
		GarredexRCC4WResManager m = Play("save level1 1", "load people", "run 1", "hit");
		Assert.False(m.PanelLevelFailed.activeSelf);
		Do("run 1", "board 0 left", "run 2", "hit");
		Assert.True(m.PanelLevelFailed.activeSelf && !m.PanelGame.activeSelf);
		Assert.All(m.healthbars, h => Assert.False(h.activeSelf));
		Assert.Equal(new[] { "0", "Total: 10 pts", "Overall: 10 pts" }, new[] { m.label_LFMenAndWomen, m.label_LFTotPoints, m.label_LFOverallPoints }.Select(l => l.text));
		// Calling LevelFailed a second time must not add the 10 points again or ask for a second
		// interstitial.
		m.LevelFailed();
		Assert.Equal(10, PlayerPrefs.GetInt("prefs_overall_ppl_pts"));
		Assert.Equal(1, AdManagerScript.instance.interstitialsAsked);
	}

	[Fact]
	public void RetryStartsAfresh()
	{
		// Level 3 spawns 3 needy, and retry must restore all of them, empty the boat and reset the
		// level points.
		GarredexRCC4WResManager m = Play("save level1 3", "load people", "run 2", "board 0 left", "run 2", "hit", "retry", "run 0.1");
		Assert.Equal(3, Program.NeedyLeft().Length);
		Assert.Empty(Aboard());
		Assert.Equal("0 pts", m.levelPts.text);
		Assert.True(m.PanelGame.activeSelf && !m.PanelLevelFailed.activeSelf);
		Do("run 1", "board 0 left", "run 2", "hit");
		// Overall points carry across the retry: 10 from the failed try plus 10 from this one.
		Assert.Equal(20, PlayerPrefs.GetInt("prefs_overall_ppl_pts"));
	}

	[Fact]
	public void NextLevelSpawnsOnceAndHidesClearedPanel()
	{
		// Level 2 spawns 2 needy, so a count of 4 would mean the next level spawned twice.
		GarredexRCC4WResManager m = Play("save level1 1", "load people", "run 2", "finish", "nextlevel", "run 0.1");
		Assert.False(m.PanelLevelCleared.activeSelf);
		Assert.Equal("Level 2", m.levelName.text);
		Assert.Equal(2, Program.NeedyLeft().Length);
	}

	// At 0.5 s, before the camera is assigned, too.
	[Theory]
	[InlineData("press H")]
	[InlineData("click horn")]
	public void Horn(string how)
	{
		Play("load people", "run 0.5", how);
		Assert.Equal("horn", VFXManager.instance.GetComponent<AudioSource>().lastPlayed.name);
		Assert.Equal("Horn", Boat.playerChar.GetComponent<Animation>().lastPlayed);
	}

	[Fact]
	public void ChangeCamWrapsToFollowCamera()
	{
		// Pressing C moves the second camera to the boat's view 1, the "cam" command steps it to
		// view 2, and another C returns to the main camera.
		GarredexRCC4WResManager m = Play("load people", "run 2", "press C");
		Assert.True(m.SecondCam.activeSelf && !m.Cam.activeSelf);
		Assert.Same(Boat.camViews[1].transform, m.SecondCam.transform.parent);
		Assert.Equal("button", VFXManager.instance.GetComponent<AudioSource>().lastPlayed.name);
		Do("cam");
		Assert.Same(Boat.camViews[2].transform, m.SecondCam.transform.parent);
		Do("press C");
		Assert.True(m.Cam.activeSelf && !m.SecondCam.activeSelf);
	}

	[Fact]
	public void PauseStopsTime()
	{
		// Time stops under pause, so after 11 s of running, the start message that clears at 5 s
		// in normal play is still shown.
		GarredexRCC4WResManager m = Play("load people", "run 1", "click pause", "run 10");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(LevelScene.PanelPause.activeSelf && !m.PanelGame.activeSelf);
		Assert.All(Object.FindObjectsOfType<AudioListener>(), l => Assert.False(l.enabled));
		Assert.Equal("Rescue Operation Begins!", m.labelMsg.text);
	}

	[Fact]
	public void HomeLoadsGarage()
	{
		// Leaving by home must set back to 1 the time scale that pause set to 0.
		Play("load people", "run 1", "click pause", "click home");
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("SceneGarage", Application.loadedLevelName);
	}

	[Theory]
	[InlineData("people", "animals")]
	[InlineData("animals", "LevelSelect")]
	public void NextLevelButton(string scene, string loaded)
	{
		// The next button goes from people to animals, and from animals to level select.
		Play("load " + scene, "run 0.1", "click next");
		Assert.Equal(loaded, Application.loadedLevelName);
	}

	[Fact]
	public void ResetProfileSpriteScalesOnHover()
	{
		Play("load people", "run 0.1", "sprite enter");
		Assert.Equal(Vector3.one * 1.5f, LevelScene.Sprite.transform.localScale);
		Do("sprite exit");
		Assert.Equal(Vector3.one, LevelScene.Sprite.transform.localScale);
	}

	[Theory]
	[InlineData("sprite tap")]
	[InlineData("sprite down")]
	[InlineData("press R")]
	public void ResetProfile(string how)
	{
		// Every way of resetting deletes the saved level and reloads the people scene, which
		// brings a new manager.
		GarredexRCC4WResManager m = Play("save level1 4", "load people", "run 0.1");
		Do(how);
		Assert.False(PlayerPrefs.HasKey("PREFS_CUR_LEVEL_ENV1"));
		Assert.NotSame(m, LevelScene.Manager);
		Assert.Equal("people", Application.loadedLevelName);
	}

	[Fact]
	public void UnlockVehicleSavesStatus()
	{
		// Unlocking 3 sets the third entry and leaves the saved first entry true and the second
		// false.
		Play("save unlocked 1 0 0", "load people", "run 0.1", "unlock 3");
		Assert.Equal(new[] { true, false, true }, PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS));
	}

	// Reset is allowed from 7 s; the boat goes back after more than 5 s below speed 5.
	[Theory]
	[InlineData("speed 4", true)]
	[InlineData("speed 5", false)]
	[InlineData("passenger camera", false)]
	[InlineData("hit", false)]
	public void AutoReset(string setup, bool reset)
	{
		// The reset point is at x 50, so finding the boat there marks a reset.
		Play("load people", "run 2", "resetpoint 50 0 0");
		if(setup == "passenger camera")
			Boat.PassengerCam.SetActive(true);
		else
			Do(setup);
		// At 12 s no reset has happened yet; the next 0.1 s shows whether one happens by 12.1 s.
		Do("run 10");
		Assert.NotEqual(50f, Boat.transform.position.x);
		Do("run 0.1");
		Assert.Equal(reset, Boat.transform.position.x == 50f);
	}
}
