/*
 * Replays a recorded walking test as five coloured line segments, one per phase, drawn relative to
 * a train object in the scene. replay stores the positions and starts the placePointPlay
 * coroutine, which waits while play is false and otherwise adds one point per step. placePointFast
 * draws the whole path at once instead. setTimes must be called first, because the five durations
 * split the positions into phases. A slider tracks progress, Update moves two cameras along x from
 * it, and the toggles show or hide each phase segment.
 */
using UnityEngine;

public class ReplayController : MonoBehaviour {
	/// <summary>
	/// Offset added to every recorded point, together with the train's current position; it is also
	/// added to the train's x when choosing a camera side.
	/// </summary>
	Vector3 initialePosition1;
	Vector3[] pos;
	GameObject point1;
	/// <summary>
	/// play is flipped by setPlay and polled by the coroutine at each step. playEnd marks a
	/// finished or rewound run, so the next setPlay starts a fresh coroutine.
	/// </summary>
	bool play = false;
	bool playEnd = false;
	/// <summary>
	/// Points drawn per second during playback; the coroutine waits 1/frequence seconds between
	/// points.
	/// </summary>
	float frequence;
	/// <summary>
	/// Durations of the five phases. Only their ratios matter, since every use divides by their
	/// sum.
	/// </summary>
	float t1, t2, t3, t4, t5;
	/// <summary>
	/// Lowest and highest local x for the two moving cameras, set by placePointPlay or
	/// placePointFast.
	/// </summary>
	Vector2 minMaxX;
	public UnityEngine.UI.Slider slider;
	public UnityEngine.UI.Button button;
	public GameObject cameraDessus;
	public GameObject cameraSagitale;
	public GameObject cameraTugNormal;
	public GameObject cameraTugPorte;
	public GameObject canvas;
	public UnityEngine.UI.Toggle toggleStandUp;
	public UnityEngine.UI.Toggle toggleGo;
	public UnityEngine.UI.Toggle toggleTurn;
	public UnityEngine.UI.Toggle toggleGoBack;
	public UnityEngine.UI.Toggle toggleEndTest;
	public SpriteRenderer spriteRenderer;
	public Transform trainTransform;
	public GameObject cameraReplay;
	public GameObject pointGM;

	public GameObject cameraPatient;
	Color colorStandUp = Color.green;
	Color colorGo = Color.yellow;
	Color colorTurn = Color.magenta;
	Color colorGoBack = Color.blue;
	Color colorEndTest = Color.cyan;
	/// <summary>
	/// Segment objects in phase order, so index 0 is the first phase; updatePoint relies on that
	/// order.
	/// </summary>
	System.Collections.Generic.List<GameObject> point = new System.Collections.Generic.List<GameObject>();

	void Start() {
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
	}

	/// <summary>
	/// Maps the slider's 0 to 1 value linearly onto minMaxX and keeps y and z. With the range -110
	/// to -75 and the slider at 0.5, both cameras sit at x = -92.5.
	/// </summary>
	void Update() {
		cameraDessus.transform.localPosition = new Vector3(minMaxX.x + slider.value * (minMaxX.y - minMaxX.x), cameraDessus.transform.localPosition.y, cameraDessus.transform.localPosition.z);
		cameraSagitale.transform.localPosition = new Vector3(minMaxX.x + slider.value * (minMaxX.y - minMaxX.x), cameraSagitale.transform.localPosition.y, cameraSagitale.transform.localPosition.z);
	}

	/// <summary>
	/// Shows or hides each existing segment to match its toggle; the count checks allow calls
	/// before all five phases exist.
	/// </summary>
	public void updatePoint() {
		if(point.Count > 0){
			point[0].SetActive(toggleStandUp.isOn);
			point[0].GetComponent<LineRenderer>().enabled = toggleStandUp.isOn;
		}

		if(point.Count > 1){
			point[1].SetActive(toggleGo.isOn);
			point[1].GetComponent<LineRenderer>().enabled = toggleGo.isOn;
		}

		if(point.Count > 2){
			point[2].SetActive(toggleTurn.isOn);
			point[2].GetComponent<LineRenderer>().enabled = toggleTurn.isOn;
		}

		if(point.Count > 3){
			point[3].SetActive(toggleGoBack.isOn);
			point[3].GetComponent<LineRenderer>().enabled = toggleGoBack.isOn;
		}

		if(point.Count > 4){
			point[4].SetActive(toggleEndTest.isOn);
			point[4].GetComponent<LineRenderer>().enabled = toggleEndTest.isOn;
		}
	}

	/// <summary>
	/// Scales the playback rate, so mult 2 halves the wait between points; the value is read at
	/// every step, so it affects a run in progress.
	/// </summary>
	public void updateFreq(float mult) {
		frequence *= mult;
	}

