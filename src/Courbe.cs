/*
 * Samples the player position given by the attached TugControllerAuto into one list, as offsets
 * from where the test began, at a set rate. It splits that list into five consecutive phases using
 * the ratio of cumulative phase end times. It draws the selected phases as a curve on a 512×256
 * texture shown in an Image, and computes a peak offset, a count of band exits and two areas over
 * the same phase ranges. setTimes, updateFrequenceConfort and updateCouleur must have been called
 * before drawing or measuring. reset clears the samples and origin and turns every toggle back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Courbe : MonoBehaviour
{

    private float nextAcqui = 0;

    /// <summary>
    /// After setTimes these hold cumulative phase end times, not durations; t5 is the total and
    /// divides every phase boundary computation.
    /// </summary>
    [SerializeField] private float t1;
    [SerializeField] private float t2;
    [SerializeField] private float t3;
    [SerializeField] private float t4;
    [SerializeField] private float t5;


    /// <summary>
    /// Samples per second; at 30 the coroutine waits 1/30 ≈ 0.033 s between samples.
    /// </summary>
    private float freq = 30f;
    /// <summary>
    /// Band half-width in hundredths of a position unit: 10 means |z| up to 0.1, drawn at 128 ±
    /// 12.5 pixels.
    /// </summary>
    private float confort = 10f;
    private TugControllerAuto tugController;
    /// <summary>
    /// One offset per sample, in acquisition order; phase index ranges are derived from its Count
    /// and the t values.
    /// </summary>
    private List<Vector3> pos = new List<Vector3>();

    // couleurs du courbe
    private bool dep = false;
    /// <summary>
    /// Set only by updateCouleur; until then each holds the default Color with all components zero.
    /// </summary>
    private Color colorStandUp;
    private Color colorGo;
    private Color colorTurn;
    private Color colorGoBack;
    private Color colorEndTest;
    private Color colorConfort;
    private Color colorAxes;

    /// <summary>
    /// Sentinel meaning no origin captured yet; meusure replaces it on the first sample after the
    /// test begins, and reset restores it.
    /// </summary>
    private Vector3 initialPosition1 = new Vector3(-777, -777, -777);

    public Image leverImage;
    public Image allerEtImage;
    public Image demiTourImage;
    public Image retourEnImage;
    public Image sasseoirImage;

    public Image conforImage;
    public Image axesImage;

    /// <summary>
    /// The five phase toggles are read at call time by drawCourbe and by all four metric methods,
    /// so changing one changes both the drawing and the figures.
    /// </summary>
    public Toggle lever;
    public Toggle aller;
    public Toggle demiTour;
    public Toggle retour;
    public Toggle sasseoir;

    public Toggle axes;
    public Toggle toggleConfort;

    public Transform player;

    /// <summary>
    /// Receives a new sprite on every graduation call.
    /// </summary>
    public Image courbe;

    public float getConfort()
    {
        return confort;
    }

    // methode appelée par le TugControllerAuto qui passe les moments d'acquisition
    public void setTimes(float t1,float t2,float t3,float t4,float t5)
    {
        // Durations become running totals, e.g. 2, 3, 1, 3, 1 gives t1..t5 = 2, 5, 6, 9, 10.
        this.t1 = t1;
        this.t2 = t2 + t1;
        this.t3 = t3 + t2 + t1;
        this.t4 = t4 + t3 + t2 + t1;
        this.t5 = t5 + t4 + t3 + t2 + t1;
        
        
    }

    // methode qui retourne la tableau des position du patient afin d'enreg
    public Vector3[] getPos()
    {
        // ToArray returns a new array, so samples added afterwards do not appear in it.
        return pos.ToArray();
    }

    public Vector3 getInitialPosition1()
    {
        // Returns the (-777, -777, -777) sentinel until the first sample has been taken.
        return initialPosition1;
    }

    // _________________________________ METHODES MAJEURES ___________________________



    // méthode qui initialise les différents paramètres et la courbe, elle est appelée au tout début du programme
    void Awake()
    {
        // Taken from the same GameObject; meusure calls it on every loop, so it must be present
        // before measuring starts.
        tugController = GetComponent<TugControllerAuto>();


        // Shows an empty graph at startup, with axes and band lines depending on the toggle
        // states.
        Texture2D texture = new Texture2D(512, 256);
        graduation(texture);
        dep = false;
    }



    // méthode qui sert à mettre a jour la frequence et la valeur de la zone de confort dans la courbe
    public void updateFrequenceConfort(float frequence, float confort)
    {
        // The coroutine reads freq at each wait, so a new rate takes effect on the next sample;
        // confort affects the next drawing and metric calls.
        freq = frequence;
        this.confort = confort;
    }


    // méthode qui sert à mettre a jour les couleurs des moments de l'epreuve dans la courbe
    public void updateCouleur(Color colorGo, Color colorGoBack, Color colorConfort, Color colorAxes, Color colorStandUp, Color colorTurn, Color colorEndTest)
    {
        this.colorStandUp = colorStandUp;
        this.colorGo = colorGo;
        this.colorTurn = colorTurn;
        this.colorGoBack = colorGoBack;
        this.colorEndTest = colorEndTest;
        this.colorConfort = colorConfort;
        this.colorAxes = colorAxes;
    }


    // méthode de début d’acquisition qui dépends de la frequence de la courbe
    public void startMeusurement()
    {
        // Each call starts a separate coroutine, and every running one appends to the same list.
        StartCoroutine(meusure());

    }


    // coroutine qui eregistre la position pendant l'acquisition avec la frequence de la courbe
    public IEnumerator meusure()
    {
        // The end condition is checked once per sample, so at most one more wait passes after
        // getEndTest turns true.
        while (!tugController.getEndTest())
        {

            if (tugController.getTestBegin())
            {

                // initialisation de la position d'origine = position du vrai d'epart
                if (initialPosition1.Equals(new Vector3(-777, -777, -777)))
                {
                    // The origin is the first position seen after the test begins, so the first
                    // stored offset is the zero vector.
                    initialPosition1 = tugController.getPlayerTransform();
                }


                // ajout d'une nouvelle position au tableau
                pos.Add(tugController.getPlayerTransform() - initialPosition1);
                // The wait follows the add, so samples are spaced 1/freq seconds apart.
                yield return new WaitForSeconds(1 / freq);

            }
            else
            {
                // Before the test begins, the loop only polls at the same rate and stores nothing.
                yield return new WaitForSeconds(1 / freq);
            }
        }
    }




    // méthode utilisée pour créer la courbe
    public void drawCourbe(bool sagitale)
    {

        // apoelle de la methode pour creer l'image du courbe et ses propertes
        Texture2D texture = new Texture2D(512, 256);

        // appelle de la fonction pour tracer les axes et les lignes de confort
        graduation(texture);

        // dessin du lever du courbe
        if (lever.isOn)
        {
            // Phase k ends at index (int)(Count * tk / t5) - 1. With 100 samples and t = 2, 5, 6,
            // 9, 10 the bounds are 19, 49, 59, 89, so lever draws segments starting at 0..18. Each
            // segment joins pos[i] to pos[i+1]. With an empty list every bound is -1 and no loop
            // runs.
            for (int i = 0; i < (int)((pos.Count) * t1 / t5) - 1; i++)
            {
                if (sagitale)
                {
                    // Scale: 3.75 units of x span the 512-pixel width, and one unit of y is 125
                    // pixels above or below row 128. For example, x = 1.875 and y = 0.1 map to
                    // (256, 140.5).
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125f + 128), colorStandUp);
                }
                else
                {
                    // The non-sagittal view plots z instead of y, with the same scale and centre
                    // row.
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125f + 128), colorStandUp);
                }
            }
        }



        // dessin de l'aller du courbe
        if (aller.isOn)
        {
            // Each phase starts at the previous phase's end bound, so consecutive phases share a
            // joining segment start and the curve has no gap.
            for (int i = (int)((pos.Count) * t1 / t5) - 1; i < (int)((pos.Count) * t2 / t5) - 1; i++)
            {
                if (sagitale)
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125f + 128), colorGo);
                }
                else
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125f + 128), colorGo);
                }

            }
        }



        // dessin du demi-tour du courbe
        if (demiTour.isOn)
        {
            for (int i = (int)((pos.Count) * t2 / t5) - 1; i < (int)((pos.Count) * t3 / t5) - 1; i++)
            {
                if (sagitale)
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125f + 128), colorTurn);
                }
                else
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125f + 128), colorTurn);
                }

            }
        }



        // dessin du retour du courbe
        if (retour.isOn)
        {
            for (int i = (int)((pos.Count) * t3 / t5) - 1; i < (int)((pos.Count) * t4 / t5) - 1; i++)
            {
                if (sagitale)
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125f + 128), colorGoBack);
                }
                else
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125f + 128), colorGoBack);
                }
            }
        }



        //dessin du sassoir du courbe
        if (sasseoir.isOn)
        {
            // The last phase runs to the final sample rather than to a t5-based bound.
            for (int i = (int)((pos.Count) * t4 / t5) - 1; i < (pos.Count) - 1; i++)
            {
                if (sagitale)
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125f + 128), colorEndTest);
                }
                else
                {
                    DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125f + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125f + 128), colorEndTest);
                }
            }
        }

        // Uploads all the SetPixel changes; the sprite made in graduation uses this texture, so
        // the curve appears only after this call.
        texture.Apply();

    }

    // methode qui efface la courbe et toutes ses informations associées
    public void reset()
    {

        // A new list is assigned rather than cleared, so arrays already returned by getPos keep
        // their values.
        pos = new List<Vector3>();
        initialPosition1 = new Vector3(-777, -777, -777);


        // Also redraws an empty graph and turns all toggles on.
        petitReset();



    }

    /// <summary>
    /// methode statique pour dessiner un segment de droite à travers deux points sur une texture
    /// </summary>
    /// <param name="tex">la texture sur laquelle on dessine.</param>
    /// <param name="p1">p1 est le point de depart</param>
    /// <param name="p2">p2 est le point d’arrivée.</param>
    /// <param name="col">la couleur de la ligne.</param>
    public static void DrawLine(Texture2D tex, Vector2 p1, Vector2 p2, Color col)
    {
        // Walks from p1 towards p2 in steps of about one pixel of length, setting one pixel per
        // step.
        Vector2 t = p1;

        // pas de dessinage du segment (il peut avoir d'autres parametres)
        float pas = 1.0f / (Mathf.Sqrt(Mathf.Pow(p2.x - p1.x, 2) + Mathf.Pow(p2.y - p1.y, 2)));

        // Starting at zero draws p1 on the first pass. When p1 and p2 truncate to the same pixel,
        // the loop does not run and nothing is drawn.
        float frac = 0;
        // Vector2.Lerp clamps its fraction to [0, 1], so once frac passes 1, t equals p2 and the
        // loop ends after drawing the endpoint. For (0,128) to (512,128) the step is 1/512, giving
        // about 513 passes.
        while ((int)t.x != (int)p2.x || (int)t.y != (int)p2.y)
        {
            t = Vector2.Lerp(p1, p2, frac);
            frac = frac + pas;


            // Points outside the 512×256 area are skipped, so off-range samples clip rather than
            // wrap.
            if (t.x >= 0 && t.x <= 512 && t.y >= 0 && t.y <= 256)
            {

                tex.SetPixel((int)t.x, (int)t.y, col);
            }
        }

    }

    // methode utilisée pour tracer les lignes des axes sagitale et frontale + les zones de confort
    public void graduation(Texture2D texture)
    {
        // The sprite wraps the same texture with its pivot at the bottom-left, so pixels set later
        // become visible once Apply is called.
        courbe.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));

        if (axes.isOn)
        {
            // The horizontal zero line at row 128 matches the centre used for plotting, and the
            // vertical axis is at column 0, where x = 0.
            DrawLine(texture, new Vector2(0, 128), new Vector2(512, 128), colorAxes);
            DrawLine(texture, new Vector2(0, 0), new Vector2(0, 256), colorAxes);
        }

        if (toggleConfort.isOn)
        {
            // The band edges are at 128 ± confort * 1.25, the same 125-pixels-per-unit scale
            // applied to confort/100. With confort 10 they fall at rows 140.5 and 115.5. The
            // colour is scaled by 1.25, and that includes its alpha.
            DrawLine(texture, new Vector2(0, 128 + confort * 1.25f), new Vector2(512, 128 + confort * 1.25f), colorConfort * 1.25f);
            DrawLine(texture, new Vector2(0, 128 - confort * 1.25f), new Vector2(512, 128 - confort * 1.25f), colorConfort * 1.25f);
        }

        texture.Apply();
    }

    public void petitReset()
    {

        // A fresh texture gives a blank graph, ready for graduation to draw axes and band.
        Texture2D texture = new Texture2D(512, 256);

        // Turning every phase, band and axis toggle back on means the next drawing and metrics
        // include all phases.
        lever.isOn = true;
        aller.isOn = true;
        demiTour.isOn = true;
        retour.isOn = true;
        sasseoir.isOn = true;

        toggleConfort.isOn = true;
        axes.isOn = true;
        dep = false;

        graduation(texture);
    }

    // méthodes de calcul des caractéristiques
    public float getAmpliMax()
    {
        // Only phases whose toggle is on are scanned, and the amplitude is the absolute z offset.
        float res = 0f;
        // The loops scan only pos[i] over the same index ranges drawCourbe uses for segment
        // starts. The result stays 0 when no range has samples or all toggles are off.
        if (lever.isOn)
        {
            for (int i = 0; i < (int)((pos.Count) * t1 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) > res)
                {
                    res = Mathf.Abs(pos[i].z);
                }
            }
        }
        if (aller.isOn)
        {
            for (int i = (int)((pos.Count) * t1 / t5) - 1; i < (int)((pos.Count) * t2 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) > res)
                {
                    res = Mathf.Abs(pos[i].z);
                }
            }
        }
        if (demiTour.isOn)
        {
            for (int i = (int)((pos.Count) * t2 / t5) - 1; i < (int)((pos.Count) * t3 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) > res)
                {
                    res = Mathf.Abs(pos[i].z);
                }
            }
        }
        if (retour.isOn)
        {
            for (int i = (int)((pos.Count) * t3 / t5) - 1; i < (int)((pos.Count) * t4 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) > res)
                {
                    res = Mathf.Abs(pos[i].z);
                }
            }
        }
        if (sasseoir.isOn)
        {
            for (int i = (int)((pos.Count) * t4 / t5) - 1; i < (pos.Count) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) > res)
                {
                    res = Mathf.Abs(pos[i].z);
                }
            }
        }

        return res;
    }

    public int getFrequence()
    {
        int res = 0;
        // Resets the band state so the count does not depend on earlier calls; it then carries
        // across phase boundaries within this call.
        dep = false;

        if (lever.isOn)
        {
            for (int i = 0; i < (int)((pos.Count) * t1 / t5) - 1; i++)
            {
                // A crossing is counted once on leaving the band (|z| in units times 100 compared
                // to confort); it is not counted again until the value comes back under the band.
                // The state is kept in the field dep, so it carries from one phase to the next; each
                // call starts inside the band.
                if (Mathf.Abs(pos[i].z) * 100f > confort && dep == false)
                {
                    // Example with confort 10: |z|*100 of 5, 12, 15, 8, 11 counts at 12, ignores
                    // 15, leaves the band at 8, and counts again at 11, returning 2. A value
                    // exactly equal to confort changes nothing.
                    res++;
                    dep = true;
                }
                else if (Mathf.Abs(pos[i].z) * 100f < confort && dep == true)
                {
                    dep = false;
                }
            }
        }
        if (aller.isOn)
        {
            for (int i = (int)((pos.Count) * t1 / t5) - 1; i < (int)((pos.Count) * t2 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) * 100f > confort && dep == false)
                {
                    res++;
                    dep = true;
                }
                else if (Mathf.Abs(pos[i].z) * 100f < confort && dep == true)
                {
                    dep = false;
                }
            }
        }
        if (demiTour.isOn)
        {
            for (int i = (int)((pos.Count) * t2 / t5) - 1; i < (int)((pos.Count) * t3 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) * 100f > confort && dep == false)
                {
                    res++;
                    dep = true;
                }
                else if (Mathf.Abs(pos[i].z) * 100f < confort && dep == true)
                {
                    dep = false;
                }
            }
        }
        if (retour.isOn)
        {
            for (int i = (int)((pos.Count) * t3 / t5) - 1; i < (int)((pos.Count) * t4 / t5) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) * 100f > confort && dep == false)
                {
                    res++;
                    dep = true;
                }
                else if (Mathf.Abs(pos[i].z) * 100f < confort && dep == true)
                {
                    dep = false;
                }
            }
        }
        if (sasseoir.isOn)
        {
            for (int i = (int)((pos.Count) * t4 / t5) - 1; i < (pos.Count) - 1; i++)
            {
                if (Mathf.Abs(pos[i].z) * 100f > confort && dep == false)
                {
                    res++;
                    dep = true;
                }
                else if (Mathf.Abs(pos[i].z) * 100f < confort && dep == true)
                {
                    dep = false;
                }
            }
        }

        return res;
    }

    public float getAire()
    {
        float res = 0f;

        if (lever.isOn)
        {
            for (int i = 0; i < (int)((pos.Count) * t1 / t5) - 1; i++)
            {
                // Mathf.Sign returns 1 for zero, so a sample at exactly 0 counts as the same side
                // as a positive neighbour.
                if (Mathf.Sign(pos[i].z) == Mathf.Sign(pos[i + 1].z))
                {
                    // This is a trapezoid of absolute heights over |dx|: min·dx + dx·(max−min)/2 =
                    // dx·(|z1|+|z2|)/2. For z of 0.1 and 0.3 with dx 0.5 it adds 0.1. Because |dx|
                    // is used, moving back along x also adds area.
                    res += Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) - Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z))) / 2;
                }
                else
                {
                    // On a sign change, a is the slope and b the intercept, averaged from both
                    // points, and n is where the segment crosses z = 0. For (0, 0.2) to (1, −0.2):
                    // a = −0.4, b = 0.2, n = 0.5.
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = -b / a;
                    // Max(|z|,0) − Min(|z|,0) is just |z|, so each line adds a triangle from its
                    // sample to the crossing. In the example above each triangle is 0.5·0.2/2 =
                    // 0.05, total 0.1.
                    res += Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z), 0) - Mathf.Min(Mathf.Abs(pos[i].z), 0)) / 2;
                    res += Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z)) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z))) / 2;
                }
            }
        }

        if (aller.isOn)
        {
            // Same trapezoid and crossing-triangle computation as the first phase, over the second
            // phase's index range.
            for (int i = (int)((pos.Count) * t1 / t5) - 1; i < (int)((pos.Count) * t2 / t5) - 1; i++)
            {
                if (Mathf.Sign(pos[i].z) == Mathf.Sign(pos[i + 1].z))
                {
                    res += Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) - Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z))) / 2;
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = -b / a;
                    res += Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z), 0) - Mathf.Min(Mathf.Abs(pos[i].z), 0)) / 2;
                    res += Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z)) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z))) / 2;
                }
            }
        }
        if (demiTour.isOn)
        {
            for (int i = (int)((pos.Count) * t2 / t5) - 1; i < (int)((pos.Count) * t3 / t5) - 1; i++)
            {
                if (Mathf.Sign(pos[i].z) == Mathf.Sign(pos[i + 1].z))
                {
                    res += Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) - Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z))) / 2;
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = -b / a;
                    res += Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z), 0) - Mathf.Min(Mathf.Abs(pos[i].z), 0)) / 2;
                    res += Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z)) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z))) / 2;
                }
            }
        }
        if (retour.isOn)
        {
            for (int i = (int)((pos.Count) * t3 / t5) - 1; i < (int)((pos.Count) * t4 / t5) - 1; i++)
            {
                if (Mathf.Sign(pos[i].z) == Mathf.Sign(pos[i + 1].z))
                {
                    res += Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) - Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z))) / 2;
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = -b / a;
                    res += Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z), 0) - Mathf.Min(Mathf.Abs(pos[i].z), 0)) / 2;
                    res += Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z)) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z))) / 2;
                }
            }
        }
        if (sasseoir.isOn)
        {
            // The last phase runs to the final segment, so the total covers every selected segment
            // between the first bound and the end of the list.
            for (int i = (int)((pos.Count) * t4 / t5) - 1; i < (pos.Count) - 1; i++)
            {
                if (Mathf.Sign(pos[i].z) == Mathf.Sign(pos[i + 1].z))
                {
                    res += Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z)) - Mathf.Min(Mathf.Abs(pos[i].z), Mathf.Abs(pos[i + 1].z))) / 2;
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = -b / a;
                    res += Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z), 0) - Mathf.Min(Mathf.Abs(pos[i].z), 0)) / 2;
                    res += Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z)) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z))) / 2;
                }
            }
        }
        return res;
    }

    public float getAireConfort()
    {
        // Converts confort to position units, matching the |z|*100 > confort test in getFrequence;
        // 10 gives 0.1.
        float hConfort = confort / 100.0f;
        float res = 0f;
        if (lever.isOn)
        {
            for (int i = 0; i < (int)((pos.Count) * t1 / t5) - 1; i++)
            {
                // Both samples are on the same side of the band edge when their |z| − hConfort
                // signs agree. Zero counts as positive, so a sample exactly on the edge is treated
                // as outside.
                if (Mathf.Sign(Mathf.Abs(pos[i].z) - hConfort) == Mathf.Sign(Mathf.Abs(pos[i + 1].z) - hConfort))
                {
                    // Only segments outside the band add area, namely the trapezoid of the excess
                    // |z| − hConfort. Segments fully inside add nothing.
                    if (Mathf.Abs(pos[i].z) - hConfort > 0)
                    {
                        res += Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    }
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    // On a crossing of the band edge, n is where the line reaches the edge on the
                    // side of the sample outside the band (hConfort or -hConfort), and
                    // only the triangle on the side that is outside the band is added: c when the
                    // first sample is outside, d otherwise.
                    float b = (pos[i].z + pos[i + 1].z - 2 * hConfort - a * (pos[i + 1].x + pos[i].x)) / 2;
                    // Example: (0, 0.3) to (1, 0.0) with hConfort 0.1 gives a = −0.3 and b = 0.2.
                    // The first sample is outside with sign 1, so n = (0.1 − 0.1 − 0.2)/−0.3 ≈
                    // 0.667, where the line reaches z = 0.1.
                    float n = ((Mathf.Abs(pos[i].z) - hConfort >= 0 ? Mathf.Sign(pos[i].z) : Mathf.Sign(pos[i + 1].z)) * hConfort - hConfort - b) / a;
                    float c = Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, 0) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, 0)) / 2;
                    float d = Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    // Continuing the example, c = 0.667·0.2/2 ≈ 0.067 is added, since the first
                    // sample is the one outside.
                    if (Mathf.Abs(pos[i].z) - hConfort >= 0)
                    {
                        res += c;
                    }
                    else
                    {
                        res += d;
                    }
                }
            }
        }

        if (aller.isOn)
        {
            // Same band-excess computation for the second phase; its range starts at the first
            // phase's end bound.
            for (int i = (int)((pos.Count) * t1 / t5) - 1; i < (int)((pos.Count) * t2 / t5) - 1; i++)
            {
                if (Mathf.Sign(Mathf.Abs(pos[i].z) - hConfort) == Mathf.Sign(Mathf.Abs(pos[i + 1].z) - hConfort))
                {
                    if (Mathf.Abs(pos[i].z) - hConfort > 0)
                    {
                        res += Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    }
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - 2 * hConfort - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = ((Mathf.Abs(pos[i].z) - hConfort >= 0 ? Mathf.Sign(pos[i].z) : Mathf.Sign(pos[i + 1].z)) * hConfort - hConfort - b) / a;
                    float c = Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, 0) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, 0)) / 2;
                    float d = Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    if (Mathf.Abs(pos[i].z) - hConfort >= 0)
                    {
                        res += c;
                    }
                    else
                    {
                        res += d;
                    }
                }
            }
        }
        if (demiTour.isOn)
        {
            for (int i = (int)((pos.Count) * t2 / t5) - 1; i < (int)((pos.Count) * t3 / t5) - 1; i++)
            {
                if (Mathf.Sign(Mathf.Abs(pos[i].z) - hConfort) == Mathf.Sign(Mathf.Abs(pos[i + 1].z) - hConfort))
                {
                    if (Mathf.Abs(pos[i].z) - hConfort > 0)
                    {
                        res += Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    }
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - 2 * hConfort - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = ((Mathf.Abs(pos[i].z) - hConfort >= 0 ? Mathf.Sign(pos[i].z) : Mathf.Sign(pos[i + 1].z)) * hConfort - hConfort - b) / a;
                    float c = Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, 0) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, 0)) / 2;
                    float d = Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    if (Mathf.Abs(pos[i].z) - hConfort >= 0)
                    {
                        res += c;
                    }
                    else
                    {
                        res += d;
                    }
                }
            }
        }
        if (retour.isOn)
        {
            for (int i = (int)((pos.Count) * t3 / t5) - 1; i < (int)((pos.Count) * t4 / t5) - 1; i++)
            {
                if (Mathf.Sign(Mathf.Abs(pos[i].z) - hConfort) == Mathf.Sign(Mathf.Abs(pos[i + 1].z) - hConfort))
                {
                    if (Mathf.Abs(pos[i].z) - hConfort > 0)
                    {
                        res += Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    }
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - 2 * hConfort - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = ((Mathf.Abs(pos[i].z) - hConfort >= 0 ? Mathf.Sign(pos[i].z) : Mathf.Sign(pos[i + 1].z)) * hConfort - hConfort - b) / a;
                    float c = Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, 0) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, 0)) / 2;
                    float d = Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    if (Mathf.Abs(pos[i].z) - hConfort >= 0)
                    {
                        res += c;
                    }
                    else
                    {
                        res += d;
                    }
                }
            }
        }
        if (sasseoir.isOn)
        {
            // The final phase runs to the last segment, like the other methods.
            for (int i = (int)((pos.Count) * t4 / t5) - 1; i < (pos.Count) - 1; i++)
            {
                if (Mathf.Sign(Mathf.Abs(pos[i].z) - hConfort) == Mathf.Sign(Mathf.Abs(pos[i + 1].z) - hConfort))
                {
                    if (Mathf.Abs(pos[i].z) - hConfort > 0)
                    {
                        res += Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) * Mathf.Abs(pos[i].x - pos[i + 1].x) + Mathf.Abs(pos[i].x - pos[i + 1].x) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    }
                }
                else
                {
                    float a = (pos[i + 1].z - pos[i].z) / (pos[i + 1].x - pos[i].x);
                    float b = (pos[i].z + pos[i + 1].z - 2 * hConfort - a * (pos[i + 1].x + pos[i].x)) / 2;
                    float n = ((Mathf.Abs(pos[i].z) - hConfort >= 0 ? Mathf.Sign(pos[i].z) : Mathf.Sign(pos[i + 1].z)) * hConfort - hConfort - b) / a;
                    float c = Mathf.Abs(pos[i].x - n) * (Mathf.Max(Mathf.Abs(pos[i].z) - hConfort, 0) - Mathf.Min(Mathf.Abs(pos[i].z) - hConfort, 0)) / 2;
                    float d = Mathf.Abs(n - pos[i + 1].x) * (Mathf.Max(0, Mathf.Abs(pos[i + 1].z) - hConfort) - Mathf.Min(0, Mathf.Abs(pos[i + 1].z) - hConfort)) / 2;
                    if (Mathf.Abs(pos[i].z) - hConfort >= 0)
                    {
                        res += c;
                    }
                    else
                    {
                        res += d;
                    }
                }
            }
        }
        // The sum is in position units squared: x distance times excess over the band.
        return res;
    }

    public int getLength()
    {
        // Counts every stored sample, whatever the toggle states.
        return pos.Count;
    }

}
