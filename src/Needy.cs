/*
 * Sets up a person waiting for pickup. At start it randomly marks them as an emergency or not,
 * shows the matching highlight ring and picks a random dress material. When a boat side trigger
 * touches them, it passes the person and a side (-1 left, +1 right) to the logic manager.
 */
using UnityEngine;

public class Needy : MonoBehaviour {

	private GameObject logicController;
	private GameObject vfxObj;
	public GameObject Body;
	public NeedyType needyType = NeedyType.man;
	public Material[] dresses;
	public GameObject HighlightRingSZ, HighlightRingHosp;
	public bool isEmergency;

	// Use this for initialization
	void Start () {
		logicController = GameObject.FindGameObjectWithTag ("logic");
		vfxObj = GameObject.FindGameObjectWithTag ("vfx");
		HighlightRingHosp.SetActive (false);
		HighlightRingSZ.SetActive (false);
		Init ();
	}

	void Init()
	{
		// The integer Random.Range excludes its upper bound, so results 0 to 4 out of 0 to 9 give
		// an even chance of an emergency.
		if (Random.Range (0, 10) < 5) 
		{
			HighlightRingHosp.SetActive(true);
			HighlightRingSZ.SetActive(false);
			isEmergency = true;
		} 
		else 
		{
			HighlightRingHosp.SetActive(false);
			HighlightRingSZ.SetActive(true);
			isEmergency = false;
		}
		if (Body) {
			Body.GetComponent<Renderer>().material = dresses[Random.Range(0, dresses.Length)];
		}
		// This runs after the random pick, so pregnant women and grannies are always emergencies
		// whatever the roll gave.
		if (needyType == NeedyType.pregwoman || needyType == NeedyType.granny) {
			HighlightRingHosp.SetActive(true);
			HighlightRingSZ.SetActive(false);
			isEmergency = true;
		}
	}

	public void HideGlow()
	{
		HighlightRingSZ.SetActive(false);
		HighlightRingHosp.SetActive(false);
	}

	public void ShowGlow()
	{
		if (isEmergency) {
			HighlightRingHosp.SetActive(true);
		} else {
			HighlightRingSZ.SetActive(true);
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (col.CompareTag ("boat_left")) {
			logicController.GetComponent<GarredexRCC4WResManager> ().NeedyBoatEntry (gameObject, -1);
		} else if (col.CompareTag ("boat_right")) {
			logicController.GetComponent<GarredexRCC4WResManager> ().NeedyBoatEntry (gameObject, 1);
		}
	}
}
