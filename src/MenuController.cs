/*
 * Drives the menus and test sessions of a Unity scene by switching UI panels on and off, checking
 * sign-in forms and starting tests. A doctor signs in first through loadMedecin, and then a
 * patient folder is opened through loadDossier or createFolder. Consigne then chains coroutines: a
 * first audio clip, launchTest (which places the train and player and activates the selected
 * test's objects and scripts), an optional test-specific clip, and the main instructions. When the
 * main instructions finish, the matching controller is allowed to begin. The test then reports
 * back through endTest or endTestCalibrage, and activateChoiceTestEndTest stores the displayed
 * times in the folder. The fields folder, medecin and nameTest are shared across these steps, so
 * each step relies on the earlier ones having run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuController : MonoBehaviour {

    /// <summary>
    /// Passed to TestChiffrage.DecryptString each time a stored patient or doctor name is turned
    /// into display text.
    /// </summary>
    private const string KEY_CHIFFRAGE = "<encryption-key>";

    /// <summary>
    /// Fetched in Awake so that Start can already set its volume. Every instruction clip plays
    /// through it, and each load replaces the previous clip.
    /// </summary>
    private AudioSource audio;

    private ViewSignIn viewSignIn;
    private ViewChoiceTest viewChoiceTest;
    private ViewGrill viewGrill;
    private ViewOption viewOption;
    private ViewCourbe viewCourbe;
    private ViewVisuGlobale viewVisuGlobale;
    private ViewCreateMedecin viewCreateMedecin;

    /// <summary>
    /// Records positions during a test when the curve toggle is on. Replay reads its positions and
    /// initial position, and score saving stores them with the times.
    /// </summary>
    private Courbe courbeDrawer;
    /// <summary>
    /// Current patient folder, set by createFolder or loadDossier. getHeigth, setHeigth,
    /// endTestCalibrage and activateChoiceTestEndTest all dereference it, so one of those two must
    /// have run first.
    /// </summary>
    private DynamicFolder folder;
    /// <summary>
    /// Set by launchTest from the dropdown. LancerConsignePrincipale reads it to choose which
    /// controller may begin, and activateChoiceTestEndTest uses it as the test name of the saved
    /// score.
    /// </summary>
    private string nameTest;
    private ReplayController replayController;
    private ViewCourbesGlobales viewCourbesGlobales;

    public AudioMedecin audioCube;
    public AudioMedecin audioTrain; 
    public Text nameMedecin1;
    public Text nameMedecin2;
    public Text namePatient;

    /// <summary>
    /// Doctor returned by loadMedecin. Its name and firstname fields are written into every score
    /// saved by activateChoiceTestEndTest.
    /// </summary>
    private Medecin medecin;

    public GameObject mainMenuMedecin;
    public GameObject signInMedecin;

    public GameObject mainMenu;
    public GameObject signInMenu;
    public GameObject choiceTest;
    public GameObject cameraMenu;
    public GameObject cameraVR;
    public GameObject grillMenu;
    public GameObject optionMenu;
    public GameObject createAttribut;
    public GameObject createDossier;
    public GameObject courbe;
    public GameObject createMedecin;
    public GameObject visuGlobale;
    public GameObject courbeGlobale;
    public GameObject replayGlobal;

    public ViewCreateAttribut viewCreateAttribut;

    public GameObject buttonCreateMedecin;

    /// <summary>
    /// Side panel shared by the global views. Each switch between search, curves and replay
    /// rewrites its button label and changes the interactable state of its second-to-last toggle.
    /// </summary>
    public GameObject pasPartieDroite;

    private AttributesController attributesController;
    private DataBaseDynamicFolder databaseDyn;

    private ViewSignInMedecin viewSignInMedecin;
    private DataBaseMedecin databaseMedecin;

    private ViewReplayGlobale viewReplayGlobale;

    public Transform defaultPositionTrain;
	public Transform tugDefaultPosition;
	public Transform tugParkinsonPosition;
    public TugControllerAuto tugControllerAuto;
    public TugControllerCalibrage tugControllerCallibrage;
    public GameObject train;
    public GameObject player;
    public GameObject[] DeactivateGM;
    /// <summary>
    /// Common set switched off before every test is activated and again when a test ends, so each
    /// test starts from the same base.
    /// </summary>
    public MonoBehaviour[] DeactivateSC;

	/// <summary>
	/// Each test below has a pair of arrays (objects and scripts) that launchTest passes to
	/// activate for that test name.
	/// </summary>
	public GameObject[] TUGClassiqueGM;
	public MonoBehaviour[] TUGClassiqueSC;

	public GameObject[] TUGCognitif1GM;
	public MonoBehaviour[] TUGCognitif1SC;

	public GameObject[] TUGPerceptionGM;
	public MonoBehaviour[] TUGPerceptionSC;

	public GameObject[] TUGParkinsonGM;
	public MonoBehaviour[] TUGParkinsonSC;

	public GameObject[] TUGCognitif2GM;
	public MonoBehaviour[] TUGCognitif2SC;

	public GameObject[] POSSimpleGM;
	public MonoBehaviour[] POSSimpleSC;

	public GameObject[] POSCognitif1GM;
	public MonoBehaviour[] POSCognitif1SC;

	public GameObject[] POSPerception1GM;
	public MonoBehaviour[] POSPerception1SC;

	public GameObject[] TUGCalibrage1GM;
	public MonoBehaviour[] TUGCalibrage1SC;

    public GameObject buttonCreateDossier;

    /// <summary>
    /// Flipped by switchReplay and passed to deactiveOption on both ways of closing the options
    /// menu.
    /// </summary>
    private bool replayOn = false;

    /// <summary>
    /// Runs before Start, so audio is already available when Start sets the instruction volume.
    /// </summary>
    private void Awake() {
        audio = GetComponent<AudioSource>();
    }
    // Use this for initialization
    void Start() {
        // Every view and data component is read from this same GameObject. A missing component
        // leaves its field null until first use.
        viewSignInMedecin = GetComponent<ViewSignInMedecin>();
        databaseMedecin = GetComponent<DataBaseMedecin>();
        attributesController = GetComponent<AttributesController>();
        databaseDyn = GetComponent<DataBaseDynamicFolder>();
        viewSignIn = GetComponent<ViewSignIn>();
        viewChoiceTest = GetComponent<ViewChoiceTest>();
        viewGrill = GetComponent<ViewGrill>();
        viewOption = GetComponent<ViewOption>();
        viewCourbe = GetComponent<ViewCourbe>();
        courbeDrawer = GetComponent<Courbe>();
        viewVisuGlobale = GetComponent<ViewVisuGlobale>();
        viewCreateMedecin = GetComponent<ViewCreateMedecin>();
        replayController = GetComponent<ReplayController>();
        viewReplayGlobale = GetComponent<ViewReplayGlobale>();
        viewCourbesGlobales = GetComponent<ViewCourbesGlobales>();
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = true;
        // Instructions and grid start selected, and the curve toggle starts usable; Consigne later
        // locks these toggles and launchTest unlocks them again.
        viewChoiceTest.toggleConsignes.isOn = true;
        viewChoiceTest.toggleGrille.isOn = true;
        viewChoiceTest.toggleCourbe.interactable = true;
        audio.volume = AudioManager.volumeConsigne;
    }

    public DynamicFolders getFolders() {
        return databaseDyn.getFolders();
    }

    public void setVolume() {
        audio.volume = AudioManager.volumeConsigne;
    }

    public void activateSignInMedecin() {
        mainMenuMedecin.SetActive(false);
        signInMedecin.SetActive(true);
    }

    public void activateMenuCreateDossier() {
        mainMenu.SetActive(false);
        createDossier.SetActive(true);
    }

    public void activateSignInMenu() {
        mainMenu.SetActive(false);
        signInMenu.SetActive(true);
    }

    public void activateMainMenu() {
        mainMenu.SetActive(true);
        choiceTest.SetActive(false);
    }

    public void activeVisuGlobale() {
        mainMenu.SetActive(false);
        visuGlobale.SetActive(true);
        pasPartieDroite.SetActive(true);
        // The shared button reads "Rechercher" in this search view, "Tracer" in the curves view
        // and "Mettre à jour" in replay. GetComponentsInChildren(true) also counts inactive
        // toggles, so Length - 2 indexes the same toggle whatever is currently active. That toggle
        // is interactable only in the search view.
        pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Rechercher";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length-2].interactable = true;
    }

    public void deactiveVisuGlobale() {
        mainMenu.SetActive(true);
        visuGlobale.SetActive(false);
        // The cache toggle is cleared on every way back to the main menu from the global views.
        viewVisuGlobale.cache.isOn = false;
        pasPartieDroite.SetActive(false);
    }

    public void activeCourbeGlobale() {
        courbeGlobale.SetActive(true);
        visuGlobale.SetActive(false);
        pasPartieDroite.SetActive(true);
        pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Tracer";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = false;
    }

    public void deactiveCourbeGlobale() {
        courbeGlobale.SetActive(false);
        visuGlobale.SetActive(true);
        pasPartieDroite.SetActive(true);
        pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Rechercher";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = true;
    }

    public void deactiveCourbeGlobaleMainMenu() {
        courbeGlobale.SetActive(false);
        mainMenu.SetActive(true);
        viewVisuGlobale.cache.isOn = false;
        pasPartieDroite.SetActive(false);
    }

    public void deactiveReplayGlobalMainMenu() {
        // viewReplayGlobale and replayController are always enabled opposite to each other: global
        // replay runs only while the per-test replay controller is off, and leaving global replay
        // turns it back on.
        this.viewReplayGlobale.enabled = false;
        this.replayGlobal.SetActive(false);
        this.replayController.enabled = true;
        mainMenu.SetActive(true);
        viewVisuGlobale.cache.isOn = false;
        this.pasPartieDroite.SetActive(false);
    }

    public void deactiveReplayGlobalCourbe() {
        this.viewReplayGlobale.enabled = false;
        this.courbeGlobale.SetActive(true);
        this.replayController.enabled = true;
        this.replayGlobal.SetActive(false);
        this.pasPartieDroite.SetActive(true);
        this.pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Tracer";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = false;
    }

    public void activeReplayGlobalCourbe() {
        this.viewReplayGlobale.enabled = true;
        this.courbeGlobale.SetActive(false);
        this.replayController.enabled = false;
        this.replayGlobal.SetActive(true);
        this.pasPartieDroite.SetActive(true);
        this.pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Mettre à jour";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = false;

        // Called with 7 each time global replay is entered, whether from the curves view or from
        // the search view.
        viewVisuGlobale.pasPortePasBien(7);
    }

    public void activeReplayGlobalVisu() {
        this.viewReplayGlobale.enabled = true;
        this.visuGlobale.SetActive(false);
        this.replayGlobal.SetActive(true);
        this.replayController.enabled = false;
        this.pasPartieDroite.SetActive(true);
        this.pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Mettre à jour";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = false;

        viewVisuGlobale.pasPortePasBien(7);
    }

    public void deactiveReplayGlobalVisu() {
        this.viewReplayGlobale.enabled = false;
        this.visuGlobale.SetActive(true);
        this.replayGlobal.SetActive(false);
        this.replayController.enabled = true;
        this.pasPartieDroite.SetActive(true);
        this.pasPartieDroite.GetComponentInChildren<Button>().GetComponentInChildren<Text>().text = "Rechercher";
        Toggle[] toggles = pasPartieDroite.GetComponentsInChildren<Toggle>(true);
        toggles[toggles.Length - 2].interactable = true;
    }


    public void activateOptionMenu() {
        optionMenu.SetActive(true);
    }
    /// <summary>
    /// Differs from deactivateOptionMenuAnn only in calling valider instead of annuler. Both then
    /// reset audioCube and close the options with the current replayOn flag.
    /// </summary>
    public void deactivateOptionMenuVal() {
        viewOption.valider();
        this.audioCube.reset();
        viewOption.deactiveOption(replayOn);
    }
    public void retourCreateDossier() {
        // Clears the attribute form before returning, so a cancelled entry does not reappear.
        viewCreateAttribut.Initialize();
        createDossier.SetActive(true);
        createAttribut.SetActive(false);
    }
    public void deactivateOptionMenuAnn() {
        viewOption.annuler();
        this.audioCube.reset();
        viewOption.deactiveOption(replayOn);
    }
    public void activateCreateAttribut() {
        createDossier.SetActive(false);
        createAttribut.SetActive(true);
    }

    public void activateCourbe() {
        courbe.SetActive(true);
        // The panel is made active before draw runs.
        viewCourbe.draw();
    }

    public void deactivateCourbe() {
        courbe.SetActive(false);
        // Hiding and then resetting here matches the tail of saveCourbe, so both exits leave the
        // curve view in the same state.
        viewCourbe.reset();
    }

    public void saveCourbe() {
        viewCourbe.save();
        courbe.SetActive(false);
        viewCourbe.reset();
    }

    public void saveCourbesGlobales() {
        viewCourbesGlobales.save();
    }

    public void deactivateCreateAttribut() {
        createDossier.SetActive(true);
        createAttribut.SetActive(false);

    }

    public void deactivateCreateFolder() {
        // Clears attributes typed so far, so cancelling folder creation starts the next folder
        // empty.
        attributesController.initialize();
        createDossier.SetActive(false);
        mainMenu.SetActive(true);
    }

    public void ajoutAttributAlphaNums() {
        string name = viewCreateAttribut.getName();
        string type = viewCreateAttribut.getType();
        bool crypted = viewCreateAttribut.getCrypted();
        // An attribute is added only with a non-empty name, a selected type and a name not already
        // used in the form.
        if (!name.Equals(String.Empty) && !type.Equals(String.Empty) && !attributesController.nameExist(name)) {
            // The type is compared with these exact labels. Any other non-empty type adds nothing,
            // but the form is still cleared and closed below.
            switch (type) {
                case "Attribut alphaNumérique":
                    attributesController.addAttributAlpha(name, crypted);
                    break;
                case "Attribut numérique":
                    attributesController.addAttributNum(name, crypted);
                    break;
            }
            viewCreateAttribut.Initialize();
            this.deactivateCreateAttribut();
        } else {
            // Only one message is shown, checked in this order. For example, an empty name with no
            // type reports the missing name, not the missing type.
            if (name.Equals(String.Empty)) {
                viewCreateAttribut.activateError("L'attribut n'a pas de nom");
            } else if (type.Equals(String.Empty)) {
                viewCreateAttribut.activateError("Veuillez sélectionner un type");
            } else if (attributesController.nameExist(name)) {
                viewCreateAttribut.activateError("Un attribut du même nom existe déjà");
            }
        }
    }

    public void createFolder() {
        // The folder is built from the attributes entered. If the result is null or already in the
        // database, nothing is saved and the menu stays as it is.
        DynamicFolder folder = attributesController.createDynamicFolder();
        this.folder = folder;

            if (folder != null && !databaseDyn.contains(folder)) {
            databaseDyn.addFolder(folder);
            // The new folder is saved immediately, before any test is run on it.
            databaseDyn.save();
            attributesController.initialize();

            string name = TestChiffrage.DecryptString(folder.name, KEY_CHIFFRAGE);
            string firstname = TestChiffrage.DecryptString(folder.firstname, KEY_CHIFFRAGE);
                // Assumes a non-empty first name. For example, name "doe" and first name "jane"
                // display as "Patient : DOE Jane": the surname is upper-cased and only the first
                // letter of the first name is upper-cased.
                namePatient.text = "Patient : " + name.ToUpper() + " " + firstname.Substring(0, 1).ToUpper() + firstname.Substring(1, firstname.Length - 1);

            // A newly created folder goes straight to test selection, as if it had been loaded.
            activateChoiceTest();
        }
    }

    public void retourMainMenu2() {
        signInMenu.SetActive(false);
        mainMenu.SetActive(true);
        // Clears the patient sign-in fields so the next visit starts empty.
        viewSignIn.name.text = String.Empty;
        viewSignIn.firstName.text = String.Empty;
        viewSignIn.errorMessage.text = String.Empty;
    }

    /// <summary>
    /// Receives the total time, five phase times and five pass/fail criteria from a finished test,
    /// then returns to the menu camera.
    /// </summary>
    public void endTest(float score, float T1, float T2, float T3, float T4, float T5, bool standUp, bool passBy31, bool turn, bool passBy32, bool endTest) {
        courbeDrawer.setTimes(T1, T2, T3, T4, T5);
        replayController.setTimes(T1, T2, T3, T4, T5);
        // Times are floored to two decimals, then suffixed with " s". For example, 12.3456 becomes
        // Floor(1234.56) / 100 = 12.34 and is shown as "12.34 s". These labels are later parsed
        // back by activateChoiceTestEndTest.
        viewGrill.temps.text = (Mathf.Floor(score*100)/100).ToString() + " s";
        for (int i = 0; i < DeactivateGM.Length; i++) {
            DeactivateGM[i].SetActive(false);
        }
        for (int i = 0; i < DeactivateSC.Length; i++) {
            DeactivateSC[i].enabled = false;
        }
        cameraMenu.SetActive(true);
        cameraVR.SetActive(false);
        // Each criterion sets both toggles of its pair (1/2, 4/5, 7/8, 10/11, 13/14): the first
        // to the criterion, the second to its opposite.
        if (viewChoiceTest.toggleGrille.isOn) {
            // Without a recorded curve, the grid's curve and replay buttons are disabled.
            // activateChoiceTestEndTest and activateChoiceTest re-enable them.
            if (!viewChoiceTest.toggleCourbe.isOn) {
                viewGrill.courbe.interactable = false;
                viewGrill.replay.interactable = false;
            }
            grillMenu.SetActive(true);
            viewGrill.T1.text = (Mathf.Floor(T1 * 100) / 100).ToString() + " s";
            viewGrill.T2.text = (Mathf.Floor(T2 * 100) / 100).ToString() + " s";
            viewGrill.T3.text = (Mathf.Floor(T3 * 100) / 100).ToString() + " s";
            viewGrill.T4.text = (Mathf.Floor(T4 * 100) / 100).ToString() + " s";
            viewGrill.T5.text = (Mathf.Floor(T5 * 100) / 100).ToString() + " s";
            viewGrill.toggle1.isOn = standUp;
            viewGrill.toggle2.isOn = !standUp;
            viewGrill.toggle4.isOn = passBy31;
            viewGrill.toggle5.isOn = !passBy31;
            viewGrill.toggle7.isOn = turn;
            viewGrill.toggle8.isOn = !turn;
            viewGrill.toggle10.isOn = passBy32;
            viewGrill.toggle11.isOn = !passBy32;
            viewGrill.toggle13.isOn = endTest;
            viewGrill.toggle14.isOn = !endTest;
        } else {
            // With the grid turned off, the menu returns straight to test selection. Scores are
            // stored only through activateChoiceTestEndTest, so nothing from this test is kept in
            // the folder.
            choiceTest.SetActive(true);
        }
        // The measurement started in launchTest is stopped here, after the grid or choice view is
        // set.
        audioCube.reset();
        courbeDrawer.enabled = false;
        courbeDrawer.StopAllCoroutines();
    }

    public void endTestCalibrage() {
        for (int i = 0; i < DeactivateGM.Length; i++) {
            DeactivateGM[i].SetActive(false);
        }
        for (int i = 0; i < DeactivateSC.Length; i++) {
            DeactivateSC[i].enabled = false;
        }
        // Saves the folder after calibration, then refreshes the dropdown from the folder's
        // current height.
        databaseDyn.modifyFolder(folder);
        viewChoiceTest.setDropDown(folder.getHeigth());
        cameraMenu.SetActive(true);
        cameraVR.SetActive(false);
        choiceTest.SetActive(true);
        audioCube.reset();
        courbeDrawer.enabled = false;
        courbeDrawer.StopAllCoroutines();
    }

    public void activateChoiceTest() {
        cameraMenu.SetActive(true);
        cameraVR.SetActive(false);
        // getHeigth reads the current folder, so a folder must have been loaded or created before
        // this runs.
        viewChoiceTest.setDropDown(this.getHeigth());
        choiceTest.SetActive(true);
        createDossier.SetActive(false);
        signInMenu.SetActive(false);
        grillMenu.SetActive(false);
        // Clears the previous curve and re-enables the buttons that endTest may have disabled.
        courbeDrawer.reset();
        viewGrill.courbe.interactable = true;
        viewGrill.replay.interactable = true;
    }

    public void activateGrill() {
        // Returns the automatic controller to its default state and stops it before the grid is
        // shown.
        tugControllerAuto.setToDefault();
        tugControllerAuto.enabled = false;
        grillMenu.SetActive(true);
    }

    public void activateChoiceTestEndTest(bool val) {
        // With val false, the menu is reset without saving a score.
        if (val) {
            if (viewChoiceTest.toggleCourbe.isOn) {
                // Each time is read back from its grid label by dropping the last two characters.
                // For example, "12.34 s" becomes "12.34". ToString and float.Parse both use the
                // current culture, so the round trip matches. Recorded positions are stored only
                // when the curve toggle is on.
                folder.addScore(nameTest, float.Parse(viewGrill.T1.text.Substring(0, viewGrill.T1.text.Length - 2)), float.Parse(viewGrill.T2.text.Substring(0, viewGrill.T2.text.Length - 2))
                    , float.Parse(viewGrill.T3.text.Substring(0, viewGrill.T3.text.Length - 2)), float.Parse(viewGrill.T4.text.Substring(0, viewGrill.T4.text.Length - 2))
                    , float.Parse(viewGrill.T5.text.Substring(0, viewGrill.T5.text.Length - 2)), float.Parse(viewGrill.temps.text.Substring(0, viewGrill.temps.text.Length - 2)), this.medecin.name, this.medecin.firstname,
                    courbeDrawer.getInitialPosition1(), courbeDrawer.getPos());
            } else {
                // Without a curve, the fixed vector (-777, -777, -777) and null are passed where
                // the positions would go.
                folder.addScore(nameTest, float.Parse(viewGrill.T1.text.Substring(0, viewGrill.T1.text.Length - 2)), float.Parse(viewGrill.T2.text.Substring(0, viewGrill.T2.text.Length - 2))
                    , float.Parse(viewGrill.T3.text.Substring(0, viewGrill.T3.text.Length - 2)), float.Parse(viewGrill.T4.text.Substring(0, viewGrill.T4.text.Length - 2))
                    , float.Parse(viewGrill.T5.text.Substring(0, viewGrill.T5.text.Length - 2)), float.Parse(viewGrill.temps.text.Substring(0, viewGrill.temps.text.Length - 2)), this.medecin.name, this.medecin.firstname, new Vector3(-777, -777, -777), null);
            }
            // Writes the folder with its new score back to the database.
            databaseDyn.modifyFolder(folder);
        }
        // From here on, this matches activateChoiceTest.
        cameraMenu.SetActive(true);
        cameraVR.SetActive(false);
        viewChoiceTest.setDropDown(this.getHeigth());
        choiceTest.SetActive(true);
        createDossier.SetActive(false);
        signInMenu.SetActive(false);
        grillMenu.SetActive(false);
        courbeDrawer.reset();
        viewGrill.courbe.interactable = true;
        viewGrill.replay.interactable = true;
    }

    public void loadMedecin() {
        string name = this.viewSignInMedecin.getName();
        string firstname = this.viewSignInMedecin.getFirstName();
        string mp = this.viewSignInMedecin.getMp();
        // Name and first name are lower-cased before lookup, as addMedecin does when storing them,
        // so the case of the typed input does not matter. The password is passed as typed.
        Medecin medecin = databaseMedecin.getMedecin(name.ToLower(), firstname.ToLower(), mp);
        if (medecin == null) {
            // A failed lookup only shows the error and keeps the sign-in panel open.
            this.viewSignInMedecin.setErrorMessage();
        }
        else {
            this.medecin = medecin;
            this.viewSignInMedecin.init();
            mainMenu.SetActive(true);
            // Only admin doctors see the button that opens doctor creation.
            buttonCreateMedecin.SetActive(medecin.admin);
            signInMedecin.SetActive(false);

            // The stored fields are decrypted only for display. this.medecin keeps the fields as
            // returned by the database.
            name = TestChiffrage.DecryptString(medecin.name, KEY_CHIFFRAGE);
            firstname = TestChiffrage.DecryptString(medecin.firstname, KEY_CHIFFRAGE);

            // Both labels receive the same text. For example, status "Dr", name "doe" and first
            // name "jane" give "Dr : DOE Jane".
            this.nameMedecin1.text = medecin.status + " : " + name.ToUpper() + " " + firstname.Substring(0, 1).ToUpper() + firstname.Substring(1, firstname.Length - 1);
            this.nameMedecin2.text = medecin.status + " : " + name.ToUpper() + " " + firstname.Substring(0, 1).ToUpper() + firstname.Substring(1, firstname.Length - 1);
        }
    }

    public void activateCreateMedecin() {
        this.createMedecin.SetActive(true);
        this.mainMenu.SetActive(false);
    }

    public void retourSignInMedecin() {
        mainMenuMedecin.SetActive(true);
        signInMedecin.SetActive(false);
        mainMenu.SetActive(false);
        choiceTest.SetActive(false);
    }

    public void addMedecin() {
        string name = this.viewCreateMedecin.getName().ToLower();
        string firstname = this.viewCreateMedecin.getFirstname().ToLower();
        string mp = this.viewCreateMedecin.getPassWord();
        string status = this.viewCreateMedecin.getStatus();
        bool admin = this.viewCreateMedecin.getAdmin();
        // mp comes back null or empty when the password entry is invalid. Only non-empty names
        // with a non-empty password create a doctor.
        if (!name.Equals(String.Empty) && !firstname.Equals(String.Empty) && mp != null && !mp.Equals(String.Empty)) {
            Medecin medecin = new Medecin(name, firstname, status, mp, admin);
            // A doctor already in the database is not added, and the form stays open with the
            // error.
            if (!databaseMedecin.contains(medecin)) {
                databaseMedecin.addMedecin(medecin);
                databaseMedecin.save();
                this.deactivateCreateMedecin();
                viewCreateMedecin.Reset();
            } else {
                this.viewCreateMedecin.setErrorName("Un medecin du même nom existe déjà");
            }
        } else {
            // These checks run one after another and are not exclusive. With an empty name and an
            // empty password, the password message is issued last.
            if (name.Equals(String.Empty) || firstname.Equals(String.Empty)) {
                viewCreateMedecin.setErrorName("Le nom ou le prénom est vide");
            }
            // A null password is reported as two password entries that do not match.
            if (mp == null) {
                viewCreateMedecin.setErrorName("Les deux mots de passe ne sont pas éguaux");
            }
            if (mp != null && mp.Equals(String.Empty)) {
                viewCreateMedecin.setErrorName("Un des mots de passe n'a pas été rempli");
            }
        }
    }

    public void deactivateCreateMedecin() {
        createMedecin.SetActive(false);
        mainMenu.SetActive(true);
    }

    public void loadDossier() {
        string name = viewSignIn.getName();
        string firstname = viewSignIn.getFirstName();
        // The folder is looked up with lower-cased name and first name.
        DynamicFolder folder = databaseDyn.getDossier(name.ToLower(), firstname.ToLower());
        if (folder == null) {
            viewSignIn.setErrorMessage();
        } else {
            this.folder = folder;
            viewSignIn.init();
            // this.folder is assigned first, so the dropdown shows the height of the newly loaded
            // folder.
            viewChoiceTest.setDropDown(this.getHeigth());
            choiceTest.SetActive(true);
            signInMenu.SetActive(false);

            name = TestChiffrage.DecryptString(folder.name, KEY_CHIFFRAGE);
            firstname = TestChiffrage.DecryptString(folder.firstname, KEY_CHIFFRAGE);
            namePatient.text = "Patient : " + name.ToUpper() + " " + firstname.Substring(0, 1).ToUpper() + firstname.Substring(1, firstname.Length - 1);
        }
    }

	/// <summary>
	/// Locks every choice-test control while instructions play. launchTest unlocks them once the
	/// first clip has finished.
	/// </summary>
	public void Consigne()
    {
        viewChoiceTest.valider.interactable = false;
        viewChoiceTest.annuler.interactable = false;
        viewChoiceTest.test.interactable = false;
        viewChoiceTest.toggleConsignes.interactable = false;
        viewChoiceTest.toggleGrille.interactable = false;
        viewChoiceTest.toggleCourbe.interactable = false;
        viewChoiceTest.deco.interactable = false;
        viewChoiceTest.option.interactable = false;
        StartCoroutine(LancerConsignePreWagon());
    }

    public IEnumerator LancerConsignePreWagon()
    {
       
        // Effect volume is lowered to 0.1 for the duration of the instructions.
        // LancerConsignePrincipale restores it from viewOption.oldVolE.
        AudioManager.volumeEffet = 0.1f;
        viewOption.updateVol();
        string filePath = Path.Combine(Application.streamingAssetsPath, "Sound/consignesPreWagon.wav");
        // Yielding the WWW waits until the file has loaded. Waiting for the clip's length then
        // lets it finish playing before the next step.
        WWW www = new WWW("file:///" + filePath);
        yield return www;
        audio.clip = www.GetAudioClip();
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        // The test scene is activated after the first clip, while the remaining instructions play.
        // The controllers wait for setCanBegin in LancerConsignePrincipale.
        launchTest();
        if (viewChoiceTest.toggleConsignes.isOn)
        {
            // With instructions selected, the test-specific clip plays before the main one.
            // Otherwise the main clip follows at once.
            StartCoroutine(LancerConsigne());
        }
        else
        {
            StartCoroutine(LancerConsignePrincipale());
        }
    }

    public IEnumerator LancerConsignePrincipale()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, "Sound/consignes.wav");
        WWW www = new WWW("file:///" + filePath);
        yield return www;
        audio.clip = www.GetAudioClip();
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        // Resets the train audio just before a controller is allowed to start.
        audioTrain.reset();
        // Only "TUG calibrage" releases the calibration controller. Every other test releases the
        // automatic controller.
        if (nameTest.Equals("TUG calibrage")) {
            tugControllerCallibrage.setCanBegin();
        } else {
            tugControllerAuto.setCanBegin();
        }

        AudioManager.volumeEffet = viewOption.oldVolE;
        viewOption.updateVol();
    }

    public IEnumerator LancerConsigne()
    {
        // Reads the same dropdown value that launchTest has just stored.
        this.nameTest = viewChoiceTest.getTestSelected();
        string filePath = String.Empty;
        // Names not listed here, such as "TUG cognitif-2" and the static-position tests, have no
        // instructions of their own: the main instructions follow at once.
        switch (nameTest)
        {
            case "TUG classique":
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugclassique.wav");
                // Each case loads its clip and then breaks out to the shared play-and-wait below.
                WWW www = new WWW("file:///" + filePath);
                yield return www;
                audio.clip = www.GetAudioClip();
                break;
            case "TUG cognitif":
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugcog1.wav");
                www = new WWW("file:///" + filePath);
                yield return www;
                audio.clip = www.GetAudioClip();
                break;
            case "TUG perception":
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugperceptif.wav");
                www = new WWW("file:///" + filePath);
                yield return www;
                audio.clip = www.GetAudioClip();
                break;
            case "TUG Porte":
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugparkinson.wav");
                www = new WWW("file:///" + filePath);
                print(www);
                yield return www;
                audio.clip = www.GetAudioClip();
                break;
            case "TUG calibrage":
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugcalibrage.wav");
                www = new WWW("file:///" + filePath);
                yield return www;
                audio.clip = www.GetAudioClip();
                break;
            default:
                StartCoroutine(LancerConsignePrincipale());
                yield break;
        }
        // The clip loaded above plays to its end before the main instructions start.
        audio.Play();
        yield return new WaitForSeconds(audio.clip.length);
        StartCoroutine(LancerConsignePrincipale());
    }

    /// <summary>
    /// Unlocks the controls that Consigne locked and hides test selection before the chosen test is
    /// activated.
    /// </summary>
    public void launchTest()
    {
        viewChoiceTest.valider.interactable = true;
        viewChoiceTest.annuler.interactable = true;
        viewChoiceTest.test.interactable = true;
        viewChoiceTest.toggleConsignes.interactable = true;
        viewChoiceTest.toggleGrille.interactable = true;
        viewChoiceTest.toggleCourbe.interactable = true;
        viewChoiceTest.deco.interactable = true;
        viewChoiceTest.option.interactable = true;
        choiceTest.SetActive(false);
        nameTest = viewChoiceTest.getTestSelected();
        // The train always goes to its default position. The player starts at tugParkinsonPosition
        // for "TUG Porte", "TUG cognitif-2" and the three static-position tests, and at
        // tugDefaultPosition otherwise. An unmatched name activates nothing.
        switch (nameTest) {
            case "TUG classique":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugDefaultPosition.position;
				this.activate(TUGClassiqueGM, TUGClassiqueSC);
				break;
			case "TUG cognitif":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugDefaultPosition.position;
				this.activate(TUGCognitif1GM, TUGCognitif1SC);
				break;
			case "TUG perception":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugDefaultPosition.position;
				this.activate(TUGPerceptionGM, TUGPerceptionSC);
				break;
			case "TUG Porte":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugParkinsonPosition.position;
				this.activate(TUGParkinsonGM, TUGParkinsonSC);
				break;
			case "TUG cognitif-2":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugParkinsonPosition.position;
				this.activate(TUGCognitif2GM, TUGCognitif2SC);
				break;
            case "TUG calibrage":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugDefaultPosition.position;
                this.activate(TUGCalibrage1GM, TUGCalibrage1SC);
                break;
			case "position statique simple":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugParkinsonPosition.position;
                this.activate(POSSimpleGM, POSSimpleSC);
				break;
			case "position statique cognitif-1":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugParkinsonPosition.position;
                this.activate(POSCognitif1GM, POSCognitif1SC);
				break;
			case "position statique perception-1":
                train.transform.position = defaultPositionTrain.position;
                player.transform.position = tugParkinsonPosition.position;
                this.activate(POSPerception1GM, POSPerception1SC);
				break;
			default:
				break;
        }
        // Curve measurement starts only when the curve toggle is on. endTest and endTestCalibrage
        // disable it again.
        if (viewChoiceTest.toggleCourbe.isOn) {
            courbeDrawer.enabled = true;
            courbeDrawer.startMeusurement();
        }
    }


	/// <summary>
	/// The common set is switched off before the chosen set is switched on, so an object or script
	/// in both lists ends up enabled.
	/// </summary>
	public void activate(GameObject[] gameObjects, MonoBehaviour[] scripts)
	{
        cameraVR.SetActive(true);
        cameraMenu.SetActive(false);
        for (int i = 0; i < DeactivateGM.Length; i++)
        {
            DeactivateGM[i].SetActive(false);
        }
        for (int i = 0; i < DeactivateSC.Length; i++)
        {
            DeactivateSC[i].enabled = false;
        }
        for (int i = 0; i < gameObjects.Length; i++)
		{
			gameObjects[i].SetActive(true);
		}
		for (int i = 0; i < scripts.Length; i++)
		{
			scripts[i].enabled = true;
		}
	}


    /// <summary>
    /// Needs a current folder. Before loadDossier or createFolder, this.folder is null.
    /// </summary>
    public float getHeigth() {
        return this.folder.getHeigth();
    }

    /// <summary>
    /// Changes only the folder in memory. endTestCalibrage is the step that writes the folder to
    /// the database.
    /// </summary>
    public void setHeigth(float heigth) {
        this.folder.setHeigth(heigth);
    }

    public void quit() {
        Application.Quit();
    }

    /// <summary>
    /// Replays the positions and initial position recorded by courbeDrawer during the last test.
    /// </summary>
    public void replay() {
        grillMenu.SetActive(false);
        replayController.replay(courbeDrawer.getPos(), courbeDrawer.getInitialPosition1());
    }

    /// <summary>
    /// Each call inverts the flag, which the options menu receives when it closes.
    /// </summary>
    public void switchReplay() {
        this.replayOn = !replayOn;
    }
}
