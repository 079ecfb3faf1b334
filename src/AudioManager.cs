/*
 * Keeps three volume levels in static fields fed by three sliders and plays a four-second sample
 * for one chosen channel. Start resets the levels and sliders to 0.5. playVraiTest stops any
 * running coroutine of this component before it starts playTest, so only one sample plays at a
 * time. The tested button shows the "son" sprite while its sample plays, and all three buttons
 * return to "son2" afterwards.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using System.IO;

public class AudioManager : MonoBehaviour
{

    /// <summary>
    /// Static, so other components such as AudioMedecin read them without a reference to this one.
    /// </summary>
    public static float volumeEffet = 0.5f;
    public static float volumeConsigne = 0.5f;
    public static float volumeMicro = 0.5f;

    public Slider audioEffet;
    public Slider audioConsigne;
    public Slider audioMicro;
    public Button buttonCons;
    public Button buttonMic;
    public Button buttonEffets;
    public AudioSource test;
    private SpriteRenderer spriteRenderer;

    // Use this for initialization
    void Start()
    {
        volumeEffet = 0.5f;
        volumeConsigne = 0.5f;
        volumeMicro = 0.5f;

        audioEffet.value = 0.5f;
        audioConsigne.value = 0.5f;
        audioMicro.value = 0.5f;

        spriteRenderer = GetComponent<SpriteRenderer>();
        spriteRenderer.sprite = Resources.Load<Sprite>("son2");
    }

    public void updateEffet()
    {
        volumeEffet = audioEffet.value;
    }

    /// <summary>
    /// Reverse of updateEffet: pushes the stored level back into the slider.
    /// </summary>
    public void updateEffet2()
    {
        audioEffet.value = volumeEffet;
    }

    public void updateMicro()
    {
        volumeMicro = audioMicro.value;
    }

    public void updateConsigne()
    {
        volumeConsigne = audioConsigne.value;
    }

    public void playVraiTest(string CME)
    {
        StopAllCoroutines();
        StartCoroutine(playTest(CME));
        

    }

    /// <summary>
    /// Any value other than "C" or "M" plays the effects file.
    /// </summary>
    public IEnumerator playTest(string CME)//Le CME correspond à l'un des sons que nous jouons. C pour consigne, M pour microphone, E pour effets
    {
        test.Stop();
        string filePath = string.Empty;
        spriteRenderer.sprite = Resources.Load<Sprite>("son");

        if (CME == "C")
        {
            test.volume = volumeConsigne;
                filePath = Path.Combine(Application.streamingAssetsPath, "Sound/tugclassique.wav");
            // The yield waits until the file has loaded before its clip is taken.
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            test.clip = www.GetAudioClip(); //résultat du code du son du médecin
            buttonCons.image.sprite = spriteRenderer.sprite;
        }
        else if (CME == "M")
        {
            test.volume = volumeMicro;
            // One-second looping buffer at 44100 Hz from the device named in AudioMedecin.micro;
            // the loop flag replays that ring buffer.
            test.clip = Microphone.Start(AudioMedecin.micro, true, 1, 44100); //résultat du code du son du micro
            test.loop = true;
            // Waits frame by frame until the device has written samples.
            while (!(Microphone.GetPosition(AudioMedecin.micro) > 0)) { yield return null; }
            buttonMic.image.sprite = spriteRenderer.sprite;
        }
        else
        {
            test.volume = volumeEffet;
            filePath = Path.Combine(Application.streamingAssetsPath, "Sound/Train.wav");
            WWW www = new WWW("file:///" + filePath);
            yield return www;
            test.clip = www.GetAudioClip(); //résultat du code du son des effets
            buttonEffets.image.sprite = spriteRenderer.sprite;
        }
        test.Play();
        yield return new WaitForSeconds(4);
        test.Stop();
        spriteRenderer.sprite = Resources.Load<Sprite>("son2");
        buttonEffets.image.sprite = spriteRenderer.sprite;
        buttonMic.image.sprite = spriteRenderer.sprite;
        buttonCons.image.sprite = spriteRenderer.sprite;
    }
}
