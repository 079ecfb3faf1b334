/*
 * Plays the selected microphone live through a looping one-second buffer at the level in
 * AudioManager.volumeMicro, audible only while Space is held.
 */
using UnityEngine;

public class AudioMedecin : MonoBehaviour
{
    public static string micro;//Le micro utilisé
    public AudioSource audioSource;

    public void reset()
    {
        audioSource.clip = Microphone.Start(micro, true, 1, 44100);
        audioSource.loop = true;
        // Spins until the device reports samples, so playback starts on recorded data.
        while (!(Microphone.GetPosition(micro) > 0)) { }
        audioSource.Play();
    }


    // Use this for initialization
    void Start()
    {
        audioSource.clip = Microphone.Start(micro, true, 1, 44100);
        audioSource.loop = true;
        audioSource.volume = AudioManager.volumeMicro;
        while (!(Microphone.GetPosition(micro) > 0)) { }
        audioSource.Play();
    }

    public void setVolume()
    {
        audioSource.volume = AudioManager.volumeMicro;
    }
    // Update is called once per frame
    void Update()
    {
        // Unmuted while Space is held, or whenever the source's object is inactive.
        if (!Input.GetKey(KeyCode.Space) && audioSource.transform.gameObject.activeInHierarchy) { audioSource.mute = true; }
        else{ audioSource.mute = false; }
    }
}
