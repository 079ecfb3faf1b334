/*
 * Plays a spoken instruction through this object's AudioSource, which Start fetches and so must
 * run before any call: the LancerConsigne coroutine picks a clip by test name, plays it and waits
 * for the clip's full length. An unknown name leaves the current clip in place.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ConsigneController : MonoBehaviour {

	public AudioClip consigneTUGClassique;
	public AudioClip consigneTUGCognitif;
	public AudioClip consigneTUGPerceptif;
	public AudioClip consigneTUGParkinson;
	private AudioSource audio;

	public IEnumerator LancerConsigne (string test){

		switch (test){

		case "TUGClassique":
			audio.clip = consigneTUGClassique;
			break;
		case "TUGCognitif":
			audio.clip = consigneTUGCognitif;
			break;
		case "TUGPerceptif":
			audio.clip = consigneTUGPerceptif;
			break;
		case "TUGParkinson":
			audio.clip = consigneTUGParkinson;
			break ;
		}

		audio.Play ();

		yield return new WaitForSeconds (audio.clip.length);
	}

	// Use this for initialization
	void Start () {
		audio = GetComponent<AudioSource> ();
	}
}
