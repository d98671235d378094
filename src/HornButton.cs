/*
 * Clicking plays the horn sound through VFXManager only when a vfx-tagged object exists, and in
 * every case asks the logic manager to play the Horn animation.
 */
using UnityEngine;

public class HornButton : MonoBehaviour {

	private GameObject logicController;
	private GameObject vfxObj;
	// Use this for initialization
	void Start () {
		logicController = GameObject.FindGameObjectWithTag ("logic");
		vfxObj = GameObject.FindGameObjectWithTag ("vfx");
	}
	
	void OnClick () {
		if (vfxObj) {
			VFXManager.instance.PlayHorn();
		}
		logicController.GetComponent < GarredexRCC4WResManager >().PlayAnim("Horn");
		}
	}
