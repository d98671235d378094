/*
 * Runs one rescue level. At start it spawns the saved vehicle at a random start point and scatters
 * people (levelId 1) or animals (levelId 2) over spawn points, with the count set by the saved
 * level number. After a short delay it hands control of the vehicle to the player. NeedyBoatEntry
 * seats a needy in the boat, and DropPpl or DropAnimals unload them at a zone for points, lowering
 * totPpl. Update clears the level once a rescue has started and totPpl reaches zero, while
 * VehicleHit can fail it; both result screens add the round's points to a saved total. ResetLevel
 * and NextLevel rebuild the round from scratch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AppAdvisory.Ads;

public class GarredexRCC4WResManager : MonoBehaviour {

	/// <summary>
	/// Prefabs indexed by the saved 1-based vehicle id, so Vehicles[0] belongs to id 1.
	/// </summary>
	public GameObject[] Vehicles;

	public GameObject PrefabMan;
	public GameObject PrefabWomman;
	public GameObject PrefabBoy;
	public GameObject PrefabGirl;
	public GameObject PrefabPregWoman;
	public GameObject PrefabGranny;
	public GameObject PrefabCow;
	public GameObject PrefabGoat;
	public GameObject PrefabPig;

	/// <summary>
	/// SpawnAnimals also draws from MenAndWomenSpawnPoints, and its animal type depends on the
	/// index picked, so the order of this array matters in the animal level.
	/// </summary>
	public GameObject[] MenAndWomenSpawnPoints;
	public GameObject[] KidsSpawnPoints;
	public GameObject[] PregWomanSpawnPoints;
	public GameObject[] GrannySpawnPoints;
	public GameObject[] CattleSpawnPoints;

	public GameObject Cam;
	public GameObject SecondCam;

	/// <summary>
	/// First holds the instantiated clone; AssignCam later replaces it with whatever object carries
	/// the "Player" tag.
	/// </summary>
	private Transform playerVeh;

	private int controlMode;
	public GameObject PanelControls;
	public GameObject PanelTips;

	/// <summary>
	/// One entry is picked at random in Awake and used as initRef for every start and every
	/// ResetLevel in this scene.
	/// </summary>
	public GameObject[] initPositions;
	private GameObject initRef;

	public GameObject PanelGame;
	public GameObject PanelLevelCleared;
	public GameObject PanelLevelFailed;

	/// <summary>
	/// Three health icons; VehicleHit hides them from index 0 upward as health drops.
	/// </summary>
	public GameObject[] healthbars;

	public UILabel levelName;
	public UILabel levelPts;

	private int camId;

	public GameObject MiniMap;

	//for lose result
	public UILabel label_LFMenAndWomen;
	public UILabel label_LFKids;
	public UILabel label_LFPregnantWoman;
	public UILabel label_LFGranny;
	public UILabel label_LFTotPoints;
	public UILabel label_LFOverallPoints;
	public UILabel label_LFCow;
	public UILabel label_LFGoat;
	public UILabel label_LFPig;

	//for rescued result
	public UILabel label_LSMenAndWomen;
	public UILabel label_LSKids;
	public UILabel label_LSPregnantWoman;
	public UILabel label_LSGranny;
	public UILabel label_LSTotPoints;
	public UILabel label_LSOverallPoints;
	public UILabel label_LSCow;
	public UILabel label_LSGoat;
	public UILabel label_LSPig;

	private GameObject Passenger;
	private Vector3 passengerInitPos;
	private Quaternion passengerInitRot;

	/// <summary>
	/// Respawn pose for AutoReset. It starts at initRef, is moved by SetLastResetPoint and goes
	/// back to initRef on ResetLevel.
	/// </summary>
	private Vector3 lastResetPos;
	private Quaternion lastResetRot;

	/// <summary>
	/// Seconds the vehicle has stayed slow; AutoReset resets it to zero whenever speed recovers.
	/// </summary>
	private float resetTime;

	public UILabel labelMsg;
	/// <summary>
	/// Counter of shown messages, so an older DispMsg timer can tell that a newer message has
	/// replaced its own.
	/// </summary>
	private int lastMsgId;

	private bool isPassengerPicked;

	/// <summary>
	/// Chooses the mode: 1 spawns people and uses the ENV1 level key, 2 spawns animals and uses the
	/// ENV2 key.
	/// </summary>
	public int levelId = 1;

	private GameObject vfxObj;
	private GameObject bgmObj;

	private int vehid = 1;

	/// <summary>
	/// Hits left before the level fails; it starts at 3 to match the three healthbars.
	/// </summary>
	private int vehHealth = 3;

	private bool isPC;

	/// <summary>
	/// Stays false for the first 7 seconds after Start (DelayAndAllow), so AutoReset cannot trigger
	/// while the vehicle is still being placed.
	/// </summary>
	private bool isResetAllowed;
	/// <summary>
	/// Set by both LevelFailed and LevelCleared; while true, Update skips AutoReset.
	/// </summary>
	private bool isLevelFailed;

	private GameObject admObj;

	[HideInInspector]
	public int noOfRescuersBoarded;	//how many people are in the boat

	/// <summary>
	/// Needy left to deliver. Init sets it and each successful drop lowers it by one; reaching zero
	/// after the first boarding clears the level.
	/// </summary>
	private int totPpl;

	/// <summary>
	/// Set true only after the first needy is seated, so an empty level (totPpl 0) does not clear
	/// on the first frame.
	/// </summary>
	private bool isRescueStarted;

	private List<int> randSpawnPts = new List<int>();	//to avoid duplicate entries

	private int totPoints;	//points acquired after the level

	private int noOfMenWomenRescued;
	private int noOfKidsRescued;
	private int noOfPregWomenRescued;
	private int noOfElderlyRescued;

	private int noOfCowsRescued;
	private int noOfGoatsRescued;
	private int noOfPigsRescued;

	private int currLevel;
	/// <summary>
	/// Stops LevelCleared, which Update calls every frame, from raising the saved level more than
	/// once per round.
	/// </summary>
	private bool isLevelIncremented;

	/// <summary>
	/// Guard so the overall saved points are added once per result, even though LevelCleared runs
	/// on every frame until the round resets.
	/// </summary>
	private bool isResultShown;

	/// <summary>
	/// Static flag shared with other scripts. VehicleHit ignores hits until AssignCam has finished
	/// setting up the vehicle.
	/// </summary>
	public static bool isVehicleReady = false;

	void Awake()
	{
		// May be null; every ad call below checks admObj first.
		admObj = GameObject.FindGameObjectWithTag("adm");

		initRef = initPositions[Random.Range(0, initPositions.Length)];
	} 

	// Use this for initialization
	void Start () 
	{
		// Hidden until AssignCam knows the control mode; modes 2, CTRL_TILT and 4 turn it back on.
		PanelControls.SetActive(false);

		vehid = PlayerPrefs.GetInt("PREFS_CUR_VEHID", 1);

		// Vehicle ids are 1-based, so id 1 picks Vehicles[0].
		playerVeh = (Instantiate(Vehicles[vehid - 1], initRef.transform.position, initRef.transform.rotation) as GameObject).transform;

		//delay and init the cam
		StartCoroutine(AssignCam());

		// Reset here because the flag is static and may still be true from an earlier scene.
		isVehicleReady = false;

		//assign control mode
		controlMode = PlayerPrefs.GetInt(GameData.PREFS_GAME_CONTROL, GameData.CTRL_TILT);

		//sound control
		int soundState = PlayerPrefs.GetInt(GameData.PREFS_MUSIC_STATE, 1);

		// Music state 1 enables every AudioListener in the scene; any other value mutes them all.
		if(soundState != 1)
		{
			AudioListener[] listener = FindObjectsOfType<AudioListener>();

			foreach(AudioListener lt in listener)
			{
				lt.enabled = false;
			}
		}
		else
		{
			AudioListener[] listener = FindObjectsOfType<AudioListener>();
			
			foreach(AudioListener lt in listener)
			{
				lt.enabled = true;
			}
		}

		vfxObj = GameObject.FindGameObjectWithTag("vfx");
		bgmObj = GameObject.FindGameObjectWithTag("bgm");

		SecondCam.SetActive(false);

		resetTime = 0f;

		lastResetPos = initRef.transform.position;
		lastResetRot = initRef.transform.rotation;

		// Places the follow camera 10 units up and 10 along z from the start point until AssignCam
		// attaches it to the vehicle.
		Cam.transform.position = initRef.transform.position + new Vector3(0f, 10f, 10f);
			
		labelMsg.text = string.Empty;

		//stop ads
		if(!isPC && admObj)
		{
			AdManagerScript.instance.StopAds();
		}
		// Shown for 5 seconds through the message-id timer, so a later message can replace it
		// early.
		ShowDispMsg("Rescue Operation Begins!", 5f);

		isResetAllowed = false;

		StartCoroutine(DelayAndAllow());

		isLevelFailed = false;
		isResultShown = false;

		// Runs last so the level number and spawns are set after the UI and reset state are ready.
		Init();
	}

	/// <summary>
	/// Reads the saved level for this mode, writes the level label and spawns that level's needy.
	/// totPpl ends up as the number to deliver.
	/// </summary>
	void Init()
	{
		if(levelId == 1)
		{
			currLevel = PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV1", 1);

			levelName.text = "Level " + currLevel;

			isLevelIncremented = false;
		}
		else if(levelId == 2)
		{
			currLevel = PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV2", 1);
			
			levelName.text = "Level " + currLevel;
			
			isLevelIncremented = false;
		}

		// For levels above 5 in the people mode, totPpl is first the count of men and women to
		// spawn, then raised by 3 for the kid, pregnant woman and granny from SpawnOthers. For
		// example, level 12 spawns 6 adults plus 3 others and needs 9 deliveries.
		if(levelId == 1)
		{
			//spawn men and women (max people 10)
			if(currLevel > 20)
			{
				totPpl = 10;
				SpawnMenAndWomen(totPpl);
				SpawnOthers();
				totPpl = 13;
			}
			else if(currLevel > 15 && currLevel <= 20)
			{
				totPpl = 8;
				SpawnMenAndWomen(totPpl);
				SpawnOthers();
				totPpl = 11;
			}
			else if(currLevel > 10 && currLevel <= 15)
			{
				totPpl = 6;
				SpawnMenAndWomen(totPpl);
				SpawnOthers();
				totPpl = 9;
			}
			else if(currLevel > 5 && currLevel <= 10)
			{
				totPpl = 4;
				SpawnMenAndWomen(totPpl);
				SpawnOthers();
				totPpl = 7;
			}
			else if(currLevel > 2 && currLevel <= 5)
			{
				totPpl = 3;
				SpawnMenAndWomen(totPpl);
			}
			else
			{
				totPpl = currLevel;
				SpawnMenAndWomen(currLevel);
			}
		}
		else if(levelId == 2)
		{
			//animals (max 8)
			if(currLevel > 7)
			{
				totPpl = 8;
				SpawnAnimals(totPpl);
			}
			else
			{
				totPpl = currLevel;
				SpawnAnimals(currLevel);
			}
		}
	}

	/// <summary>
	/// Linear scan of randSpawnPts, used to keep spawn indices unique.
	/// </summary>
	bool IsAlreadyAvail(int num)
	{
		for(int i = 0; i < randSpawnPts.Count; i ++)
		{
			if(randSpawnPts[i] == num)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Picks up to tot distinct spawn indices into the shared randSpawnPts list, then spawns one
	/// man or woman at each with even odds. After 100 random draws it gives up, so if tot exceeds
	/// the number of points fewer people spawn than totPpl expects. The list must be empty on
	/// entry; ResetLevel clears it before calling Init again.
	/// </summary>
	void SpawnMenAndWomen(int tot)
	{
		int randId = 0;
		
		for(int i = 0; i < 100; i ++)
		{			
			//limit spawn pts count
			if(randSpawnPts.Count == tot)
			{
				break;
			}
			
			randId = Random.Range(0, MenAndWomenSpawnPoints.Length);
			
			if(!IsAlreadyAvail(randId))
			{
				randSpawnPts.Add(randId);
			}
		}
		
		//flood with needy persons
		foreach(int pt in randSpawnPts)
		{
			if(Random.Range(0, 10) < 5)
			{
				Instantiate(PrefabMan, MenAndWomenSpawnPoints[pt].transform.position, MenAndWomenSpawnPoints[pt].transform.rotation);
			}
			else
			{
				Instantiate(PrefabWomman, MenAndWomenSpawnPoints[pt].transform.position, MenAndWomenSpawnPoints[pt].transform.rotation);
			}
		}
	}

	/// <summary>
	/// Same unique-index draw as SpawnMenAndWomen over the same spawn array.
	/// </summary>
	void SpawnAnimals(int tot)
	{
		int randId = 0;
		
		for(int i = 0; i < 100; i ++)
		{			
			//limit spawn pts count
			if(randSpawnPts.Count == tot)
			{
				break;
			}
			
			randId = Random.Range(0, MenAndWomenSpawnPoints.Length);
			
			if(!IsAlreadyAvail(randId))
			{
				randSpawnPts.Add(randId);
			}
		}
		
		//flood with needy animals
		foreach(int pt in randSpawnPts)
		{
			// Animal type comes from the point index: 0 to 3 give a cow, 4 to 6 a goat, 7 and
			// above a pig. For example, index 5 spawns a goat.
			if(pt < 4)
			{
				Instantiate(PrefabCow, MenAndWomenSpawnPoints[pt].transform.position, MenAndWomenSpawnPoints[pt].transform.rotation);
			}
			else if(pt >= 4 && pt < 7)
			{
				Instantiate(PrefabGoat, MenAndWomenSpawnPoints[pt].transform.position, MenAndWomenSpawnPoints[pt].transform.rotation);
			}
			else
			{
				Instantiate(PrefabPig, MenAndWomenSpawnPoints[pt].transform.position, MenAndWomenSpawnPoints[pt].transform.rotation);
			}
		}
	}

	/// <summary>
	/// Adds one kid (boy or girl at even odds), one pregnant woman and one granny, each at a random
	/// point of its own array; these three are not checked against randSpawnPts.
	/// </summary>
	void SpawnOthers()
	{
		//spawn a kid
		int randId = Random.Range(0, KidsSpawnPoints.Length);
		
		if(Random.Range(0, 10) < 5)
		{
			Instantiate(PrefabBoy, KidsSpawnPoints[randId].transform.position, KidsSpawnPoints[randId].transform.rotation);
		}
		else
		{
			Instantiate(PrefabGirl, KidsSpawnPoints[randId].transform.position, KidsSpawnPoints[randId].transform.rotation);
		}
		
		//spawn a preg woman
		randId = Random.Range(0, PregWomanSpawnPoints.Length);
		Instantiate(PrefabPregWoman, PregWomanSpawnPoints[randId].transform.position, PregWomanSpawnPoints[randId].transform.rotation);
		
		//spawn a granny
		randId = Random.Range(0, GrannySpawnPoints.Length);
		Instantiate(PrefabGranny, GrannySpawnPoints[randId].transform.position, GrannySpawnPoints[randId].transform.rotation);
	}

	// Update is called once per frame
	void Update () 
	{
		//check for level ends after boarding
		if(isRescueStarted && totPpl <= 0)
		{
			LevelCleared();
		}

		//key down handlers
		if(Input.GetKeyDown(KeyCode.H))
		{
			if(vfxObj)
			{
				VFXManager.instance.PlayHorn();
			}
			
			// Throws if the vehicle has no MyVehicleProp, including during the 1.5-second wait
			// before AssignCam runs.
			if(playerVeh.GetComponent<MyVehicleProp>().isCharAvailable)
			{
				PlayAnim("Horn");
			}
		}

		if(Input.GetKeyDown(KeyCode.C))
		{
			if(vfxObj)
			{
				VFXManager.instance.PlayButton();
			}

			ChangeCam();
		}

		//update ui
		levelPts.text = totPoints.ToString() + " pts";

		// AutoReset relies on being called every frame, because it adds Time.deltaTime for each
		// call.
		if(isResetAllowed && !isLevelFailed)
		{
			AutoReset();
		}
	}

	private IEnumerator AssignCam()
	{
		// Waits for the spawned vehicle to be in the scene before looking it up by tag.
		yield return new WaitForSeconds(1.5f);
		
		// Re-finds the vehicle by tag, so the spawned prefab must carry the "Player" tag.
		playerVeh = GameObject.FindGameObjectWithTag("Player").transform;		
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;
		
		//cam init
		Cam.GetComponent<RCCCarCamera>().playerCar = playerVeh;
		
		//control init
		if(controlMode == 1)
		{
			playerVeh.GetComponent<RCCCarControllerV2>().mobileController = false;
			playerVeh.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			playerVeh.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
		}
		else if(controlMode == 2)
		{
			PanelControls.SetActive(true);
			
			playerVeh.GetComponent<RCCCarControllerV2>().mobileController = true;
			playerVeh.GetComponent<RCCCarControllerV2>()._mobileControllerType = RCCCarControllerV2.MobileGUIType.NGUIController;
			playerVeh.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			playerVeh.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
		}
		else if(controlMode == GameData.CTRL_TILT)
		{
			PanelControls.SetActive(true);
			
			playerVeh.GetComponent<RCCCarControllerV2>().mobileController = true;
			playerVeh.GetComponent<RCCCarControllerV2>()._mobileControllerType = RCCCarControllerV2.MobileGUIType.NGUIController;
			playerVeh.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = true;
			playerVeh.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
		}
		else if(controlMode == 4)
		{
			PanelControls.SetActive(true);
			
			playerVeh.GetComponent<RCCCarControllerV2>().mobileController = true;
			playerVeh.GetComponent<RCCCarControllerV2>().useAccelerometerForSteer = false;
			playerVeh.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
		}

		//for animating an driver character
		if(playerVeh.GetComponent<MyVehicleProp>().isCharAvailable)
		{
			playerVeh.GetComponent<MyVehicleProp>().playerChar.GetComponent<UnityEngine.Animation>().CrossFade("Idle");
		}

		//color
		int[] vehColor = PlayerPrefsX.GetIntArray(GameData.PREFS_VEH_COLOR);
		int currentColorId = vehColor[vehid - 1];
		
		if(playerVeh.GetComponent<MyVehicleProp>().isColorChangeable)
		{
			playerVeh.GetComponent<MyVehicleProp>().vehMaterial.mainTexture = playerVeh.GetComponent<MyVehicleProp>().vehTextures[currentColorId - 1];
		}

		//passenger init
		if(playerVeh.GetComponent<MyVehicleProp>().isPassengerPick)
		{
			Passenger = GameObject.FindGameObjectWithTag("passenger");

			passengerInitPos = Passenger.transform.position;
			passengerInitRot = Passenger.transform.rotation;
		}

		// Kinematic while being moved to lastResetPos, so physics does not act on the teleport; it
		// turns dynamic once control is granted.
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;
		
		playerVeh.transform.position = lastResetPos;
		playerVeh.transform.rotation = lastResetRot;

		playerVeh.GetComponent<RCCCarControllerV2>().canControl = true;
		playerVeh.GetComponent<RCCCarControllerV2>().engineRunning = true;
		
		playerVeh.GetComponent<Rigidbody>().isKinematic = false;

		//assign vehicle door if any
		if(playerVeh.GetComponent<MyVehicleProp>().isDoorAvailable)
		{
			playerVeh.GetComponent<MyVehicleProp>().vehDoor.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}

		// From here VehicleHit counts hits and the car controller accepts input.
		isVehicleReady = true;
		RCCCarControllerV2.isReady = true;


		healthbars[0].SetActive(true);
		healthbars[1].SetActive(true);
		healthbars[2].SetActive(true);
		MiniMap.SetActive(true);
	}

	/// <summary>
	/// Restarts the round in place: closes the fail panel, restores time scale and health, destroys
	/// every Needy in the scene, clears the spawn list, counters and points, then respawns through
	/// Init. Points from the attempt are discarded here, although LevelFailed or LevelCleared has
	/// already added them to the saved total.
	/// </summary>
	public void ResetLevel()
	{
		PanelLevelFailed.SetActive(false);
		PanelGame.SetActive(true);
		
		labelMsg.text = string.Empty;

		Time.timeScale = 1f;
		
		vehHealth = 3;

		healthbars[0].SetActive(true);
		healthbars[1].SetActive(true);
		healthbars[2].SetActive(true);

		lastResetPos = initRef.transform.position;
		lastResetRot = initRef.transform.rotation;

		//start the round afresh: no needy left from the earlier attempt, counters and points zeroed
		foreach(Needy needy in FindObjectsOfType<Needy>())
		{
			Destroy(needy.gameObject);
		}
		randSpawnPts.Clear();

		noOfMenWomenRescued = noOfKidsRescued = noOfPregWomenRescued = noOfElderlyRescued = 0;
		noOfCowsRescued = noOfGoatsRescued = noOfPigsRescued = 0;
		totPoints = 0;
		noOfRescuersBoarded = 0;

		isRescueStarted = false;
		isLevelFailed = false;
		isResultShown = false;

		// The coroutine teleports the vehicle at once and holds it kinematic for a second; Init
		// then runs in the same frame.
		StartCoroutine(DelayAndPos());
		
		Cam.transform.position = initRef.transform.position + new Vector3(0f, 10f, 10f);

		// Init re-reads the saved level, so after LevelCleared has raised it the next spawn uses
		// the higher level.
		Init();
	}

	IEnumerator DelayAndPos()
	{
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;

		playerVeh.transform.position = initRef.transform.position;
		playerVeh.transform.rotation = initRef.transform.rotation;

		yield return new WaitForSeconds(1f);

		playerVeh.GetComponent<Rigidbody>().isKinematic = false;

		RCCCarControllerV2.isReady = true;
	}

	/// <summary>
	/// Shows the fail panel with this round's counts. The isResultShown guard adds totPoints to the
	/// saved overall total and shows the ad only once. RCCCarControllerV2.isReady is cleared to
	/// stop driving.
	/// </summary>
	public void LevelFailed()
	{
		isLevelFailed = true;

		RCCCarControllerV2.isReady = false;

		PanelGame.SetActive(false);
		PanelLevelFailed.SetActive(true);

		if(levelId == 1)
		{
			label_LFGranny.text = noOfElderlyRescued.ToString();
			label_LFMenAndWomen.text = noOfMenWomenRescued.ToString();
			label_LFKids.text = noOfKidsRescued.ToString();
			label_LFPregnantWoman.text = noOfPregWomenRescued.ToString();
			label_LFTotPoints.text = "Total: " + totPoints + " pts";
			
			if(!isResultShown)
			{
				int pts = PlayerPrefs.GetInt("prefs_overall_ppl_pts", 0);
				pts += totPoints;
				PlayerPrefs.SetInt("prefs_overall_ppl_pts", pts);
				
				label_LFOverallPoints.text = "Overall: " + pts + " pts";

				if(!isPC && admObj)
				{
					AdManagerScript.instance.ShowAdmobInterstitialAd();
				}
				
				isResultShown = true;
			}
		}
		else if(levelId == 2)
		{
			label_LFCow.text = noOfCowsRescued.ToString();
			label_LFGoat.text = noOfGoatsRescued.ToString();
			label_LFPig.text = noOfPigsRescued.ToString();
			label_LFTotPoints.text = "Total: " + totPoints + " pts";
			
			if(!isResultShown)
			{
				int pts = PlayerPrefs.GetInt("prefs_overall_anim_pts", 0);
				pts += totPoints;
				PlayerPrefs.SetInt("prefs_overall_anim_pts", pts);
				
				label_LFOverallPoints.text = "Overall: " + pts + " pts";

				if(!isPC && admObj)
				{
					AdManagerScript.instance.ShowAdmobInterstitialAd();
				}
				
				isResultShown = true;
			}
		}
	}

	public void LevelCleared()
	{
		// Also set on success so Update stops calling AutoReset behind the result panel.
		isLevelFailed = true;
		
		RCCCarControllerV2.isReady = false;
		
		PanelGame.SetActive(false);
		PanelLevelCleared.SetActive(true);


		if(levelId == 1)
		{
			label_LSGranny.text = noOfElderlyRescued.ToString();
			label_LSMenAndWomen.text = noOfMenWomenRescued.ToString();
			label_LSKids.text = noOfKidsRescued.ToString();
			label_LSPregnantWoman.text = noOfPregWomenRescued.ToString();
			label_LSTotPoints.text = "Total: " + totPoints + " pts";

			if(!isResultShown)
			{
				int pts = PlayerPrefs.GetInt("prefs_overall_ppl_pts", 0);
				pts += totPoints;
				PlayerPrefs.SetInt("prefs_overall_ppl_pts", pts);

				label_LSOverallPoints.text = "Overall: " + pts + " pts";

				isResultShown = true;
			}
		}
		else if(levelId == 2)
		{
			label_LSCow.text = noOfCowsRescued.ToString();
			label_LSGoat.text = noOfGoatsRescued.ToString();
			label_LSPig.text = noOfPigsRescued.ToString();
			label_LSTotPoints.text = "Total: " + totPoints + " pts";

			if(!isResultShown)
			{
				int pts = PlayerPrefs.GetInt("prefs_overall_anim_pts", 0);
				pts += totPoints;
				PlayerPrefs.SetInt("prefs_overall_anim_pts", pts);
				
				label_LSOverallPoints.text = "Overall: " + pts + " pts";
				
				isResultShown = true;
			}
		}

		//incr level id
		if(!isLevelIncremented)
		{
			if(levelId == 1)
			{
				currLevel = PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV1", 1);
				currLevel += 1;
				PlayerPrefs.SetInt("PREFS_CUR_LEVEL_ENV1", currLevel);

				isLevelIncremented = true;
			}
			else if(levelId == 2)
			{
				currLevel = PlayerPrefs.GetInt("PREFS_CUR_LEVEL_ENV2", 1);
				currLevel += 1;
				PlayerPrefs.SetInt("PREFS_CUR_LEVEL_ENV2", currLevel);

				isLevelIncremented = true;
			}

			//show ad after a level success
			if(!isPC && admObj)
			{
				AdManagerScript.instance.ShowAdmobInterstitialAd();
			}
		}
	}

	/// <summary>
	/// Leaves the level panel to ResetLevel, which spawns at the level LevelCleared already saved.
	/// </summary>
	public void NextLevel()
	{

		PanelLevelCleared.SetActive(false);
		PanelGame.SetActive(true);
		ResetLevel();
	}

	/// <summary>
	/// An accident sets health to 0; any other hit costs one point. Health can go below zero, and
	/// then the final branch hides every bar. For example, health 3 hit once becomes 2 and hides
	/// healthbars[0]. Hits before AssignCam finishes are ignored.
	/// </summary>
	public void VehicleHit(bool accident)
	{
		if(!isVehicleReady)
		{
			return;
		}

		if(accident)
		{
			vehHealth = 0;
		}
		else
		{
			vehHealth = vehHealth - 1;
		}

		// The fail check runs before the healthbar update, so the bars still reflect the last hit
		// behind the fail panel.
		if(vehHealth <= 0)
		{
			LevelFailed();
		}

		if(bgmObj && isPassengerPicked)
		{
			BGMManager.instance.PlayLadyScream();
		}

		if(vehHealth == 3)
		{
			healthbars[0].SetActive(true);
			healthbars[1].SetActive(true);
			healthbars[2].SetActive(true);
		}
		else if(vehHealth == 2)
		{
			healthbars[0].SetActive(false);
			healthbars[1].SetActive(true);
			healthbars[2].SetActive(true);
		}
		else if(vehHealth == 1)
		{
			healthbars[0].SetActive(false);
			healthbars[1].SetActive(false);
			healthbars[2].SetActive(true);
		}
		else
		{
			healthbars[0].SetActive(false);
			healthbars[1].SetActive(false);
			healthbars[2].SetActive(false);
		}
	}

	/// <summary>
	/// Assumes the vehicle has a driver character; the horn handler checks isCharAvailable before
	/// calling this.
	/// </summary>
	public void PlayAnim(string anim)
	{
		playerVeh.GetComponent<MyVehicleProp>().playerChar.GetComponent<UnityEngine.Animation>().CrossFade(anim);
	}

	/// <summary>
	/// Boards a needy if there is room: 5 seats in the people mode, 3 in the animal mode. It
	/// freezes the vehicle, hides the game UI and main cameras, and moves the needy to the left
	/// (side -1) or right stand with that side's camera on. It then starts the timed boarding
	/// sequence.
	/// </summary>
	public void NeedyBoatEntry(GameObject needyObj, int side)
	{
		//check the space in the boat
		if(levelId == 1)
		{
			if(noOfRescuersBoarded >= 5)	//5 is max for men and women
			{
				ShowDispMsg("Not enough space in boat! Pls drop the rescued people first.", 3f);
				return;
			}
		}
		else if(levelId == 2)
		{
			if(noOfRescuersBoarded >= 3)	//3 is max for animals
			{
				ShowDispMsg("Not enough space in boat! Pls drop the rescued animals first.", 3f);
				return;
			}
		}

		// Counted before the sequence finishes, so a second needy reached within the 1.5-second
		// wait already sees the seat as taken.
		noOfRescuersBoarded ++;

		//hold the vehicle
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;
		RCCCarControllerV2.isReady = false;
		
		//stop glows
		needyObj.GetComponent<Needy>().HideGlow();
		
		//refering in which stand
		PanelGame.SetActive(false);			
		Cam.SetActive(false);
		SecondCam.SetActive(false);
		
		// Stops the needy's collider from triggering another boarding while it is being carried.
		needyObj.GetComponent<BoxCollider>().enabled = false;

		if(side == -1)
		{
			//on left
			needyObj.transform.position = playerVeh.GetComponent<MyVehicleProp>().refLeftStandPos.transform.position;
			needyObj.transform.rotation = playerVeh.GetComponent<MyVehicleProp>().refLeftStandPos.transform.rotation;

			playerVeh.GetComponent<MyVehicleProp>().LeftCam.SetActive(true);
			playerVeh.GetComponent<MyVehicleProp>().RightCam.SetActive(false);
		}
		else
		{
			//on right
			needyObj.transform.position = playerVeh.GetComponent<MyVehicleProp>().refRightStandPos.transform.position;
			needyObj.transform.rotation = playerVeh.GetComponent<MyVehicleProp>().refRightStandPos.transform.rotation;

			playerVeh.GetComponent<MyVehicleProp>().RightCam.SetActive(true);
			playerVeh.GetComponent<MyVehicleProp>().LeftCam.SetActive(false);
		}

		StartCoroutine(NeedyBoatEntrySequence(needyObj));
	}

	/// <summary>
	/// Opens the door for 1.5 seconds while men and women wave, then restores control and cameras.
	/// It picks a sitting (emergency) or standing animation by type and parents the needy to the
	/// first empty seat. Each boarding scores 10 points and marks the rescue as started.
	/// </summary>
	private IEnumerator NeedyBoatEntrySequence(GameObject obj)
	{
		//vehicle door assignment (if any)
		if(playerVeh.GetComponent<MyVehicleProp>().isDoorAvailable)
		{
			playerVeh.GetComponent<MyVehicleProp>().vehDoor.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
		}

		//assign needy anim here
		if(obj.GetComponent<Needy>().needyType == NeedyType.man)
		{
			obj.GetComponent<UnityEngine.Animation>().CrossFade("m_show_hand");
		}
		else if(obj.GetComponent<Needy>().needyType == NeedyType.woman)
		{
			obj.GetComponent<UnityEngine.Animation>().CrossFade("f_show_hand");
		}

		yield return new WaitForSeconds(1.5f);

		//vehicle door assignment (if any)
		if(playerVeh.GetComponent<MyVehicleProp>().isDoorAvailable)
		{
			playerVeh.GetComponent<MyVehicleProp>().vehDoor.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
		}
		
		RCCCarControllerV2.isReady = true;
		
		playerVeh.GetComponent<Rigidbody>().isKinematic = false;
		
		PanelGame.SetActive(true);
		Cam.SetActive(true);
		
		playerVeh.GetComponent<MyVehicleProp>().LeftCam.SetActive(false);
		playerVeh.GetComponent<MyVehicleProp>().RightCam.SetActive(false);

		if(obj.GetComponent<Needy>().isEmergency)
		{
			if(obj.GetComponent<Needy>().needyType == NeedyType.man)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("m_sit_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.woman)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("f_sit_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.boy)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("b_sit_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.girl)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("g_sit_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.granny)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("granny_idle");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.pregwoman)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("p_sit_boat");
			}
			//program stops at hospital zone
		}
		else
		{
			if(obj.GetComponent<Needy>().needyType == NeedyType.man)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("m_stand_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.woman)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("f_stand_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.boy)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("b_stand_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.girl)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("g_stand_boat");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.granny)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("granny_idle");
			}
			else if(obj.GetComponent<Needy>().needyType == NeedyType.pregwoman)
			{
				obj.GetComponent<UnityEngine.Animation>().CrossFade("p_sit_boat");
			}
			//program goes to safe zone
		}

		//also parent it to boat
		if(levelId == 1)
		{
			// Seats are found by childCount, so each seat holds one needy. If all are full the
			// object stays where it stands, unparented.
			for(int i = 0; i < 5; i ++)
			{
				if(playerVeh.GetComponent<MyVehicleProp>().boatSitPos[i].transform.childCount == 0)
				{
					obj.transform.parent = playerVeh.GetComponent<MyVehicleProp>().boatSitPos[i].transform;
					
					obj.transform.position = playerVeh.GetComponent<MyVehicleProp>().boatSitPos[i].transform.position;
					obj.transform.rotation = playerVeh.GetComponent<MyVehicleProp>().boatSitPos[i].transform.rotation;
					
					break;
				}
			}
		}
		else if(levelId == 2)
		{
			for(int i = 0; i < 3; i ++)
			{
				if(playerVeh.GetComponent<MyVehicleProp>().boatAnimPos[i].transform.childCount == 0)
				{
					obj.transform.parent = playerVeh.GetComponent<MyVehicleProp>().boatAnimPos[i].transform;
					
					obj.transform.position = playerVeh.GetComponent<MyVehicleProp>().boatAnimPos[i].transform.position;
					obj.transform.rotation = playerVeh.GetComponent<MyVehicleProp>().boatAnimPos[i].transform.rotation;
					
					break;
				}
			}
		}

		// Changes the needy's map marker type once it is on board.
		obj.GetComponent<NJGMapItem>().type = 0;
		
		totPoints += 10;

		isRescueStarted = true;
	}

	/// <summary>
	/// Moves the respawn pose used by AutoReset; ResetLevel sets it back to the start point.
	/// </summary>
	public void SetLastResetPoint(Vector3 pos, Quaternion rot)
	{
		lastResetPos = pos;
		lastResetRot = rot;
	}

	IEnumerator DelayAndAllow()
	{
		yield return new WaitForSeconds(7f);

		isResetAllowed = true;
	}

	/// <summary>
	/// After 7 seconds have passed, the vehicle is respawned at the last reset pose once it has
	/// moved slower than 5 for over 5 seconds, unless the passenger camera is active. Any faster
	/// frame restarts the timer.
	/// </summary>
	public void AutoReset()
	{
		if(playerVeh.GetComponent<RCCCarControllerV2>().speed < 5f && !playerVeh.GetComponent<MyVehicleProp>().PassengerCam.activeSelf)
		{
			resetTime += Time.deltaTime;

			if(resetTime > 5f)
			{
				StartCoroutine(ResetVehToPrevPos());

				resetTime = 0f;
			}
		}
		else
		{
			resetTime = 0f;
		}
	}

	/// <summary>
	/// Holds the vehicle kinematic and blocks input for one second after the teleport so it settles
	/// before physics resumes.
	/// </summary>
	IEnumerator ResetVehToPrevPos()
	{
		RCCCarControllerV2.isReady = false;
		
		playerVeh.GetComponent<Rigidbody>().isKinematic = true;

		playerVeh.transform.position = lastResetPos;
		playerVeh.transform.rotation = lastResetRot;
		
		yield return new WaitForSeconds(1f);
		
		playerVeh.GetComponent<Rigidbody>().isKinematic = false;

		RCCCarControllerV2.isReady = true;
	}

	/// <summary>
	/// Vehicles without passenger pickup always count as having their passenger.
	/// </summary>
	public bool IsPassengerPickedByAuto()
	{
		if(!playerVeh.GetComponent<MyVehicleProp>().isPassengerPick)
		{
			return true;
		}

		return isPassengerPicked;
	}

	public void ShowDispMsg(string msg, float time)
	{
		// Each call starts its own timer; it clears the label only while this call's message shows.
		StartCoroutine(DispMsg(msg, time));
	}

	/// <summary>
	/// The pre-increment gives each message a new id. For example, A (3 s) at t=0 then B (5 s) at
	/// t=1: when A's timer ends at t=3, lastMsgId belongs to B, so B stays until t=6.
	/// </summary>
	private IEnumerator DispMsg(string msg, float time)
	{
		int msgId = ++ lastMsgId;

		labelMsg.text = msg;

		yield return new WaitForSeconds(time);

		if(msgId == lastMsgId)
		{
			labelMsg.text = string.Empty;
		}
	}

	/// <summary>
	/// Unloads the animal seats for a zone. Zone 1 takes only emergency animals for 15 points each;
	/// zone 2 takes the rest for 25 points each. With the 10 points from boarding, a delivery
	/// totals 25 or 35. Each drop destroys the seated animal, frees its seat and lowers totPpl. Any
	/// other zone id does nothing.
	/// </summary>
	public void DropAnimals(int zoneId)
	{
		GameObject[] boatAnimPos = playerVeh.GetComponent<MyVehicleProp>().boatAnimPos;
		int noOfAnimalsInZone1 = 0;
		int noOfAnimalsInZone2 = 0;

		for(int i = 0; i < 3; i ++)
		{
			if(zoneId == 1)
			{
				if(boatAnimPos[i].transform.childCount > 0 && boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().isEmergency)
				{
					//count the type of animals while rescuing
					if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.cow)
					{
						noOfCowsRescued ++;
					}
					else if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.goat)
					{
						noOfGoatsRescued ++;
					}
					else if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.pig)
					{
						noOfPigsRescued ++;
					}

					totPoints += 15;
					NGUITools.DestroyChildren(boatAnimPos[i].transform);
					noOfRescuersBoarded --;
					totPpl --;
					
					noOfAnimalsInZone1 ++;
				}
			}
			else if(zoneId == 2)
			{
				if(boatAnimPos[i].transform.childCount > 0 && !boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().isEmergency)
				{
					//count the type of animals while rescuing
					if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.cow)
					{
						noOfCowsRescued ++;
					}
					else if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.goat)
					{
						noOfGoatsRescued ++;
					}
					else if(boatAnimPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.pig)
					{
						noOfPigsRescued ++;
					}

					totPoints += 25;
					NGUITools.DestroyChildren(boatAnimPos[i].transform);
					noOfRescuersBoarded --;
					totPpl --;
					
					noOfAnimalsInZone2 ++;
				}
			}
		}

		if(zoneId == 1)
		{
			if(noOfAnimalsInZone1 == 0)
			{
				ShowDispMsg("No sick animals to drop at Hospital!", 3f);
			}
		}
		else if(zoneId == 2)
		{
			if(noOfAnimalsInZone2 == 0)
			{
				ShowDispMsg("No animals to drop at safe zone!", 3f);
			}
		}
	}

	/// <summary>
	/// Same as DropAnimals for the five people seats: emergency needy score 15 at zone 1, others 25
	/// at zone 2. Each type adds to its own result counter.
	/// </summary>
	public void DropPpl(int zoneId)
	{
		GameObject[] boatSitPos = playerVeh.GetComponent<MyVehicleProp>().boatSitPos;
		int noOfPplInZone1 = 0;
		int noOfPplInZone2 = 0;

		for(int i = 0; i < 5; i ++)
		{
			if(zoneId == 1)
			{
				if(boatSitPos[i].transform.childCount > 0 && boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().isEmergency)
				{
					//count the type of people while rescuing
					if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.man || boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.woman)
					{
						noOfMenWomenRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.boy || boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.girl)
					{
						noOfKidsRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.pregwoman)
					{
						noOfPregWomenRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.granny)
					{
						noOfElderlyRescued ++;
					}

					totPoints += 15;
					NGUITools.DestroyChildren(boatSitPos[i].transform);
					noOfRescuersBoarded --;
					totPpl --;
					
					noOfPplInZone1 ++;
				}
			}
			else if(zoneId == 2)
			{
				if(boatSitPos[i].transform.childCount > 0 && !boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().isEmergency)
				{
					//count the type of people while rescuing
					if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.man || boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.woman)
					{
						noOfMenWomenRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.boy || boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.girl)
					{
						noOfKidsRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.pregwoman)
					{
						noOfPregWomenRescued ++;
					}
					else if(boatSitPos[i].transform.GetChild(0).GetComponent<Needy>().needyType == NeedyType.granny)
					{
						noOfElderlyRescued ++;
					}

					totPoints += 25;
					NGUITools.DestroyChildren(boatSitPos[i].transform);
					noOfRescuersBoarded --;
					totPpl --;
					
					noOfPplInZone2 ++;
				}
			}
		}

		if(zoneId == 1)
		{
			if(noOfPplInZone1 == 0)
			{
				ShowDispMsg("No sick people to drop at Hospital!", 3f);
			}
		}
		else if(zoneId == 2)
		{
			if(noOfPplInZone2 == 0)
			{
				ShowDispMsg("No people to drop at safe zone!", 3f);
			}
		}
	}

	/// <summary>
	/// Vehicle ids are 1-based, so id 1 writes entry 0 of the saved unlock array.
	/// </summary>
	public void UnlockVehicle(int vehId)
	{
		bool[] lockStatus = PlayerPrefsX.GetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS);

		lockStatus[vehId - 1] = true;

		PlayerPrefsX.SetBoolArray(GameData.PREFS_VEH_UNLOCKEDSTATUS, lockStatus);
	}

	/// <summary>
	/// Cycles camId through the vehicle's camViews and wraps to 0 past the last. For example, with
	/// 3 views: 0, 1, 2, 0. View 0 is the main follow camera; the others move SecondCam onto that
	/// view and parent it there.
	/// </summary>
	public void ChangeCam()
	{
		camId ++;

		if(camId > playerVeh.GetComponent<MyVehicleProp>().camViews.Length - 1)
		{
			camId = 0;
		}

		if(camId == 0)
		{
			Cam.SetActive(true);
			SecondCam.SetActive(false);
		}
		else
		{
			Cam.SetActive(false);
			SecondCam.SetActive(true);

			SecondCam.transform.parent = playerVeh.GetComponent<MyVehicleProp>().camViews[camId].transform;
			SecondCam.transform.position = playerVeh.GetComponent<MyVehicleProp>().camViews[camId].transform.position;
			SecondCam.transform.rotation = playerVeh.GetComponent<MyVehicleProp>().camViews[camId].transform.rotation;
		}
	}
}