	/// <summary>
	/// Returns the viewer to idle: all phases visible, no positions, slider at 0, coroutine
	/// stopped, each segment destroyed, and the canvas and every replay camera hidden.
	/// </summary>
	public void Reset() {
		toggleStandUp.isOn = true;
		toggleGo.isOn = true;
		toggleTurn.isOn = true;
		toggleGoBack.isOn = true;
		toggleEndTest.isOn = true;
		pos = new Vector3[0];
		slider.value = 0;
		spriteRenderer.sprite = Resources.Load<Sprite>("pause");
		canvas.SetActive(false);
		button.image.sprite = spriteRenderer.sprite;
		StopAllCoroutines();

		for(int i=0 ; i<point.Count ; i++) {
			Destroy(point[i]);
		}

		cameraReplay.SetActive(false);
		play = false;
		playEnd = false;

		cameraTugPorte.SetActive(false);
		cameraTugNormal.SetActive(false);
		cameraDessus.SetActive(false);
		cameraSagitale.SetActive(false);
	}

	/// <summary>
	/// Parameters come in the order go, goBack, standUp, turn, endTest. Colours are applied only
	/// when a segment is created, so existing segments keep theirs until redrawn.
	/// </summary>
	public void updateCouleur(Color colorGo, Color colorGoBack, Color colorStandUp, Color colorTurn, Color colorEndTest) {
		this.colorStandUp = colorStandUp;
		this.colorGo = colorGo;
		this.colorTurn = colorTurn;
		this.colorGoBack = colorGoBack;
		this.colorEndTest = colorEndTest;
	}

	/// <summary>
	/// Must come before replay or placePointFast, because the phase boundaries are computed from
	/// these values.
	/// </summary>
	public void setTimes(float t1, float t2, float t3, float t4, float t5) {
		this.t1 = t1;
		this.t2 = t2;
		this.t3 = t3;
		this.t4 = t4;
		this.t5 = t5;
	}

	/// <summary>
	/// Stops playback and destroys the drawn segments. With rewind the slider returns to 0 and
	/// playEnd is set, so the next setPlay starts a new run. Without it playEnd is cleared, and
	/// placePointFast sets it again after drawing.
	/// </summary>
	public void initReplay(bool rewind = false){
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
		StopAllCoroutines();
		for(int i=0 ; i<point.Count ; i++) {
			Destroy(point[i]);
		}
		point = new System.Collections.Generic.List<GameObject>();
		play = false;
		if (rewind)
			slider.value = 0;

		playEnd = rewind;
	}

	public void setPlay() {
		// After a finished run, initReplay leaves play false and a new coroutine starts, so the
		// toggle below turns play on and playback restarts from the first point. Otherwise the
		// toggle only pauses or resumes the running coroutine.
		if (playEnd) {
			initReplay();
			StartCoroutine(placePointPlay());
		}
		play = !play;
	}

	/// <summary>
	/// 0 leaves only cameraDessus on and 1 only cameraSagitale. 2 turns both off and enables
	/// cameraTugPorte or cameraTugNormal by the train's position. Other values change nothing.
	/// </summary>
	public void activateCamera(int i){
		if(i == 0) {
			cameraDessus.SetActive(true);
			cameraSagitale.SetActive(false);
			cameraTugNormal.SetActive(false);
			cameraTugPorte.SetActive(false);
		}
		else if(i == 1) {
			cameraDessus.SetActive(false);
			cameraSagitale.SetActive(true);
			cameraTugNormal.SetActive(false);
			cameraTugPorte.SetActive(false);
		}
		else if(i == 2){
			cameraDessus.SetActive(false);
			cameraSagitale.SetActive(false);
			// En fonction de l'endroit ou se trouve le train on choisi d'afficher la camera en face de la porte de la chambre ou la camera de base
			if(trainTransform.position.x+initialePosition1.x < 125.7f){
				cameraTugPorte.SetActive(true);
			} else{
				cameraTugNormal.SetActive(true);
			}
		}
	}

	/// <summary>
	/// The coroutine starts with play as earlier calls left it; while play is false it only polls,
	/// so points appear once setPlay turns it on.
	/// </summary>
	public void replay(Vector3[] pos, Vector3 initialePosition1) {
		this.frequence = ViewOption.frequence;
		this.initialePosition1 = initialePosition1;
		this.pos = pos;
		canvas.SetActive(true);
		activateCamera(0);
		StartCoroutine(placePointPlay());
	}

