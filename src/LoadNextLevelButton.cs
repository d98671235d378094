/*
 * Clicking loads the next level, or the level select scene when there is no next level.
 */
using UnityEngine;
using MadLevelManager;

public class LoadNextLevelButton : MonoBehaviour {
		
	void OnClick() {
		if (MadLevel.HasNext()) {
			MadLevel.LoadNext();
		} else {
			MadLevel.LoadLevelByName("LevelSelect");
		}
	}	
}
