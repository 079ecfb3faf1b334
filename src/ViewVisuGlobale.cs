/*
 * Drives a statistics screen over patient folders. searchPatient fills a scroll list with one
 * toggle row per folder found by requestesLinQ, and updatePatient rebuilds dynamicFolders from the
 * rows that are checked. makeStatistic and createHistogramm turn the test and step toggles into
 * label lists. They then ask requestesLinQ for averages, threshold matches, maxima and bin counts
 * over the chosen folders, and write the results as text or as bar heights. graduation redraws the
 * histogram background. Row widgets and folders are matched by index across two lists, so both
 * must be rebuilt together. The other methods switch panels, reset the controls and, during
 * replay, keep TUG Porte apart from the other tests.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class ViewVisuGlobale : MonoBehaviour {

	public SpriteRenderer spriteRendererSwitch;
	public Button switchButton;
	public Toggle cache, TUGClassique, TUGCognitif, TUGPerception, TUGPorte, Lever, Aller, Retour, DemiTour, Asseoir, Moyenne, SupToggle, InfToggle;
	public InputField SupInput, InfInput;
	public GameObject Patients, Requetes, PartieDroite, listPatient, histo, histogramme, replayGlobal;
	public GameObject scrollView;
	public RectTransform Content;
	public InputField barreRecherche;
	public Text testText;
	public RectTransform[] imageHistogramme;
	private requestesLinQ requeteLinK;
	public Button histoButton;
	private DynamicFolders dynamicFolders;
	/// <summary>
	/// True while the Patients panel is shown; false while the Requetes panel is shown.
	/// </summary>
	private bool switchPR = true;
	private bool histoG=false;
	/// <summary>
	/// Parallel to listDesDossiers: row i stands for folder i, and updatePatient relies on this
	/// pairing.
	/// </summary>
	private List<RectTransform> listDesPatients = new List<RectTransform>();
	private List<DynamicFolder> listDesDossiers = new List<DynamicFolder>();
	public Image imageHisto;
	private Color grisPasBeau = new Color(0.85f, 0.85f, 0.85f);
	/// <summary>
	/// Folders matching the above-threshold and below-threshold queries, cleared by resetStats at
	/// each refresh and counted in makeStatistic.
	/// </summary>
	private List<DynamicFolder> listSup = new List<DynamicFolder>();
	private List<DynamicFolder> listInf = new List<DynamicFolder>();
	public Text[] textList, textListNb;
	private bool pasBien;
	/// <summary>
	/// Per-test sums of step averages, built up by calculateState.
	/// </summary>
	private float averageTUGClassique, averageTUGCognitif, averageTUGPerception, averageTUGPorte;

	// Use this for initialization
	void Start () {
		spriteRendererSwitch.sprite = Resources.Load<Sprite>("switchOn");
		switchButton.image.sprite = spriteRendererSwitch.sprite;
		switchPR = true;
		histoG = false;
		Patients.SetActive (true);
		Requetes.SetActive (false);
		cache.isOn = false;
		cacheCache ();
		requeteLinK = GetComponent<requestesLinQ> ();
		RectTransform patients = Content.GetComponent<RectTransform> ();
		// Gives Content its 5-unit base margin; each addPatient call then adds 26.5 for every row.
		patients.sizeDelta = patients.sizeDelta + new Vector2 (0, 5);
	}

	public void initializeSup(){
		// With the toggle on and the field empty, the threshold becomes 0; initializeInf uses 9999
		// in the same way.
		if (SupToggle.isOn == true && SupInput.text == string.Empty) {
			SupInput.text = "0";
		}
	}

	public void initializeInf(){
		if (InfToggle.isOn == true && InfInput.text == string.Empty) {
			InfInput.text = "9999";
		}
	}
	
	public DynamicFolders getFolders(){
		return dynamicFolders;
	}

	public void resetHisto(){
		// Bars collapse to height 1 with their labels cleared. textList has one more entry than
		// there are bars, because createHistogramm writes textList[1..Length], so the last entry
		// is cleared after the loop.
		for (int k = 0; k < imageHistogramme.Length; k++) {
			imageHistogramme[k].sizeDelta = new Vector3(imageHistogramme[k].sizeDelta.x, 1);
			textListNb [k].text = string.Empty;
			textList [k].text = string.Empty;
		}
		textList[6].text = string.Empty;
	}

	public void Reset(){
		spriteRendererSwitch.sprite = Resources.Load<Sprite> ("switchOn");
		testText.text = string.Empty;
		barreRecherche.text = string.Empty;
		// With the search box emptied, the patient list is rebuilt from an empty search string.
		searchPatient ();
		Lever.isOn = true;
		Aller.isOn = true;
		DemiTour.isOn = true;
		Retour.isOn = true;
		Asseoir.isOn = true;
		TUGClassique.isOn = true;
		TUGCognitif.isOn = true;
		TUGPerception.isOn = true;
		TUGPorte.isOn = true;
		Moyenne.isOn = true;
		SupToggle.isOn = false;
		InfToggle.isOn = false;
		SupInput.text = string.Empty;
		InfInput.text = string.Empty;
		switchButton.image.sprite = spriteRendererSwitch.sprite;
		switchPR = true;
		Patients.SetActive (true);
		Requetes.SetActive (false);
		cache.isOn = false;
		cacheCache ();
		resetHisto ();
		// histoG is set true so that the swicthHisto call flips it back to false, which leaves the
		// screen in statistics mode with the scroll list shown.
		histoG = true;
		swicthHisto ();
	}
	
	public void swicthHisto(){
		histoG = !histoG;
		// In histogram mode, Moyenne is forced on and the threshold controls are switched off and
		// locked. Leaving the mode unlocks them but leaves them off. The button label names the
		// other mode.
		if (histoG == true) {
			histoButton.GetComponentInChildren<Text> ().text = "Statistiques";
			histogramme.SetActive(true);
			Moyenne.isOn = true;
			Moyenne.interactable = false;
			SupToggle.isOn = false;
			SupToggle.interactable = false;
			SupInput.interactable = false;
			InfToggle.isOn = false;
			InfToggle.interactable = false;
			InfInput.interactable = false;
			scrollView.SetActive(false);
		} else {
			histoButton.GetComponentInChildren<Text> ().text = "Histogramme";
			histogramme.SetActive(false);
			scrollView.SetActive(true);
			Moyenne.interactable = true;
			SupToggle.interactable = true;
			SupInput.interactable = true;
			InfToggle.interactable = true;
			InfInput.interactable = true;
		}
	}

	public void swicthB(){
		// The sprite is reloaded from Resources on every switch, then copied onto the button.
		switchPR = !switchPR;
		if (switchPR == true) {
			spriteRendererSwitch.sprite = Resources.Load<Sprite> ("switchOn");
			Requetes.SetActive(false);
			Patients.SetActive(true);
		} else {
			spriteRendererSwitch.sprite = Resources.Load<Sprite> ("switchOff");
			Patients.SetActive(false);
			Requetes.SetActive(true);
		}
		switchButton.image.sprite = spriteRendererSwitch.sprite;
	}

	public void cacheCache(){
		PartieDroite.SetActive(!cache.isOn);
	}

	public void searchPatient(){

		string name, firstname;
		List<DynamicFolder> listFolders = requeteLinK.searchFolder (barreRecherche.text);
		dynamicFolders = new DynamicFolders (listFolders);
		listDesDossiers = listFolders;
		RectTransform patients = Content.GetComponent<RectTransform> ();
		// listDesPatients is replaced before the old rows go, so rows from the previous search
		// cannot stay paired with the new folders. Destroy takes effect at the end of the frame,
		// so childCount stays steady during this loop.
		listDesPatients = new List<RectTransform> ();
		patients.sizeDelta = new Vector2 (patients.sizeDelta.x, 5);
		for (int j = 0; j < patients.transform.childCount; j++) 
		{
			Destroy (patients.transform.GetChild (j).gameObject);
		}
		for (int i = 0; i < listFolders.Count; i++) {
			GameObject patient = Instantiate (listPatient);
			Text texteLabel = patient.GetComponentInChildren<Text> ();
			// The stored name and first name are decrypted with TestChiffrage before display.
			name = TestChiffrage.DecryptString (listFolders [i].name, "<encryption-key>");
			firstname = TestChiffrage.DecryptString (listFolders [i].firstname, "<encryption-key>");
			// Shown as "NAME Firstname"; row i stands for listDesDossiers[i]. An empty first name
			// makes Substring throw.
			texteLabel.text = name.ToUpper () + " " + firstname.Substring(0,1).ToUpper() + firstname.Substring(1, firstname.Length-1);
			patient.transform.SetParent (Content.transform, false);
			addPatient(patient);
		}
	}

	private float calculAverage(string nameTest, string etape){
		return requeteLinK.getAverage (nameTest, etape, dynamicFolders);
	}
	
	private List<DynamicFolder> updateListSup(List<DynamicFolder> listSup, string nameTest, string etape){
		// An empty field, or one that is not a number, adds no patient.
		if (float.TryParse (SupInput.text, out float sup)) {
			// The query uses every checked test and every checked step. Folders are appended in
			// query order until the first one already present. Each call in a refresh runs the
			// same query, so the first call adds the matches and later calls stop at once.
			List<DynamicFolder> oldsup = requeteLinK.getPatientsSup (updateListTest (), updateListEtape (), sup, dynamicFolders);
			for (int i = 0; i < oldsup.Count; i++) {
				if (!listSup.Contains (oldsup [i]))
					listSup.Add (oldsup [i]);
				else
					break;
			}
			return listSup;
		}
		return listSup;
	}
	
	private List<DynamicFolder> updateListInf(List<DynamicFolder> listInf, string nameTest, string etape){
		if (float.TryParse (InfInput.text, out float inf)) {
			List<DynamicFolder> oldinf = requeteLinK.getPatientsInf (updateListTest (), updateListEtape (), inf, dynamicFolders);
			for (int i = 0; i < oldinf.Count; i++) {
				if (!listInf.Contains (oldinf [i]))
					listInf.Add (oldinf [i]);
				else
					break;
			}
			return listInf;
		}
		return listInf;
	}
	
	public List<string> updateListTest(){
		// These labels go to requestesLinQ and are also matched literally in calculateState, so
		// the two sets must stay identical.
		List<string> listTest = new List<string> ();
		if (TUGClassique.isOn)
			listTest.Add ("TUG classique");
		if (TUGCognitif.isOn)
			listTest.Add ("TUG cognitif");
		if (TUGPerception.isOn)
			listTest.Add ("TUG perception");
		if (TUGPorte.isOn)
			listTest.Add ("TUG Porte");
		return listTest;
	}
	
	public List<string> updateListEtape(){
		// Step keys follow the checkbox order; showPersonnalAverage writes the same keys
		// literally.
		List<string> listEtape = new List<string> ();
		if (Lever.isOn)
			listEtape.Add ("standUp");
		if (Aller.isOn)
			listEtape.Add ("passBy31");
		if (DemiTour.isOn)
			listEtape.Add ("turn");
		if (Retour.isOn)
			listEtape.Add ("passBy32");
		if (Asseoir.isOn)
			listEtape.Add ("sitDown");
		return listEtape;
	}

	public void resetStats(){
		averageTUGClassique = 0;
		averageTUGCognitif = 0;
		averageTUGPerception = 0;
		averageTUGPorte = 0;
		listSup = new List<DynamicFolder> ();
		listInf = new List<DynamicFolder> ();
		// dynamicFolders is rebuilt from the checked rows before any query runs. testText starts
		// with a newline, so the lines appended later begin below it.
		updatePatient ();
		testText.text = "\n";
	}

	public void calculateState(string nameTest, string etape){
		if (Moyenne.isOn) {
			// Each step average is added in, so a test's figure is the sum over the checked steps:
			// 2.1 s to stand plus 4.0 s to walk gives 6.1 s.
			if (nameTest.Equals ("TUG classique"))
				averageTUGClassique += calculAverage (nameTest, etape);
			if (nameTest.Equals ("TUG cognitif"))
				averageTUGCognitif += calculAverage (nameTest, etape);
			if (nameTest.Equals ("TUG perception"))
				averageTUGPerception += calculAverage (nameTest, etape);
			if (nameTest.Equals ("TUG Porte"))
				averageTUGPorte += calculAverage (nameTest, etape);
		}
		if (SupToggle.isOn)
			listSup = updateListSup (listSup, nameTest, etape);
		if (InfToggle.isOn)
			listInf = updateListInf (listInf, nameTest, etape);
	}
	
	public void makeStatistic(){

		// The test and step lists are read once; the nested loops then call calculateState for
		// every test-step pair, for example 2 tests by 5 steps makes 10 calls.
		List<string> testList = updateListTest ();
		List<string> etapeList = updateListEtape ();
		resetStats ();

		for (int i = 0; i < testList.Count; i++) {
			for (int j = 0; j < etapeList.Count; j++) {
				calculateState(testList[i], etapeList[j]);
			}
		}

		if (Moyenne.isOn) {
			if (TUGClassique.isOn || TUGCognitif.isOn || TUGPerception.isOn || TUGPorte.isOn)
				testText.text = testText.text + "\t" + "Moyenne du temps total sur tous les tests : " + (Mathf.Floor (calculeAverageTotal () * 100) / 100).ToString () + " s\n";
			if (TUGClassique.isOn)
				testText.text = testText.text + "\t" + "Moyenne du temps pour le TUG classique : " + (Mathf.Floor (averageTUGClassique * 100) / 100).ToString () + " s\n";
			if (TUGCognitif.isOn)
				testText.text = testText.text + "\t" + "Moyenne du temps pour le TUG cognitif : " + (Mathf.Floor (averageTUGCognitif * 100) / 100).ToString () + " s\n";
			if (TUGPerception.isOn)
				testText.text = testText.text + "\t" + "Moyenne du temps pour le TUG perception : " + (Mathf.Floor (averageTUGPerception * 100) / 100).ToString () + " s\n";
			if (TUGPorte.isOn)
				testText.text = testText.text + "\t" + "Moyenne du temps pour le TUG porte : " + (Mathf.Floor (averageTUGPorte * 100) / 100).ToString () + " s\n";
		}

		if(SupToggle.isOn)
			testText.text = testText.text + "\t" + "Nombre de patients ayant réalisés un temps supérieur : " + listSup.Count +  " patient(s)\n";
		if(InfToggle.isOn)
			testText.text = testText.text + "\t" + "Nombre de patients ayant réalisés un temps inférieur : " + listInf.Count + " patient(s)\n";

		showPersonnalAverage ();
	}

	/// <summary>
	/// Averages only the tests whose sum is nonzero, so an unchecked test or a test without data
	/// does not pull the mean down. Sums of 6 and 8 with the others at 0 give 7; if all are 0, the
	/// result is 0.
	/// </summary>
	private float calculeAverageTotal(){
		int nbTests = 0;
		float total = 0;
		if (averageTUGClassique != 0) {
			total += averageTUGClassique;
			nbTests++;
		}
		if (averageTUGCognitif != 0) {
			total += averageTUGCognitif;
			nbTests++;
		}
		if (averageTUGPerception != 0) {
			total += averageTUGPerception;
			nbTests++;
		}
		if (averageTUGPorte != 0) {
			total += averageTUGPorte;
			nbTests++;
		}
		if (nbTests != 0)
			return total / nbTests;
		return 0;
	}

	public void showPersonnalAverage(){
		string name, firstname;
		string texte = string.Empty;
		List<string> testsList = updateListTest ();
		// Uses the folders that updatePatient chose. Each folder and checked test gets its own
		// block, with one truncated per-step average for every checked step.
		for (int i = 0; i < dynamicFolders.folders.Length; i++) {
			name = TestChiffrage.DecryptString (dynamicFolders.folders[i].name, "<encryption-key>");
			firstname = TestChiffrage.DecryptString (dynamicFolders.folders[i].firstname, "<encryption-key>");
			for (int j = 0; j < testsList.Count; j++) {
				texte = "\n\t" + name.ToUpper () + " " + firstname.Substring (0, 1).ToUpper () + firstname.Substring (1, firstname.Length - 1) + "\t" + testsList[j] + " :\n\t\t";
				if(Lever.isOn)
					texte = texte + " Lever : " + (Mathf.Floor (requeteLinK.getAveragePersonnal (testsList [j], "standUp", dynamicFolders.folders [i]) * 100) / 100).ToString () + "s ";
				if(Aller.isOn)
					texte = texte + " Aller : " + (Mathf.Floor (requeteLinK.getAveragePersonnal (testsList [j], "passBy31", dynamicFolders.folders [i]) * 100) / 100).ToString () + "s ";
				if(DemiTour.isOn)
					texte = texte + " Demi-tour : " + (Mathf.Floor (requeteLinK.getAveragePersonnal (testsList [j], "turn", dynamicFolders.folders [i]) * 100) / 100).ToString () + "s ";
				if(Retour.isOn)
					texte = texte + " Retour : " + (Mathf.Floor (requeteLinK.getAveragePersonnal (testsList [j], "passBy32", dynamicFolders.folders [i]) * 100) / 100).ToString () + "s ";
				if(Asseoir.isOn)
					texte = texte + " S'asseoir : " + (Mathf.Floor (requeteLinK.getAveragePersonnal (testsList [j], "sitDown", dynamicFolders.folders [i]) * 100) / 100).ToString () + "s ";
				testText.text = testText.text + texte + "\n";
			}
		}
	}
	
	public void addPatient(GameObject patient){
		RectTransform rectTrans = patient.GetComponent<RectTransform> ();
		listDesPatients.Add (rectTrans);
		RectTransform patients = Content.GetComponent<RectTransform> ();
		// Content grows by 26.5 per row, so every row is re-anchored as a fraction of the new
		// height. With two rows, the height is 5 + 53 = 58: row 0 sits at 1 - 25/58 ≈ 0.569 and
		// row 1 at 1 - 50/58 ≈ 0.138. Rows span from 10% to 90% of the width.
		patients.sizeDelta = patients.sizeDelta + new Vector2 (0, 26.5f);
		for (int i=0; i<listDesPatients.Count; i++) {
			listDesPatients[i].anchorMax = new Vector2(0.9f, 1-(i+1f)*25/ patients.sizeDelta.y);
			listDesPatients[i].anchorMin = new Vector2(0.1f, 1-(i+1f)*25/ patients.sizeDelta.y);
		}
	}
	
	public void updatePatient(){
		// A new, empty DynamicFolders is created when no row is checked. transformListArray runs
		// after each add, so folders is up to date whenever the loop ends.
		dynamicFolders = new DynamicFolders ();
		for (int i=0; i<listDesPatients.Count; i++) {
			Toggle toggle = listDesPatients[i].GetComponent<Toggle> ();
			if(toggle.isOn){
				dynamicFolders.addFolder(listDesDossiers[i]);
				dynamicFolders.transformListArray();
			}
		}
	}

	public void createHistogramm(){
		updatePatient ();
		float maxi = requeteLinK.getMax (updateListTest (), updateListEtape (), dynamicFolders);
		// The range 0 to ceil(max) is split into six equal bins; a max of 14.2 becomes 15, so the
		// step is 2.5. Bar i-1 counts values from (i-1)*step to i*step, and textList[i] shows its
		// upper bound.
		float maxInt = Mathf.CeilToInt(maxi);
		float step = maxInt / 6f;
		int nbtest = 0;
		for (int j = 0; j < dynamicFolders.folders.Length; j++) {
			for (int k = 0; k < dynamicFolders.folders[j].tests.Length; k++) {
				// nbtest counts every stored time in every test of the chosen folders. Bar heights
				// are bin counts scaled against this number.
				nbtest+=dynamicFolders.folders[j].tests[k].times.Length;
			}
		}
		for (int i=1; i<=imageHistogramme.Length; i++) {
			if(nbtest!=0){
				textList[i].text = (i*step).ToString();
				if(requeteLinK.getNbTest(updateListTest(), updateListEtape(),(i-1)*step, i*step, dynamicFolders)==0){
					imageHistogramme[i-1].sizeDelta = new Vector2(imageHistogramme[i-1].sizeDelta.x, 1);
					textListNb[i-1].text = "0";
					textListNb[i-1].GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
				}else{
					// Heights are count * 256 / nbtest, and 256 is the background texture height:
					// 10 of 40 values gives 64. The count label is raised to the top of its bar.
					imageHistogramme[i-1].sizeDelta = new Vector2(imageHistogramme[i-1].sizeDelta.x, requeteLinK.getNbTest(updateListTest(), updateListEtape(),(i-1)*step, i*step, dynamicFolders)*256f/nbtest);
					textListNb[i-1].GetComponent<RectTransform>().anchoredPosition = new Vector3(0,requeteLinK.getNbTest(updateListTest(), updateListEtape(),(i-1)*step, i*step, dynamicFolders)*256f/nbtest,0);
					textListNb[i-1].text = requeteLinK.getNbTest(updateListTest(), updateListEtape(),(i-1)*step, i*step, dynamicFolders).ToString();
				}
			}else{
				textList[i].text = string.Empty;
				imageHistogramme[i-1].sizeDelta = new Vector2(imageHistogramme[i-1].sizeDelta.x, 1);
				textListNb[i-1].text = "0";
				textListNb[i-1].GetComponent<RectTransform>().anchoredPosition = new Vector3(0,0,0);
			}
		}
		graduation ();
	}

	public void graduation(){
		// A white 512x256 texture is built. The sprite is created from it before the lines are
		// drawn, and the second Apply makes those lines appear on the same sprite.
		Texture2D texture = new Texture2D(512, 256);
		
		// set the pixel values
		for (int i = 0; i < texture.width; i++) {
			for (int j = 0; j < texture.height; j++) {
				texture.SetPixel (i, j, Color.white);
			}
		}
		
		// Apply all SetPixel calls
		texture.Apply();
		imageHisto.sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0, 0));
		imageHisto.color = Color.white;
		
		//graduation
		Courbe.DrawLine (texture, new Vector2 (19, 0), new Vector2 (19, 256), Color.gray);
		for (int i = 1; i <= imageHistogramme.Length; i++) {
			Courbe.DrawLine (texture, new Vector2 (19+i*78, 0), new Vector2 (19+i*78, 256), grisPasBeau);
		}
		texture.Apply ();
	}
	
	public void pasPortePasBien(int i){
		//si le joueur veut faire le TUG porte alors qu'il regarde le replay des TUG classique, cognitif ou perception, on desactive le TUG porte
		if (replayGlobal.activeInHierarchy) {
			// This only applies while replayGlobal is active. An i of 0 with TUG Porte on keeps
			// TUG Porte and clears the other three; any other call clears TUG Porte when another
			// test is on.
			if (i == 0 && TUGPorte.isOn) {
				// pasBien is held true while the other three are cleared, so any re-entrant call
				// from their change events does not switch TUG Porte back off.
				pasBien = true;
				TUGClassique.isOn = false;
				TUGCognitif.isOn = false;
				TUGPerception.isOn = false;
				pasBien = false;
			} else {
				if ((TUGClassique.isOn || TUGCognitif.isOn || TUGPerception.isOn) && !pasBien) {
					TUGPorte.isOn = false;
				}
			}
		}
	}
}
