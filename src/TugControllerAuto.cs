/*
 * Times a walking test automatically from the player's pose. The sentinel initialPosition makes
 * Update call InitValue, which records the reference pose, the stand-up height and the yaw. Once
 * setCanBegin is called, Update advances through six stages in a fixed order: start, stand up,
 * reach the mark, turn, come back and finish. Each stage needs the one before it and ticks its own
 * UI toggle. On finishing or on Escape, Update passes the times and flags to
 * MenuController.endTest, calls setToDefault and disables the component, so the next run
 * recaptures the reference.
 */
using UnityEngine;
using UnityEngine.UI; // Variables pour les UI

public class TugControllerAuto : MonoBehaviour {

	private MenuController menuController;
	/// <summary>
	/// While initialPosition equals this sentinel, Update only calls InitValue; setToDefault
	/// restores it, so a re-enabled component captures a fresh reference pose.
	/// </summary>
	private Vector3 initialPosition = new Vector3(-99, -99, -99);
	private Vector3 endTUG;
	public Transform playerTransform;
	public Transform trainTransform;
	public float sensibilite;
	private float startTime;
	private float heigth,standUpTransform, standardRotation, turnTransform;
	///<summary>Temps en seconde</summary>
	private float time = 9999;
	/// <summary>
	/// 9999 marks a stage that has not been reached; an aborted run reports these values unchanged.
	/// </summary>
	private float t1 = 9999, t2 = 9999, t3 = 9999, t4 = 9999, t5 = 9999;//temps de chaque étape
	public GameObject suitcase;
	public GameObject view;
	private bool testCanBegin, testBegin, standUp, passBy31, pastByTheEnd, turn, passBy32, endTest;//permet de savoir quelles étapes ont été réalisé
	public Toggle testCanBeginToggle, testBeginToggle, standUpToggle, passBy31Toggle, turnToggle, passBy32Toggle, endTestToggle;// gere les étape réalisées


	public bool getTestBegin(){
		return testBegin;
	}

	public bool getStandUp(){
		return standUp;
	}

	public bool getPassBy31(){
		return passBy31;
	}

	public bool getTurn(){
		return turn;
	}

	public bool getPassBy32(){
		return passBy32;
	}

	public bool getEndTest(){
		return endTest;
	}

	// Use this for initialization
	public void Awake()
	{
		menuController = GetComponent<MenuController> ();
		// Any inspector value is replaced on load, so setSensibilite is how the end-of-test
		// tolerance gets changed afterwards.
		sensibilite = 0.1f;
	}

	public void setCanBegin(){
		testCanBegin = true;
		testCanBeginToggle.isOn = true;
	}

	/// <summary>
	/// Valeur de base, utiliser dans le cas d'une erreurs dans la manipulations ou lors de la fin d'un test.
	/// </summary>
	public void setToDefault(){
		initialPosition = new Vector3 (-99, -99, -99);
		testCanBegin = false;
		testBegin = false;
		standUp = false;
		passBy31 = false;
		turn = false;
		passBy32 = false;
		endTest = false;
		time = 9999;
		t1 = 9999;
		t2 = 9999;
		t3 = 9999;
		t4 = 9999;
		t5 = 9999;
		testCanBeginToggle.isOn = false;
		testBeginToggle.isOn = false;
		standUpToggle.isOn = false;
		passBy31Toggle.isOn = false;
		turnToggle.isOn = false;
		passBy32Toggle.isOn = false;
		endTestToggle.isOn = false;
		view.SetActive (false);
	}

	/// <summary>
	/// valeurs prises au début du test, elles sont utilisées à plusieurs reprise tout au long du test.
	/// </summary>
	public void InitValue(){
		view.SetActive (true);
		// The distance and x checks in Update also subtract trainTransform, so moving
		// trainTransform itself does not count as walking.
		initialPosition = playerTransform.position - trainTransform.position;
		// The walk target lies 4 units along x from the start. The suitcase is placed there in
		// world space by adding trainTransform back, and it keeps its own height.
		endTUG = new Vector3 (initialPosition.x + 4, initialPosition.y, initialPosition.z);
		suitcase.transform.position = new Vector3 (endTUG.x + trainTransform.position.x, suitcase.transform.position.y, endTUG.z + trainTransform.position.z);
		heigth = menuController.getHeigth ();
		standardRotation = playerTransform.eulerAngles.y;
		standUpTransform = playerTransform.position.x - trainTransform.position.x;
	}

	public Vector3 getPlayerTransform(){
		return playerTransform.position - trainTransform.position;
	}

	public void setSensibilite(float sensibilite){
		this.sensibilite = sensibilite;
	}

	// Update is called once per frame
	private void Update () {

		//Debut du test

		if (initialPosition.Equals (new Vector3 (-99, -99, -99))) {
			InitValue ();
		}else if (testCanBegin) {

			// The else-if chain lets at most one stage advance per frame, and each stage needs the
			// previous flag. The walk starts once the relative pose drifts more than 0.1 from the
			// reference.
			if ( !testBegin && Vector3.Distance (initialPosition, playerTransform.position - trainTransform.position) > 0.1) {
				startTime = Time.time;
				testBegin = true;
				testBeginToggle.isOn = true;
			} else if (testBegin && !standUp && Mathf.Abs(playerTransform.position.y - heigth)<0.06) {
				standUp = true;
				standUpToggle.isOn = true;
				// Each ti is the duration of one stage. With startTime 10, standing at 12 gives t1
				// = 2; reaching the mark at 17 then gives t2 = 17 - 2 - 10 = 5.
				t1 = Time.time-startTime;
			} else if (standUp && !passBy31 && Mathf.Abs(playerTransform.position.x - 3.5f - trainTransform.position.x - standUpTransform)<0.1f) {
				passBy31 = true;
				passBy31Toggle.isOn = true;
				t2 = Time.time-t1-startTime;
				turnTransform = playerTransform.position.x - trainTransform.position.x;
			} else if (passBy31 && !turn && Mathf.Abs(Mathf.DeltaAngle(playerTransform.eulerAngles.y, standardRotation + 180))< 5) {

				turn = true;
				turnToggle.isOn = true;
				t3 = Time.time-t1-t2-startTime;
			} else if (turn && !passBy32 && Mathf.Abs(playerTransform.position.x - trainTransform.position.x - turnTransform)>3.1f) {

				passBy32 = true;
				passBy32Toggle.isOn = true;
				t4 = Time.time-t1-t2-t3-startTime;
			} else if (passBy32 && !endTest && Vector3.Distance (initialPosition, playerTransform.position - trainTransform.position)< sensibilite) {

				endTest = true;
				endTestToggle.isOn = true;
				t5 = Time.time-t1-t2-t3-t4-startTime;

				// Here the total Time.time - startTime equals t1 + t2 + t3 + t4 + t5.
				menuController.endTest (Time.time-startTime, t1, t2, t3, t4, t5, standUp, passBy31, turn, passBy32, endTest); 

				setToDefault ();
				enabled = false;
			}


			// Si le test doit être arrêté
			if (Input.GetKeyDown (KeyCode.Escape)) {
				// The total is reported as 9999, and any stage not yet reached still reports 9999.
				menuController.endTest(9999, t1, t2, t3, t4, t5, standUp, passBy31, turn, passBy32, endTest);
				setToDefault ();
				enabled = false;
			}
		}
	}
}
