using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the level scene that the example builds, through the example's own commands, so it
// runs through the game's scripts as the game joins them.
public abstract class SceneTest
{
	protected static GarredexRCC4WResManager Play(params string[] lines)
	{
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1f;
		UnityEngine.Random.InitState(1);
		Do("save colors 2 1");
		Do(lines);
		return LevelScene.Manager;
	}

	protected static void Do(params string[] lines)
	{
		foreach(string line in lines)
		{
			Program.Do(line);
		}
	}

	// The first needy left in the scene that fits, and isn't boarding, touches the boat's left side.
	protected static Needy Board(Func<Needy, bool> fits)
	{
		Needy[] left = Program.NeedyLeft();
		int i = Array.FindIndex(left, n => n.GetComponent<BoxCollider>().enabled && fits(n));
		Do("board " + i + " left");
		return left[i];
	}

	protected static Needy[] Aboard()
	{
		return UnityEngine.Object.FindObjectsOfType<Needy>().Where(n => n.transform.parent != null).ToArray();
	}

	protected static MyVehicleProp Boat
	{
		get { return Program.Vehicle().GetComponent<MyVehicleProp>(); }
	}
}
