/*
 * Ends the level when the player or the vehicle body enters this trigger, but only if the manager
 * on the logic-tagged object reports that a passenger has been picked up.
 */
using UnityEngine;

public class FinishLine : MonoBehaviour {

	private GameObject logicController;
	// Use this for initialization
	void Start () {
		logicController = GameObject.FindGameObjectWithTag ("logic");
	}
	
	void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag("Player") || col.CompareTag("veh_body")) {
			// Without a passenger the level stays open, and a reminder message is shown with 4 as
			// its second argument.
			if(logicController.GetComponent < GarredexRCC4WResManager >().IsPassengerPickedByAuto())
				logicController.GetComponent<GarredexRCC4WResManager>().LevelCleared ();
			else
				logicController.GetComponent < GarredexRCC4WResManager >().ShowDispMsg("No Passenger! Pick up the passenger and come.", 4f);
		}
	}
}
