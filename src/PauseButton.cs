/*
 * Pausing stops game time, swaps the game panel for the pause panel and disables every
 * AudioListener it finds.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {

	public GameObject PanelPause, PanelGame;
	
	void OnClick () {
		Time.timeScale = 0f;
		PanelPause.SetActive (true);
		PanelGame.SetActive (false);
		AudioListener[] sounds = FindObjectsOfType<AudioListener> ();
		foreach (AudioListener sound in sounds) {
			sound.enabled = false;
		}
	}
}
