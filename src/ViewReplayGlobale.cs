/*
 * Replays many recorded walks at once as coloured line trails. replay and placePointFast query
 * requestesLinQ with the test, phase, folder and time-bound filters from ViewVisuGlobale, then
 * draw the pos points of each Times record. replay starts one coroutine per record, and each
 * coroutine adds a point every 1/frequence seconds while play is true. placePointFast draws every
 * point in a single pass. Each record is split into five consecutive trails, one per phase, sized
 * in proportion to the phase durations and shown or hidden by the matching toggle. The shared play
 * and playEnd flags link the play button, setPlay and the coroutines, and Update moves two cameras
 * along X with the slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewReplayGlobale : MonoBehaviour {

	public Slider slider;
	public Button button;

	public GameObject cameraDessus, cameraSagitale, cameraTugNormal, cameraTugPorte;

	requestesLinQ linq;

	public Toggle lever;
	public Toggle aller;
	public Toggle demiTour;
	public Toggle retour;
	public Toggle sasseoir;

	public SpriteRenderer spriteRenderer;
	/// <summary>
	/// Every trail object that has been created, kept so that initReplay and Reset can destroy
	/// them.
	/// </summary>
	List<GameObject> point = new List<GameObject>();
	GameObject point1;
	bool play;
	float frequence;

	int maxLength;

	/// <summary>
	/// Counts the coroutines that have drawn all their points; once it equals nbCoroutine, the
	/// waiting coroutines close the replay.
	/// </summary>
	int coroutineFinished = 0;
	int nbCoroutine;

	public Transform trainTransform;
	public GameObject pointGM;
	public GameObject cameraPatient;
	float t1, t2, t3, t4, t5;
	/// <summary>
	/// X range for the top and sagittal cameras: a slider value of 0 puts them at x and 1 puts them
	/// at y. With (-110, -75) and a slider value of 0.5 they sit at -92.5.
	/// </summary>
	Vector2 minMaxX;

	List<string> etapeDuTourDeFrance;

	ViewVisuGlobale visuGlobale;

	bool playEnd = true;

	public GameObject partieGauche;

	public void updateTourDeFrance() {
		// Rebuilt from scratch on each call, with the names of the toggled-on phases in walking
		// order.
		etapeDuTourDeFrance = new List<string>();
		if (lever.isOn) {
			etapeDuTourDeFrance.Add("standUp");
		}

		if (aller.isOn) {
			etapeDuTourDeFrance.Add("passBy31");
		}

		if (demiTour.isOn) {
			etapeDuTourDeFrance.Add("turn");
		}

		if (retour.isOn) {
			etapeDuTourDeFrance.Add("passBy32");
		}

		if (sasseoir.isOn) {
			etapeDuTourDeFrance.Add("sitDown");
		}
	}
	// Use this for initialization
	void Start () {
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
		visuGlobale = GetComponent<ViewVisuGlobale>();
		linq = GetComponent<requestesLinQ>();
	}

	void Update() {
		// Only the local X changes; Y and Z keep their current values.
		cameraDessus.transform.localPosition = new Vector3(minMaxX.x + slider.value * (minMaxX.y - minMaxX.x), cameraDessus.transform.localPosition.y, cameraDessus.transform.localPosition.z);
		cameraSagitale.transform.localPosition = new Vector3(minMaxX.x + slider.value * (minMaxX.y - minMaxX.x), cameraSagitale.transform.localPosition.y, cameraSagitale.transform.localPosition.z);
	}

	public void updateFreq(float mult) {
		// Scales the current rate, so 30 × 2 gives 60 points per second. Running coroutines read
		// frequence at every step, so the change applies at once until replay resets it.
		frequence = frequence * mult;
	}

	public void cacheCache() {
		partieGauche.SetActive(!visuGlobale.cache.isOn);
	}	

	/// <summary>
	/// Turns all five phase toggles on, moves the slider back to 0, stops the replay, destroys the
	/// trails and switches off all four cameras.
	/// </summary>
	public void Reset() {
		lever.isOn = true;
		aller.isOn = true;
		demiTour.isOn = true;
		retour.isOn = true;
		sasseoir.isOn = true;
		slider.value = 0;
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;

		StopAllCoroutines();
		for (int i = 0; i < point.Count; i++) {
			Destroy(point[i]);
		}
		play = false;
		playEnd = true;


		cameraTugPorte.SetActive(false);
		cameraTugNormal.SetActive(false);
		cameraDessus.SetActive(false);
		cameraSagitale.SetActive(false);
	}

	public void setTimes(Times times) {
		t1 = times.standUp;
		t2 = times.passBy31;
		t3 = times.turn;
		t4 = times.passBy32;
		t5 = times.sitDown;
	}

	public void initReplay(bool rewind=false) {
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;

		StopAllCoroutines();
		for (int i = 0; i < point.Count; i++) {
			Destroy(point[i]);
		}
		point = new List<GameObject>();
		play = false;
		if (rewind) {
			slider.value = 0;
		}
		// With rewind false, playEnd becomes false, so later setPlay calls only pause or resume.
		// With rewind true, the next setPlay starts a fresh replay.
		playEnd = rewind;

	}

	/// <summary>
	/// On the first press, or after a replay has ended, this clears everything and starts the
	/// coroutines with play still false. The toggle below then sets play to true. Later presses
	/// only flip play.
	/// </summary>
	public void setPlay() {
		if (playEnd) {
			initReplay();
			replay();
		}
		play = !play;
	}
	/// <summary>
	/// 0 shows the top camera, 1 the sagittal camera and 2 a TUG camera; other values change
	/// nothing. For 2, the normal camera wins when the classic, cognitive or perception test is on,
	/// the door camera is used only when the door test alone is on, and the other TUG camera is
	/// left as it was.
	/// </summary>
	public void activateCamera(int i) {
		if (i == 0) {
			cameraDessus.SetActive(true);
			cameraSagitale.SetActive(false);
			cameraTugNormal.SetActive(false);
			cameraTugPorte.SetActive(false);
		} else if (i==1) {
			cameraDessus.SetActive(false);
			cameraSagitale.SetActive(true);
			cameraTugNormal.SetActive(false);
			cameraTugPorte.SetActive(false);
		} else if (i==2) {
			cameraDessus.SetActive(false);
			cameraSagitale.SetActive(false);
			if (visuGlobale.TUGClassique.isOn || visuGlobale.TUGCognitif.isOn || visuGlobale.TUGPerception.isOn) {
				cameraTugNormal.SetActive(true);

			} else if (visuGlobale.TUGPorte.isOn) {
				cameraTugPorte.SetActive(true);
			} else {
				cameraTugNormal.SetActive(true);
			}
		}
	}

	/// <summary>
	/// maxLength is set back to 0 by replay, so it keeps the largest length of the walks replayed.
	/// </summary>
	public void getMaxPos(List<Times> times) {
		for (int i = 0; i < times.Count; i++) {
			maxLength = Mathf.Max(maxLength, times[i].pos.Length);
		}
	}

	public void replay() {
		// Each new replay takes its rate from the settings again, which drops any factor applied
		// by updateFreq.
		frequence = ViewOption.frequence;

		point = new List<GameObject>();

		List<string> listTest = visuGlobale.updateListTest();
		List<string> listEtape = visuGlobale.updateListEtape();

		List<Times> alltimes = new List<Times>();
		// With neither filter on, the bounds -1 and 9998 let every recording through. A filter
		// that is on but empty, or not a number, selects nothing.
		float sup, inf;
		if (!visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn) {
			alltimes = linq.getPosInfSup(listTest, listEtape, -1, 9998, visuGlobale.getFolders());
		}

		else if (visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup)) {
			alltimes = linq.getPosSup(listTest, listEtape, sup, visuGlobale.getFolders());
		}

		else if (!visuGlobale.SupToggle.isOn && visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.InfInput.text, out inf)) {
			alltimes = linq.getPosInf(listTest, listEtape, inf, visuGlobale.getFolders());
		}
		else if (visuGlobale.SupToggle.isOn && visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup) && float.TryParse(visuGlobale.InfInput.text, out inf)) {
			alltimes = linq.getPosInfSup(listTest, listEtape, sup, inf, visuGlobale.getFolders());
		}
		// Reset before measuring, so that only the records fetched here set the longest length.
		maxLength = 0;
		getMaxPos(alltimes);

		// Set before any coroutine starts, because each one compares coroutineFinished with it
		// once its points are drawn.
		nbCoroutine = alltimes.Count;
		coroutineFinished = 0;
		for (int i = 0; i < alltimes.Count; i++) {
			StartCoroutine(placePointPlay(alltimes[i]));
		}
		// With no recording selected no coroutine ends the replay, so it ends here and the next
		// play starts afresh.
		if (alltimes.Count == 0) {
			playEnd = true;
		}
		
	}

	public IEnumerator placePointPlay(Times timesNewRoman) {

		Vector3 initialPosition = timesNewRoman.initialPosition1;
		Vector3[] pos = timesNewRoman.pos;

		// One random colour per record, used by all five of its trails.
		Color color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
		// The phase times are this recording's own: the fields t1..t5 are shared by every
		// coroutine replaying at once.
		float t1 = timesNewRoman.standUp, t2 = timesNewRoman.passBy31, t3 = timesNewRoman.turn, t4 = timesNewRoman.passBy32, t5 = timesNewRoman.sitDown;

		// The start X in world space picks the side. Below 125.70, the patient camera takes the
		// door camera's pose and the range is -110 to -75; otherwise it takes the normal pose and
		// the range is -75 to -40. This code runs before the first yield, so the last record in
		// the list sets the shared minMaxX.
		if (trainTransform.position.x + initialPosition.x < 125.70f) {
			cameraPatient.transform.position = cameraTugPorte.transform.position;
			cameraPatient.transform.rotation = cameraTugPorte.transform.rotation;
			minMaxX.x = -75 - 35;
			minMaxX.y = -75;
		}
		else {
			cameraPatient.transform.position = cameraTugNormal.transform.position;
			cameraPatient.transform.rotation = cameraTugNormal.transform.rotation;
			minMaxX.x = -75;
			minMaxX.y = -75 + 35;
		}
		point1 = null;
		LineRenderer lineRenderer = null;
		int i = 0;
		int j = 0;
		// While play is false, i does not advance and the coroutine checks again every 0.3 s.
		while (i < pos.Length) {

			if (play) {

				if (i == 0) {

					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					// The split is in proportion to the phase times. With times 2, 3, 1, 3, 1
					// (total 10) and 100 points, the phases start at indices 0, 20, 50, 60 and 90,
					// and the trails hold 20, 30, 10, 30 and 10 points.
					lineRenderer.positionCount = (int)(t1 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = lever.isOn;
				}

				else if (i == (int)(t1 * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					// j indexes into the current trail, so it restarts at 0 for each new phase.
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t2 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);

					lineRenderer.enabled = aller.isOn;
				}

				else if (i == (int)((t1 + t2) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t3 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = demiTour.isOn;
				}

				else if (i == (int)((t1 + t2 + t3) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t4 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = retour.isOn;
				}

				else if (i == (int)((t1 + t2 + t3 + t4) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)((pos.Length) * t5 / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = sasseoir.isOn;
				}

				spriteRenderer.sprite = Resources.Load<Sprite>("pause");
				button.image.sprite = spriteRenderer.sprite;

				// Only records of maxLength points move the slider. It rises from 0 to 1 over
				// standUp plus passBy31, then falls back over the rest. With the numbers above, i
				// = 25 gives 25/50 = 0.5, and i = 75 gives 1 − 25/50 = 0.5.
				if (pos.Length == maxLength) {
						if (i<(t2+t1)*pos.Length/(t1+t2+t3+t4+t5)) {
						slider.value = i / (((t1+t2)*pos.Length)/(t1+t2+t3+t4+t5));
					}
					else {
						slider.value=1-(i-(t1+t2)*pos.Length/(t1+t2+t3+t4+t5))/(((t3+t4+t5) * pos.Length)/(t1 + t2 + t3 + t4 + t5));
					}
				}
				// Boundaries and trail sizes are rounded down separately, so a phase can get one
				// more point than its trail holds; any such extra point is skipped.
				if (j < lineRenderer.positionCount) {
				lineRenderer.SetPosition(j, pos[i]  + trainTransform.position + initialPosition);
				}
				
				i++;
				j++;

				// frequence is a float, so 1/frequence is not an integer division; at 30 points
				// per second each step waits about 0.033 s.
				yield return new WaitForSeconds(1/frequence);

			} else {

				spriteRenderer.sprite = Resources.Load<Sprite>("play");
				button.image.sprite = spriteRenderer.sprite;
				yield return new WaitForSeconds(0.3f);
			}
		}

		// A coroutine that finishes early waits here until every record is drawn, so play and the
		// icon only reset once the whole replay is complete.
		coroutineFinished++;
		while(coroutineFinished!=nbCoroutine) {
			yield return new WaitForSeconds(0.3f);
		}

		play = false;
		playEnd = true;
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
	}


	/// <summary>
	/// Builds the same trails as replay in a single pass, without waiting or moving the slider. It
	/// uses setTimes, so the shared fields t1..t5 hold each record's phase times in turn.
	/// </summary>
	public void placePointFast() {
		initReplay();

		List<string> listTest = visuGlobale.updateListTest();
		List<string> listEtape = visuGlobale.updateListEtape();
		List<Times> alltimes = new List<Times>();
		float sup, inf;
		if (!visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn) {
			alltimes = linq.getPosInfSup(listTest, listEtape, -1, 9998, visuGlobale.getFolders());
		}
		else if (visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup)) {
			alltimes = linq.getPosSup(listTest, listEtape, sup, visuGlobale.getFolders());
		}
		else if (!visuGlobale.SupToggle.isOn && visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.InfInput.text, out inf)) {
			alltimes = linq.getPosInf(listTest, listEtape, inf, visuGlobale.getFolders());
		}
		else if (visuGlobale.SupToggle.isOn && visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup) && float.TryParse(visuGlobale.InfInput.text, out inf)) {
			alltimes = linq.getPosInfSup(listTest, listEtape, sup, inf, visuGlobale.getFolders());
		}

		for (int h = 0; h < alltimes.Count; h++) {


			Vector3 initialPosition = alltimes[h].initialPosition1;
			Vector3[] pos = alltimes[h].pos;

			Color color = new Color(Random.Range(0f, 1f), Random.Range(0f, 1f), Random.Range(0f, 1f));
			setTimes(alltimes[h]);
			// Only the camera range is set here; the patient camera is not moved.
			if (trainTransform.position.x + initialPosition.x < 125.70f) {
				minMaxX.x = -75 - 35;
				minMaxX.y = -75;
			}
			else {
				minMaxX.x = -75;
				minMaxX.y = -75 + 35;
			}
			point1 = null;
			LineRenderer lineRenderer = null;
			int j = 0;
			for (int i = 0; i < pos.Length; i++) {


				if (i == 0) {

					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t1 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = lever.isOn;
				}

				else if (i == (int)(t1 * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t2 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);

					lineRenderer.enabled = aller.isOn;
				}

				else if (i == (int)((t1 + t2) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t3 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = demiTour.isOn;
				}

				else if (i == (int)((t1 + t2 + t3) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)(t4 * pos.Length / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = retour.isOn;
				}

				else if (i == (int)((t1 + t2 + t3 + t4) * pos.Length / (t1 + t2 + t3 + t4 + t5))) {
					j = 0;
					point1 = Instantiate(pointGM, pos[0] + trainTransform.position + initialPosition, Quaternion.identity);
					point.Add(point1);
					lineRenderer = point1.GetComponent<LineRenderer>();
					lineRenderer.positionCount = (int)((pos.Length) * t5 / (t1 + t2 + t3 + t4 + t5));
					lineRenderer.material.color = color;
					lineRenderer.material.SetColor("_EmissionColor", color);
					lineRenderer.enabled = sasseoir.isOn;
				}



				if (j < lineRenderer.positionCount) {
					lineRenderer.SetPosition(j, pos[i] + trainTransform.position + initialPosition);
				}

				j++;

			}
		}

		// Leaves playEnd true, so the next setPlay starts an animated replay, and initReplay then
		// destroys these trails.
		play = false;
		playEnd = true;
		spriteRenderer.sprite = Resources.Load<Sprite>("play");
		button.image.sprite = spriteRenderer.sprite;
	}
}