	public System.Collections.IEnumerator placePointPlay() {

		// i walks every recorded position, one per step while play is on. j counts points within
		// the current segment and is reset at each phase boundary.
		point = new System.Collections.Generic.List<GameObject>();

		// En fonction de l'endroit ou se trouve le train on choisi d'afficher la camera en face de la porte de la chambre ou la camera de base
		if(trainTransform.position.x+initialePosition1.x < 125.7f){
			cameraPatient.transform.position = cameraTugPorte.transform.position;
	     cameraPatient.transform.rotation = cameraTugPorte.transform.rotation;
			// Camera x range used by Update on this side of the threshold.
			minMaxX.x = -110;
			minMaxX.y = -75;
		} else{
			cameraPatient.transform.position = cameraTugNormal.transform.position;
	     cameraPatient.transform.rotation = cameraTugNormal.transform.rotation;
			minMaxX.x = -75;
			minMaxX.y = -40;
		}

		point1 = null;
		LineRenderer lineRenderer = null;
		int i = 0, j = 0;
		while(i < pos.Length) {
			if (play){
				if(i == 0) { // Debut Relever de chaise et marche jusqu'au couloir
					// The segment object is placed at the first recorded point. Its line points
					// come from pos[i], each offset by the train's position at that moment and by
					// initialePosition1.
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					// Phase boundaries are the cumulative durations scaled to the point count and
					// truncated. With 100 points and durations 2, 3, 1, 3, 1 (sum 10), phase one
					// gets 20 points and later phases begin at i = 20, 50, 60 and 90.
					lineRenderer.positionCount = (int)(t1 * pos.Length / (t5 + t4 + t3 + t2 + t1));
					lineRenderer.material.color = colorStandUp;
					lineRenderer.material.SetColor("_EmissionColor", colorStandUp);
					lineRenderer.enabled = toggleStandUp.isOn;
				} else if(i == (int)(t1 * pos.Length / (t5 + t4 + t3 + t2 + t1))) { // Debut demi tour
					// If two boundaries truncate to the same index, only the first matching branch
					// runs, so that phase gets no segment of its own and later segments move down
					// one place in point.
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t2 * pos.Length / (t5 + t4 + t3 + t2 + t1));
					lineRenderer.material.color = colorGo;
					lineRenderer.material.SetColor("_EmissionColor", colorGo);
					lineRenderer.enabled = toggleGo.isOn;
				} else if(i == (int)((t1 + t2) * pos.Length / (t5 + t4 + t3 + t2 + t1))) { 	// Debut testdan la chambre
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t3 * pos.Length / (t5 + t4 + t3 + t2 + t1));
					lineRenderer.material.color = colorTurn;
					lineRenderer.material.SetColor("_EmissionColor", colorTurn);
					lineRenderer.enabled = toggleTurn.isOn;
				} else if(i == (int)((t1 + t2 + t3) * pos.Length / (t5 + t4 + t3 + t2 + t1))) {	// Debut demi tour
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t4 * pos.Length / (t5 + t4 + t3 + t2 + t1));
					lineRenderer.material.color = colorGoBack;
					lineRenderer.material.SetColor("_EmissionColor", colorGoBack);
					lineRenderer.enabled = toggleGoBack.isOn;
				} else if(i == (int)((t1 + t2 + t3 + t4) * pos.Length / (t5 + t4 + t3 + t2 + t1))) {	// Fin detour et chaise
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(pos.Length * t5 / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = colorEndTest;
					lineRenderer.material.SetColor("_EmissionColor", colorEndTest);
					lineRenderer.enabled = toggleEndTest.isOn;
				}

				// The slider then rises from 0 to 1 over the first two phases and falls back to 0
				// over the last three. With the durations above, the turn falls at i = 50, so i =
				// 25 gives 0.5 and i = 75 gives 1 - 25/50 = 0.5.
				spriteRenderer.sprite = Resources.Load<Sprite>("pause");
				button.image.sprite = spriteRenderer.sprite;

				// Mise a jour du slider en deux parties
				if(i < (t2 + t1) * pos.Length / (t1 + t2 + t3 + t4 + t5))	// Première moitier du slider
					slider.value = i / ((t1 + t2) * pos.Length / (t1 + t2 + t3 + t4 + t5));
				else														// Deuxième moitier du slider
					slider.value = 1 - (i - (t1 + t2) * pos.Length / (t1 + t2 + t3 + t4 + t5)) / ((t3 + t4 + t5) * pos.Length / (t1 + t2 + t3 + t4 + t5));
				// Truncation can give a phase one more step than its positionCount. With 10 points
				// and durations 1.5, 1.5, 1, 1, 1, the second phase covers i = 2 to 4 but holds 2
				// points, so its third point is skipped here.
				if(j < lineRenderer.positionCount) {
					lineRenderer.SetPosition(j, pos[i] + trainTransform.position + initialePosition1);
				}
				i++;
				j++;
				// 1/frequence is float division, so at 50 points per second each step waits 0.02
				// seconds.
				yield return new WaitForSeconds(1/frequence);
			} else {
				spriteRenderer.sprite = Resources.Load<Sprite>("play");
				button.image.sprite = spriteRenderer.sprite;
				// While paused, i does not advance and play is checked again every 0.3 seconds.
				yield return new WaitForSeconds(0.3f);
			}
		}
		play = false;
		// playEnd lets the next setPlay rebuild the segments and play again.
		playEnd = true;
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
	}

	/// <summary>
	/// Draws the whole path in one frame, using the same phase and truncation rules as
	/// placePointPlay, but leaves the slider and cameraPatient alone. It ends in the finished
	/// state, so setPlay can animate the run afterwards.
	/// </summary>
	public void placePointFast() {
		initReplay();
		if(trainTransform.position.x+initialePosition1.x < 125.7f){
			minMaxX.x = -110;
			minMaxX.y = -75;
		} else{
			minMaxX.x = -75;
			minMaxX.y = -40;
		}

		point1 = null;
		LineRenderer lineRenderer = null;
		// The loop header increments j after any reset to 0, in the same order as the coroutine.
		for(int i=0, j=0 ; i<pos.Length ; i++, j++) {
			if(i == 0) { // Debut Relever de chaise et marche jusqu'au couloir
				point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
				point.Add(point1);
				lineRenderer = point1.GetComponent<LineRenderer>();
				lineRenderer.positionCount = (int)(t1 * pos.Length / (t5 + t4 + t3 + t2 + t1));
				lineRenderer.material.color = colorStandUp;
				lineRenderer.material.SetColor("_EmissionColor", colorStandUp);
				lineRenderer.enabled = toggleStandUp.isOn;
			} else if(i == (int)(t1 * pos.Length / (t5 + t4 + t3 + t2 + t1))) { // Debut demi tour
				j = 0;
				point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
				point.Add(point1);
				lineRenderer = point1.GetComponent<LineRenderer>();
				lineRenderer.positionCount = (int)(t2 * pos.Length / (t5 + t4 + t3 + t2 + t1));
				lineRenderer.material.color = colorGo;
				lineRenderer.material.SetColor("_EmissionColor", colorGo);
				lineRenderer.enabled = toggleGo.isOn;
			} else if(i == (int)((t1 + t2) * pos.Length / (t5 + t4 + t3 + t2 + t1))) { 	// Debut testdan la chambre
				j = 0;
				point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
				point.Add(point1);
				lineRenderer = point1.GetComponent<LineRenderer>();
				lineRenderer.positionCount = (int)(t3 * pos.Length / (t5 + t4 + t3 + t2 + t1));
				lineRenderer.material.color = colorTurn;
				lineRenderer.material.SetColor("_EmissionColor", colorTurn);
				lineRenderer.enabled = toggleTurn.isOn;
			} else if(i == (int)((t1 + t2 + t3) * pos.Length / (t5 + t4 + t3 + t2 + t1))) {	// Debut demi tour
				j = 0;
				point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
				point.Add(point1);
				lineRenderer = point1.GetComponent<LineRenderer>();
				lineRenderer.positionCount = (int)(t4 * pos.Length / (t5 + t4 + t3 + t2 + t1));
				lineRenderer.material.color = colorGoBack;
				lineRenderer.material.SetColor("_EmissionColor", colorGoBack);
				lineRenderer.enabled = toggleGoBack.isOn;
			} else if(i == (int)((t1 + t2 + t3 + t4) * pos.Length / (t5 + t4 + t3 + t2 + t1))) {	// Fin detour et chaise
				j = 0;
				point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialePosition1, Quaternion.identity);
				point.Add(point1);
				lineRenderer = point1.GetComponent<LineRenderer>();
				lineRenderer.positionCount = (int)(pos.Length * t5 / (t1 + t2 + t3 + t4 + t5));
				lineRenderer.material.color = colorEndTest;
				lineRenderer.material.SetColor("_EmissionColor", colorEndTest);
				lineRenderer.enabled = toggleEndTest.isOn;
			}

			if(j < lineRenderer.positionCount) {
				lineRenderer.SetPosition(j, pos[i] + trainTransform.position + initialePosition1);
			}
		}
		play = false;
		playEnd = true;
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
	}

	/// <summary>
	/// Hides or shows the replay canvas without touching playback or segments.
	/// </summary>
	public void deactivateCaneeevas() {
		canvas.SetActive(false);
	}

	public void activateCaneeeeeeeeeeeeeevas() {
		canvas.SetActive(true);
	}
}
