/*
 * Holds one AudioSource and its echo, distortion and reverb filters: acivateEffets turns all three
 * filters on, deactivateEffects turns them off, and deactivateAll also disables the source, with
 * volume taken from AudioManager.volumeEffet.
 */
using UnityEngine;

public class SoundController : MonoBehaviour {

    public AudioSource audioSource;
    public AudioEchoFilter echoFilter;
    public AudioDistortionFilter distorssionFilter;
    public AudioReverbFilter reverbFilter;

    void Start()
    {
       audioSource.volume = AudioManager.volumeEffet;
    }

    public void setVolume()
    {
        audioSource.volume = AudioManager.volumeEffet;
    }

    public void acivateEffets()
    {
        audioSource.enabled = true;
        // Matches the divide in deactivateEffects, so alternating calls restore the volume, e.g.
        // 0.5 becomes 0.505 and then 0.5 again.
        audioSource.volume = audioSource.volume * 1.01f;
        echoFilter.enabled = true;
        distorssionFilter.enabled = true;
        reverbFilter.enabled = true;
    }

    public void deactivateEffects()
    {
        audioSource.enabled = true;
        audioSource.volume = audioSource.volume /1.01f;
        echoFilter.enabled = false;
        distorssionFilter.enabled = false;
        reverbFilter.enabled = false;
    }

    public void deactivateAll()
    {
        audioSource.enabled = false;
        echoFilter.enabled = false;
        distorssionFilter.enabled = false;
        reverbFilter.enabled = false;
    }
}
