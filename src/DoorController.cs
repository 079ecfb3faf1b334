/*
 * Plays the door sound and sets the door Animator's "playerInZone" bool when an object tagged
 * Player enters or leaves this trigger, with volume read from AudioManager.volumeEffet at Awake
 * and on each setVolume call.
 */
using System;
using UnityEngine;

public class DoorController : MonoBehaviour {

    bool playerInZone;
    public Animator doorAnimator;

    AudioSource audioPorte;

    private void Awake()
    {
        audioPorte = GetComponent<AudioSource>();
        audioPorte.volume = AudioManager.volumeEffet;
    }

    public void setVolume()
    {
        audioPorte.volume = AudioManager.volumeEffet;
    }

    public void OnTriggerEnter(Collider collider)
    {
        // The playerInZone guard stops a repeated enter from replaying the sound.
        if(collider.tag.Equals("Player") && !playerInZone)
        {
            audioPorte.Play();
            playerInZone = true;
            doorAnimator.SetBool("playerInZone", playerInZone);

        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Player" && playerInZone)
        {
            audioPorte.Play();
            playerInZone = false;
            doorAnimator.SetBool("playerInZone", playerInZone);
        }
    }
}
