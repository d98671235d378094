/*
 * Holds per-vehicle data in public fields: price and unlock state, driving stats, paint material
 * and textures, and reference objects for character, passenger, boat positions and cameras. It has
 * no behaviour of its own.
 */
using UnityEngine;
using ChartboostSDK;

public class MyVehicleProp : MonoBehaviour {

	public int vehId;
	public float price;
	public bool isUnlocked;
	public bool isNOS;
	public GameObject body;
	public GameObject playerChar;
	public int colorId;
	/// <summary>
	/// These defaults apply unless a vehicle sets its own values.
	/// </summary>
	public float maxSpeed = 150f;
	public float handling = 6f;
	public float brake = 6f;
	public GameObject shadow;
	public float height;
	public Material vehMaterial;
	public Texture[] vehTextures;
	public GameObject refSitPos, refStandPos, refLeftStandPos, refRightStandPos;
	public GameObject[] boatSitPos;
	public GameObject[] boatAnimPos;
	public GameObject PassengerCam, LeftCam, RightCam;
	public GameObject[] camViews;
	public bool isCharAvailable;
	public bool isColorChangeable;
	public bool isDoorAvailable;
	public GameObject vehDoor;
	public bool isPassengerPick;

}
