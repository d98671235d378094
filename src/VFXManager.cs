/*
 * Awake stores this behaviour in the static instance field; PlayHorn and PlayButton each play
 * their clip once through the object's own AudioSource.
 */
using UnityEngine;

public class VFXManager : MonoBehaviour {

	public static VFXManager instance;

	public AudioClip hornClip;
	public AudioClip buttonClip;

	void Awake()
	{
		instance = this;
	}

	public void PlayHorn()
	{
		GetComponent<AudioSource>().PlayOneShot(hornClip);
	}

	public void PlayButton()
	{
		GetComponent<AudioSource>().PlayOneShot(buttonClip);
	}
}
