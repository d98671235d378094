/*
 * Each test pins one rule that the job tests lean on, starting the scene with Play and then
 * calling the manager or boat directly where a command isn't enough. Spawn counts by level,
 * emergency flags, boat capacity, health bars, control modes, music and message timing are each
 * checked on their own.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules and branches that the jobs rest on.
public class RuleTests : SceneTest
{
	[Theory]
	[InlineData(2, 2, 0)]
	[InlineData(4, 3, 0)]
	[InlineData(8, 4, 3)]
	[InlineData(13, 6, 3)]
	[InlineData(18, 8, 3)]
	[InlineData(25, 10, 3)]
	public void PeopleSpawnedByLevelBand(int level, int adults, int others)
	{
		// Adults are men and women, and from level 8 up 3 others are added; level 13, for example,
		// has 6 adults and 3 others.
		Play("save level1 " + level, "load people", "run 0.1");
		Needy[] needy = Program.NeedyLeft();
		Assert.Equal(adults, needy.Count(n => n.needyType == NeedyType.man || n.needyType == NeedyType.woman));
		Assert.Equal(others, needy.Length - adults);
	}

	[Fact]
	public void PregnantWomenAndGranniesAreEmergencies()
	{
		for(int seed = 1; seed <= 5; seed ++)
		{
			Play("save level1 21", "load people");
			// Reseeding after the scene loads but before the spawn at 0.1 s gives five different
			// draws of needy types.
			UnityEngine.Random.InitState(seed);
			Do("run 0.1");
			Assert.All(Program.NeedyLeft().Where(n => n.needyType == NeedyType.pregwoman || n.needyType == NeedyType.granny), n => Assert.True(n.isEmergency));
		}
	}

	// Boardings 0.5 s apart, so several are inside one 1.5 s boarding.
	[Theory]
	[InlineData("people", "save level1 21", 5, "Not enough space in boat! Pls drop the rescued people first.")]
	[InlineData("animals", "save level2 8", 3, "Not enough space in boat! Pls drop the rescued animals first.")]
	public void FullBoatRefuses(string scene, string level, int capacity, string message)
	{
		GarredexRCC4WResManager m = Play(level, "load " + scene, "run 2");
		// The loop boards one more than capacity, 6 for people, and that last boarding is refused.
		for(int i = 0; i <= capacity; i ++)
		{
			// Board picks only needy whose collider is still enabled, and boarding disables it, so
			// each pass takes a new one.
			Board(n => true);
			Do("run 0.5");
		}
		Assert.Equal(message, m.labelMsg.text);
		Do("run 2");
		Assert.Equal(capacity, Aboard().Length);
	}

	[Fact]
	public void HealthBarsStepDownToFailure()
	{
		GarredexRCC4WResManager m = Play("load people", "run 2");
		// Each hit hides the next health bar from the front, and the third hit, with none left,
		// fails the level.
		m.VehicleHit(false);
		Assert.Equal(new[] { false, true, true }, m.healthbars.Select(h => h.activeSelf));
		m.VehicleHit(false);
		Assert.Equal(new[] { false, false, true }, m.healthbars.Select(h => h.activeSelf));
		Assert.False(m.PanelLevelFailed.activeSelf);
		m.VehicleHit(false);
		Assert.True(m.PanelLevelFailed.activeSelf);
	}

	[Fact]
	public void FinishLineWithoutPassengerShowsMessage()
	{
		// With vehicle 2 the finish line needs a passenger; the message is still up 3.9 s later
		// and gone by 4.1 s.
		GarredexRCC4WResManager m = Play("save vehicle 2", "load people", "run 2", "finish", "run 3.9");
		Assert.False(m.PanelLevelCleared.activeSelf);
		Assert.Equal("No Passenger! Pick up the passenger and come.", m.labelMsg.text);
		Do("run 0.2");
		Assert.Equal("", m.labelMsg.text);
	}

	[Theory]
	[InlineData(1, false, false, false)]
	[InlineData(2, true, false, false)]
	[InlineData(3, true, true, false)]
	[InlineData(4, true, false, true)]
	public void ControlModes(int mode, bool mobile, bool tilt, bool wheel)
	{
		// Mode 1 has no mobile controls, 2 is mobile, 3 is mobile with tilt steering and 4 is
		// mobile with a steering wheel; the controls panel shows only with mobile.
		GarredexRCC4WResManager m = Play("save control " + mode, "load people", "run 2");
		RCCCarControllerV2 car = Boat.GetComponent<RCCCarControllerV2>();
		Assert.Equal(new[] { mobile, tilt, wheel, mobile }, new[] { car.mobileController, car.useAccelerometerForSteer, car.steeringWheelControl, m.PanelControls.activeSelf });
	}

	[Fact]
	public void MusicOffTurnsListenersOff()
	{
		Play("save music 0", "load people", "run 0.1");
		Assert.All(Object.FindObjectsOfType<AudioListener>(), l => Assert.False(l.enabled));
	}

	[Fact]
	public void NewerMessageOutlivesOlderTimer()
	{
		// The first zone message appears at 5.1 s and is shown again at 7.1 s. At 9.1 s it is
		// still up even though the first is 4 s old, and by 10.2 s it is cleared.
		GarredexRCC4WResManager m = Play("load people", "run 5.1", "zone 2", "run 2", "zone 2", "run 2");
		Assert.Equal("No people to drop at safe zone!", m.labelMsg.text);
		Do("run 1.1");
		Assert.Equal("", m.labelMsg.text);
	}
}
