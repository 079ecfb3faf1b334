/*
 * Controls the curve screen: it draws the Courbe component on the same GameObject, shows its
 * measurements, saves its texture as a PNG and handles two switches. switchVuebool chooses the
 * view; when it is off, draw asks Courbe for the other view, which getSagital reports, and shows
 * no measurements. switchCbool swaps between the Courbe and Calculs panels. Start and reset
 * restore the same default state, so the two must be kept in step.
 */
using UnityEngine.UI;
using UnityEngine;
using System.IO;


public class ViewCourbe : MonoBehaviour {

    public Toggle go;
    public Toggle goBack;
    /// <summary>
    /// Found in Start with GetComponent, so draw and save need a Courbe on this same GameObject and
    /// need Start to have run first.
    /// </summary>
    private Courbe courbe;
    public InputField input;

    public Text ampli;
    public Text frequ;
    public Text aire;
    public Text lePetitDernier;

    public SpriteRenderer spriteRendererVue;
    public SpriteRenderer spriteRendererC;

    public Button switchButtonVue;
    public Button switchButtonC;

    public GameObject Courbe;
    public GameObject Calculs;

    /// <summary>
    /// true means the switch is on, giving the default view with measurements; the switch image
    /// always follows this flag.
    /// </summary>
    private bool switchVuebool = true;
    private bool switchCbool = true;

    // Use this for initialization
    void Start () {
        courbe = GetComponent<Courbe>();
        ampli.text = "Sélectionner une courbe";
        frequ.text = "Sélectionner une courbe";
        aire.text = "Sélectionner une courbe";
        lePetitDernier.text = "Sélectionner une courbe";
        input.text = (string.Empty);
        this.spriteRendererVue.sprite = Resources.Load<Sprite>("switchOn");
        this.spriteRendererC.sprite = Resources.Load<Sprite>("switchOn");
        this.switchButtonVue.image.sprite = this.spriteRendererVue.sprite;
        this.switchButtonC.image.sprite = this.spriteRendererC.sprite;
        this.switchVuebool = true;
        this.switchCbool = true;
        this.Courbe.SetActive(true);
        this.Calculs.SetActive(false);



    }

    public void draw()
    {

        // An empty curve draws nothing and updates nothing, so the labels keep their previous
        // text.
        if (courbe.getLength() > 0)
        {
            courbe.drawCourbe(!switchVuebool);
            if (!switchVuebool)
            {
                ampli.text = "Pas disponible pour cette vue";
                frequ.text = "Pas disponible pour cette vue";
                aire.text = "Pas disponible pour cette vue";
                lePetitDernier.text = "Pas disponible pour cette vue";
            }
            else
            {
                // With all five of Courbe's toggles off, the labels ask for a selection instead of
                // showing values.
                if (!courbe.lever.isOn && !courbe.aller.isOn && !courbe.demiTour.isOn && !courbe.retour.isOn && !courbe.sasseoir.isOn)
                {
                    ampli.text = "Sélectionner une courbe";
                    frequ.text = "Sélectionner une courbe";
                    aire.text = "Sélectionner une courbe";
                    lePetitDernier.text = "Sélectionner une courbe";
                }
                else
                {
                    // Scales by 100 and keeps two decimals by truncating, not rounding: 0.123456
                    // gives floor(1234.56)/100 = 12.34 cm. Areas scale by 10000 to cm².
                    ampli.text = (Mathf.Floor(courbe.getAmpliMax() * 10000) / 100).ToString() + " cm";
                    // Frequency is shown as returned, with no scaling, truncation or unit.
                    frequ.text = courbe.getFrequence().ToString();
                    aire.text = (Mathf.Floor(courbe.getAire() * 1000000) / 100).ToString() + " cm²";
                    // Uses the same scaling as the area: 0.0012345 gives floor(1234.5)/100 = 12.34
                    // cm².
                    lePetitDernier.text = (Mathf.Floor(courbe.getAireConfort() * 1000000) / 100).ToString() + " cm²";
                }
                
            }
        }

    }
    
    public void save()
    {
        string temp = input.text;
        if (temp.Equals(string.Empty))
        {
            // Fallback name so that an empty input still gives a file; saving twice under one name
            // overwrites the file, since File.Create truncates an existing one.
            temp = "Ceciestunnompardefaut";
        }
        // EncodeToPNG needs a readable texture, and it encodes the sprite's whole texture rather
        // than only the sprite's rectangle.
        Texture2D tex = courbe.courbe.sprite.texture;
        byte[] bytes = tex.EncodeToPNG();

        var dirPath = Application.streamingAssetsPath;
        // The Courbes folder under StreamingAssets must already exist, because File.Create does
        // not create directories and throws if the folder is missing.
        string filePath = Path.Combine(dirPath, "Courbes/" + temp + ".png");
        using (var fs = File.Create(filePath))
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                fs.WriteByte(bytes[i]);
            }
        }

    }

    public void reset()
    {
        input.text = (string.Empty);
        ampli.text = "Sélectionner une courbe";
        frequ.text = "Sélectionner une courbe";
        aire.text = "Sélectionner une courbe";
        lePetitDernier.text = "Sélectionner une courbe";
        this.spriteRendererVue.sprite = Resources.Load<Sprite>("switchOn");
        this.spriteRendererC.sprite = Resources.Load<Sprite>("switchOn");
        this.switchButtonVue.image.sprite = this.spriteRendererVue.sprite;
        this.switchButtonC.image.sprite = this.spriteRendererC.sprite;
        this.switchVuebool = true;
        this.switchCbool = true;
        this.Courbe.SetActive(true);
        this.Calculs.SetActive(false);
    }

    /// <summary>
    /// Flips only the view flag and its switch image; the curve and the labels change at the next
    /// draw call.
    /// </summary>
    public void swicthVue()
    {
        this.switchVuebool = !this.switchVuebool;
        if (switchVuebool)
        {
            this.spriteRendererVue.sprite = Resources.Load<Sprite>("switchOn");
            
        }else
        {
            this.spriteRendererVue.sprite = Resources.Load<Sprite>("switchOff");
        }
        this.switchButtonVue.image.sprite = this.spriteRendererVue.sprite;
    }

    public void swicthC()
    {
        // Unlike swicthVue, this takes effect at once by swapping which of the two panels is
        // active.
        this.switchCbool = !this.switchCbool;
        if (switchCbool)
        {
            this.spriteRendererC.sprite = Resources.Load<Sprite>("switchOn");
            this.Courbe.SetActive(true);
            this.Calculs.SetActive(false);
        }
        else
        {
            this.spriteRendererC.sprite = Resources.Load<Sprite>("switchOff");
            this.Courbe.SetActive(false);
            this.Calculs.SetActive(true);
        }
        this.switchButtonC.image.sprite = this.spriteRendererC.sprite;
    }

    public bool getSagital()
    {
        return !this.switchVuebool;
    }

}
