/*
 * Reports a vehicle hit to the logic object's manager when this object collides with anything not
 * tagged Player, box or veh_body.
 */
using UnityEngine;

public class GoodsObj : MonoBehaviour {

	private GameObject logicController;
	private bool isCollisionAllowed = true;
	private bool accident = true;
	// Use this for initialization
	void Start () {
		logicController = GameObject.FindGameObjectWithTag ("logic");
	}
	
	void OnCollisionEnter(Collision col)
	{
		// Collisions that happen before the car controller reports ready are ignored.
		if (RCCCarControllerV2.isReady) {
			if(!col.collider.CompareTag ("Player")){
				if(!col.collider.CompareTag ("box")){
					if (!col.collider.CompareTag ("veh_body")) {
					if(isCollisionAllowed)
						logicController.GetComponent<GarredexRCC4WResManager>().VehicleHit (accident);
					}
				}
			}
		}
	}
}
