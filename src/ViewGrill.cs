/*
 * Keeps a five-item score up to date from a panel of toggles. Start clears all fifteen toggles and
 * shows a placeholder time. Every frame, Update sets score1 to score5 to 1 or 0 from toggles 1, 4,
 * 7, 10 and 13, and writes their sum, from 0 to 5, to the score text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewGrill : MonoBehaviour
{
    public Text temps;
    public Text score;

    public Text T1;
    public Text T2;
    public Text T3;
    public Text T4;
    public Text T5;

    public int score1;
    public int score2;
    public int score3;
    public int score4;
    public int score5;

    public Button replay;
    public Button courbe;

    public Toggle toggle1;
    public Toggle toggle2;
    public Toggle toggle3;
    public Toggle toggle4;
    public Toggle toggle5;
    public Toggle toggle6;
    public Toggle toggle7;
    public Toggle toggle8;
    public Toggle toggle9;
    public Toggle toggle10;
    public Toggle toggle11;
    public Toggle toggle12;
    public Toggle toggle13;
    public Toggle toggle14;
    public Toggle toggle15;

    private void Start()
    {
        temps.text = "9999 s";
        toggle1.isOn = false;
        toggle2.isOn = false;
        toggle3.isOn = false;
        toggle4.isOn = false;
        toggle5.isOn = false;
        toggle6.isOn = false;
        toggle7.isOn = false;
        toggle8.isOn = false;
        toggle9.isOn = false;
        toggle10.isOn = false;
        toggle11.isOn = false;
        toggle12.isOn = false;
        toggle13.isOn = false;
        toggle14.isOn = false;
        toggle15.isOn = false;
    }

    public void Update()
    {

        // Only every third toggle counts toward the score; the toggles in between do not change
        // it.
        if (toggle1.isOn)
        {
            score1 = 1;
        } else
        {
            score1 = 0;
        }

        if (toggle4.isOn)
        {
            score2 = 1;
        }
        else
        {
            score2 = 0;
        }

        if (toggle7.isOn)
        {
            score3 = 1;
        }
        else
        {
            score3 = 0;
        }

        if (toggle10.isOn)
        {
            score4 = 1;
        }
        else
        {
            score4 = 0;
        }

        if (toggle13.isOn)
        {
            score5 = 1;
        }
        else
        {
            score5 = 0;
        }


        // Example: with toggles 1 and 7 on and the rest off, the text shows "2".
        score.text = "" + (score1 + score2 + score3 + score4 + score5);
    }





}
