/*
 * Runs a settings panel that holds working values for sensitivity, microphone, sampling frequency,
 * comfort zone, volumes and seven curve colours, and keeps a committed copy of them in the old*
 * fields. valider pushes the current colours and frequency/comfort to Courbe, ReplayController and
 * ViewCourbesGlobales, then redraws and stores the current values as the new committed copy.
 * annuler writes that copy back into the widgets. Colours are read from pixel (0,0) of each
 * dropdown's caption sprite, and dico maps such colours back to option indices so that annuler can
 * restore a dropdown. Start must run first, since it fills dico and the first committed copy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewOption : MonoBehaviour {
	/// <summary>
	/// Static so that other classes read them directly; ViewReplayGlobale.replay takes its playback
	/// rate from frequence.
	/// </summary>
	public static int frequence = 30;
	public static int confort = 10;

	public GameObject option1;
	public GameObject option2;
	public Text sensi;
	public Slider sensiBarre;
	public Dropdown listMicro;
	TugControllerAuto tugController;
	AudioManager audiomanage;
	ReplayController replay;
	Courbe courbe;
	ViewCourbe viewCourbe;
	ViewCourbesGlobales viewCourbesGlobales;
	public Slider frequenceSlider;
	public Text frequenceTexte;
	public Slider zoneConfortSlider;
	public Text zoneConfortText;

	public Dropdown couleurAxes;
	public Dropdown couleurAller;
	public Dropdown couleurRetour;
	public Dropdown couleurConfort;
	public Dropdown couleurLever;
	public Dropdown couleurDemiTour;
	public Dropdown couleurSasseoir;

	/// <summary>
	/// Committed copy of the settings: valider refreshes it and annuler restores the widgets from
	/// it.
	/// </summary>
	public string oldSensiText = "10";
	public int oldMicro;
	public float oldVolM = 0.5f;
	public float oldVolE = 0.5f;
	public float oldVolC = 0.5f;
	int oldFreq = 30;
	int oldConfort = 10;

	Color oldColorGo;
	Color oldColorGoBack;
	Color oldColorConfort;
	Color oldColorAxes;
	Color oldColorLever;
	Color oldColorDemiTour;
	Color oldColorSasseoir;
	/// <summary>
	/// Keyed by the first pixel of each couleurAller option image. annuler uses it for all seven
	/// colour dropdowns, so each stored colour must match one of these keys or the lookup throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<Color, int> dico;

	void Start () {
		oldColorGo = getColorAller();
		oldColorGoBack = getColorRetour();
		oldColorConfort = getColorConfort();
		oldColorAxes = getColorAxes();
		oldColorDemiTour = getColorDemiTour();
		oldColorLever = getColorLever();
		oldColorSasseoir = getColorSasseoir();
		audiomanage = GetComponent<AudioManager>();
		tugController = GetComponent<TugControllerAuto>();
		replay = GetComponent<ReplayController>();
		viewCourbesGlobales = GetComponent<ViewCourbesGlobales>();
		viewCourbe = GetComponent<ViewCourbe>();
		sensi.text = "10";

		courbe = GetComponent<Courbe>();

		List<Dropdown.OptionData> options = new List<Dropdown.OptionData>();
		for (int i = 0; i < Microphone.devices.Length; i++) {
			options.Add(new Dropdown.OptionData(Microphone.devices[i]));
		}
		listMicro.AddOptions(options);

		// The device name is taken from the caption text, so it is whatever option the dropdown
		// shows once the device list has been added.
		AudioMedecin.micro = listMicro.captionText.text;

		initPetitLarousse();

		replay.updateCouleur(getColorAller(), getColorRetour(), getColorLever(), getColorDemiTour(), getColorSasseoir());
		courbe.updateCouleur(getColorAller(), getColorRetour(), getColorConfort(), getColorAxes(), getColorLever(), getColorDemiTour(), getColorSasseoir());
		updatePetitCarreCouleur();
	}

	public void updatePetitCarreCouleur(){
		courbe.allerEtImage.color = getColorAller();
		courbe.retourEnImage.color = getColorRetour();
		courbe.conforImage.color = getColorConfort();
		courbe.leverImage.color = getColorLever();
		courbe.demiTourImage.color = getColorDemiTour();
		courbe.sasseoirImage.color = getColorSasseoir();
		courbe.axesImage.color = getColorAxes();


	}

	public void initPetitLarousse() {
		dico = new Dictionary<Color, int>();
		for (int i = 0; i < couleurAller.options.Count; i++) {
			// Dictionary.Add throws ArgumentException on a duplicate key, so two options whose
			// images start with the same pixel colour would stop this loop.
			dico.Add(couleurAller.options[i].image.texture.GetPixel(0,0), i);
		}
	}

	public void updateFrequence() {
		// Goes through a string, so a slider value of 30 becomes "30" and then 30. A fractional
		// value such as 30.5 would make int.Parse throw, which means the slider has to use whole
		// numbers.
		frequence = int.Parse(frequenceSlider.value.ToString());
		frequenceTexte.text = frequenceSlider.value.ToString() + " points/s";
	}

	public void updateConfort() {
		confort = int.Parse(zoneConfortSlider.value.ToString());
		zoneConfortText.text = zoneConfortSlider.value.ToString() + " cm";
	}

	public Color getColorAller() {
		// GetPixel needs a readable texture, and it throws when the texture is not readable.
		return couleurAller.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorRetour() {
		return couleurRetour.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorConfort() {
		return couleurConfort.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorLever() {
		return couleurLever.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorSasseoir() {
		return couleurSasseoir.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorDemiTour() {
		return couleurDemiTour.captionImage.sprite.texture.GetPixel(0,0);
	}

	public Color getColorAxes() {
		return couleurAxes.captionImage.sprite.texture.GetPixel(0,0);
	}

	public void activateOption2() {

		// Each call switches between the two option pages, whatever state they were in.
		if (option1.activeInHierarchy) {
			option1.SetActive(false);
			option2.SetActive(true);

		} else {
			option1.SetActive(true);
			option2.SetActive(false);
		}
	}
	public void setSensi() {
		sensi.text = sensiBarre.value.ToString();
		// The sensitivity is a percentage: a slider value of 25 becomes the text "25" and then
		// 0.25.
		tugController.setSensibilite(float.Parse(sensi.text) / 100f);
	}

	public void setMicro() {
		AudioMedecin.micro = listMicro.captionText.text;
	}

	public void annuler() {
		sensi.text = oldSensiText;
		tugController.setSensibilite(float.Parse(sensi.text) / 100f);
		// The text is restored first, because the sensitivity and the slider are both parsed from
		// it.
		sensiBarre.value = float.Parse(sensi.text);
		listMicro.value = oldMicro;
		setMicro();
		frequence = oldFreq;
		confort = oldConfort;
		frequenceSlider.value = frequence;
		zoneConfortSlider.value = confort;
		// Refreshes the labels and the static values from the sliders that were just restored.
		updateConfort();
		updateFrequence();

		audiomanage.audioConsigne.value = oldVolC;
		audiomanage.audioEffet.value = oldVolE;
		audiomanage.audioMicro.value = oldVolM;

		audiomanage.updateConsigne();
		audiomanage.updateEffet();
		audiomanage.updateMicro();

		audiomanage.test.Stop();

		// Each committed colour is turned back into an option index through dico.
		couleurAller.value = dico[oldColorGo];
		couleurRetour.value = dico[oldColorGoBack];
		couleurAxes.value = dico[oldColorAxes];
		couleurConfort.value = dico[oldColorConfort];
		couleurLever.value = dico[oldColorLever];
		couleurDemiTour.value = dico[oldColorDemiTour];
		couleurSasseoir.value = dico[oldColorSasseoir];
		viewCourbe.draw();

	}
	public void valider() {
		// Nothing reaches Courbe, ReplayController or ViewCourbesGlobales until this point; before
		// it, changes exist only in the widgets and the statics.
		courbe.updateFrequenceConfort(frequence, confort);
		replay.updateCouleur(getColorAller(), getColorRetour(), getColorLever(), getColorDemiTour(), getColorSasseoir());
		courbe.updateCouleur(getColorAller(), getColorRetour(), getColorConfort(), getColorAxes(), getColorLever(), getColorDemiTour(), getColorSasseoir());
		viewCourbesGlobales.updateFrequenceConfort(frequence, confort);
		// From here on annuler returns to these values.
		oldSensiText = sensi.text;
		oldMicro = listMicro.value;
		oldVolC = audiomanage.audioConsigne.value;
		oldVolE = audiomanage.audioEffet.value;
		oldVolM = audiomanage.audioMicro.value;
		oldFreq = frequence;
		oldConfort = confort;

		oldColorAxes = getColorAxes();
		oldColorConfort = getColorConfort();
		oldColorGo = getColorAller();
		oldColorGoBack = getColorRetour();
		oldColorLever = getColorLever();
		oldColorDemiTour = getColorDemiTour();
		oldColorSasseoir = getColorSasseoir();

		audiomanage.test.Stop();
		updatePetitCarreCouleur();

		viewCourbe.draw();
		viewCourbesGlobales.draw();


	}

	public void updateVol() {
		audiomanage.updateConsigne();
		audiomanage.updateEffet2();
		audiomanage.updateMicro();

	}

	public void deactiveOption(bool replayOn = false) {
		option1.SetActive(false);
		option2.SetActive(false);
		// Hides both option pages and shows the replay canvas only when replayOn is true.
		replay.canvas.SetActive(replayOn);
	}
}
