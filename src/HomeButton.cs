/*
 * Clicking resets the time scale, so a pause does not carry over, and then loads the garage scene.
 */
using UnityEngine;
using MadLevelManager;


	public class HomeButton : MonoBehaviour {
		
		public string LevelName;
		
		void OnClick() {
			Time.timeScale = 1f;
			Application.LoadLevel("SceneGarage");
		}
	}
