/*
 * Awake stores this behaviour in the static instance field, and PlayLadyScream plays screamClip
 * once through the object's own AudioSource.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour {

	public static BGMManager instance;

	public AudioClip screamClip;

	void Awake()
	{
		instance = this;
	}

	public void PlayLadyScream()
	{
		GetComponent<AudioSource>().PlayOneShot(screamClip);
	}
}
