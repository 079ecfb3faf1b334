/*
 * Plots recorded trajectories onto a 512×256 texture shown in a UI Image, and computes averaged
 * statistics over the same curves. DrawAllCourbes is the entry point: it fetches curves through
 * requestesLinQ using the sup/inf filters of ViewVisuGlobale, draws each one with drawCourbePos,
 * redraws the axes with graduation and fills the four result texts through setTexts.
 * updateTourDeFrance turns the phase toggles into a list of step names, and setTimesPos turns one
 * curve's phase durations into the cumulative bounds t1..t5. The drawing and statistic methods
 * share those bounds, the step list and the dep flag as fields, so each of them reloads the bounds
 * per curve before using them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class ViewCourbesGlobales : MonoBehaviour
{
    private float freq = 30; 
    /// <summary>
    /// Comfort margin, in hundredths of a position unit: the statistics compare |z| × 100 against
    /// it, and graduation draws it at ±confort × 1.25 pixels. With the default 10 the band is ±0.1
    /// units, or ±12.5 pixels.
    /// </summary>
    private float confort = 10;
    private float nextAcqui;
    private float t1;
    private float t2;
    private float t3;
    private float t4;
    private float t5;
    /// <summary>
    /// The -777 vector marks "no curve yet"; reset puts it back and drawCourbePos overwrites it
    /// with each drawn curve's value.
    /// </summary>
    private Vector3 initialPosition1 = new Vector3(-777f,-777f,-777f);
    /// <summary>
    /// When true, the plot shows y against x; when false, it shows z against x. setTexts reports
    /// the statistics as unavailable while this is true, because they only measure z.
    /// </summary>
    private bool sagitale = false;
    /// <summary>
    /// Set by DrawAllCourbes and cleared by grosReset, so draw() does nothing until a full draw has
    /// been requested at least once.
    /// </summary>
    private bool notNow = false;
    private TugControllerAuto tugController;
    /// <summary>
    /// True while the current sample lies outside the comfort band. getFrequence uses it to count
    /// each excursion only once, and getAire, getAireConfort and petitReset clear it.
    /// </summary>
    private bool dep = false;


    public Image courbe;
    private ViewVisuGlobale visuGlobale;
    private requestesLinQ linq;

    public Toggle lever;
    public Toggle aller;
    public Toggle demiTour;
    public Toggle retour;
    public Toggle sasseoir;
    public Text ampli;
    public Text frequ;
    public Text aire;
    public Text lePetitDernier;
    public InputField input;
    /// <summary>
    /// Null until updateTourDeFrance first runs. The statistic methods iterate it, so it must be
    /// built before they are called; in DrawAllCourbes, each drawCourbePos call rebuilds it before
    /// setTexts reads it.
    /// </summary>
    private List<string> etapeDuTourDeFrance;
    public Button sagitalBouton;


    
    
    /// <summary>
    /// Shows an empty graduated texture at startup and caches the sibling components that
    /// DrawAllCourbes depends on.
    /// </summary>
    private void Awake()
    {
        tugController = GetComponent<TugControllerAuto>();
        Texture2D texture = new Texture2D(512, 256);
        graduation(texture);
        dep = false;
       
        visuGlobale = GetComponent<ViewVisuGlobale>();
        linq = GetComponent<requestesLinQ>();
        ampli.text = "Pas de courbes";
        frequ.text = "Pas de courbes";
        aire.text = "Pas de courbes";
        lePetitDernier.text = "Pas de courbes";
        
        input.text = string.Empty;
    }

    /// <summary>
    /// Rebuilds the list in a fixed phase order. The strings must match the switch cases in
    /// tracePart and the statistic methods, otherwise a step selects no samples.
    /// </summary>
    public void updateTourDeFrance()
    {
        etapeDuTourDeFrance = new List<string>();
        if (lever.isOn)
        {
            etapeDuTourDeFrance.Add("standUp");
        }
        if (aller.isOn)
        {
            etapeDuTourDeFrance.Add("passBy31");
        }
        if (demiTour.isOn)
        {
            etapeDuTourDeFrance.Add("turn");
        }
        if (retour.isOn)
        {
            etapeDuTourDeFrance.Add("passBy32");
        }
        if (sasseoir.isOn)
        {
            etapeDuTourDeFrance.Add("sitDown");
        }
    }

    public float getConfort()
    {
        return confort;
    }

    /// <summary>
    /// Flips the view and relabels the button with the view it will switch to next. Nothing is
    /// redrawn here; the caller has to redraw for the change to show.
    /// </summary>
    public void swicthVue()
    {
        sagitale = !sagitale;
        if (sagitale)
        {
            sagitalBouton.GetComponentInChildren<Text>().text = "Vue du dessus";
        }
        else
        {
            sagitalBouton.GetComponentInChildren<Text>().text = "Vue sagitale";
        }
    }
    
    /// <summary>
    /// Example: durations 2, 3, 1.5, 3 and 2.5 give t1 = 2, t2 = 5, t3 = 6.5, t4 = 9.5 and t5 = 12.
    /// </summary>
    public void setTimesPos(Times times){
        // t1..t5 are cumulative phase end times, so every phase is a slice of 0..t5. Each curve
        // drawn or measured sets them to its own times first.
        t1 = times.standUp;
        t2 = times.standUp + times.passBy31;
        t3 = times.standUp + times.passBy31 + times.turn;
        t4 = times.standUp + times.passBy31 + times.turn + times.passBy32;
        t5 = times.standUp + times.passBy31 + times.turn + times.passBy32 + times.sitDown;
    }

    /// <summary>
    /// A new margin only shows up at the next graduation call and the next statistics computation.
    /// </summary>
    public void updateFrequenceConfort(float frequence, float confort)
    {
        this.freq = frequence;
        this.confort = confort;
    }

    /// <summary>
    /// Writes the texture currently shown as a PNG under StreamingAssets/Courbes, named after the
    /// input field. File.Create replaces a file that already has the same name.
    /// </summary>
    public void save()
    {
        string name = input.text;
        if (name.Equals(string.Empty))
        {
            name = "Ceciestunnompardefautglobal";
        }
        Texture2D tex = courbe.sprite.texture;
        byte[] bytes = tex.EncodeToPNG();
        // File.Create does not create folders, so the Courbes folder must already exist or the
        // call throws.
        string path = System.IO.Path.Combine(Application.streamingAssetsPath, "Courbes/" + name + ".png");
        using (FileStream file = File.Create(path))
        for (int i = 0; i < bytes.Length; i++)
        {
		    file.WriteByte (bytes[i]);
	    }
    }

    /// <summary>
    /// Draws the samples of one phase as connected segments. It assumes the samples are spread
    /// evenly over 0..t5, so a time slice maps to an index slice proportionally. Example: with 600
    /// samples, t1 = 2, t2 = 5 and t5 = 12, passBy31 gives 600 × 2/12 = 100 to 600 × 5/12 = 250,
    /// and segments start at indices 100 to 248.
    /// </summary>
    public void tracePart(Texture2D texture, bool sagitale, Color color, string etape, Vector3[] pos)
    {
        float tmin = 0f;
        float tmax = 0f;
        // A step name that matches no case leaves tmin = tmax = 0, so the loop below does not run.
        switch (etape)
        {
            case "standUp":
                tmin = 0;
                tmax = t1;
                break;
            case "passBy31":
                tmin = t1;
                tmax = t2;
                break;
            case "turn":
                tmin = t2;
                tmax = t3;
                break;
            case "passBy32":
                tmin = t3;
                tmax = t4;
                break;
            case "sitDown":
                tmin = t4;
                tmax =  t5;
                break;
        }
        for (int i = (int)(pos.Length * tmin / t5); i < (int)(pos.Length * tmax / t5) - 1; i++)
        {
            if (sagitale)
            {
                 // x × 512/3.75 spreads x from 0 to 3.75 over the full width, so x = 1.875 maps to
                 // column 256. y × 125 + 128 puts zero on the middle row, and ±1 unit becomes ±125
                 // pixels.
                 DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].y * 125 + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].y * 125 + 128), color);
            }
            else
            {
                 // Same scaling as the sagittal case, with z on the vertical axis for the top
                 // view.
                 DrawLine(texture, new Vector2(pos[i].x * 512 / 3.75f, pos[i].z * 125 + 128), new Vector2(pos[i + 1].x * 512 / 3.75f, pos[i + 1].z * 125 + 128), color);
            }
        }
    }

    /// <summary>
    /// Redraws the axes, which also rebinds the texture to the sprite, loads this curve's bounds
    /// and draws its selected phases in one random colour. Apply uploads the pixels so they become
    /// visible.
    /// </summary>
    public void drawCourbePos(Texture2D texture, Times courbe)
    {
        updateTourDeFrance();
        graduation(texture);
        setTimesPos(courbe);
        
        initialPosition1 = courbe.initialPosition1;
        
        Vector3[] pos = courbe.pos;

        // The integer overload of Random.Range excludes its upper bound, so each channel lies in
        // 0..254 over 255.
        float r = Random.Range(0, 255) / 255f;
        float g = Random.Range(0, 255) / 255f;
        float b = Random.Range(0, 255) / 255f;
        Color color = new Color(r, g, b);
        
        for(int i = 0; i < etapeDuTourDeFrance.Count; i++) {
            tracePart(texture, sagitale, color, etapeDuTourDeFrance[i], pos);
        }
        
        texture.Apply();
    }

    /// <summary>
    /// Redraws everything only after a first DrawAllCourbes, so UI callbacks wired here do nothing
    /// before that.
    /// </summary>
    public void draw()
    {
        if (notNow)
        {
            DrawAllCourbes();
        }
    }

    /// <summary>
    /// The checks run in order: the sagittal view comes first, then an empty list or no phase
    /// selected, and only then are the statistics computed. The statistics are never called with an
    /// empty list, where they would divide by zero.
    /// </summary>
    public void setTexts(List<Times> courbes) {
        if(sagitale) {
            ampli.text = "Pas disponible";
            frequ.text = "Pas disponible";
            aire.text = "Pas disponible";
            lePetitDernier.text = "Pas disponible";
        } else if(courbes.Count == 0 || !lever.isOn && !aller.isOn && !demiTour.isOn && !retour.isOn && !sasseoir.isOn) {
            ampli.text = "Pas de courbes";
            frequ.text = "Pas de courbes";
            aire.text = "Pas de courbes";
            lePetitDernier.text = "Pas de courbes";
        } else {
            // Values are in units of 1, shown in cm with two decimals: 0.12345 × 10000 = 1234.5,
            // floored to 1234, then /100 gives 12.34. Areas are in square units, so cm² take
            // 10000 more: 0.0012345 × 1000000, floored, /100 gives 12.34.
            ampli.text = Mathf.Floor(getAmpliMaxMoy(courbes) * 10000) / 100f + " cm";
            // The mean number of excursions per curve, shown as a raw float with no unit.
            frequ.text = getFrequence(courbes) + "";
            aire.text = Mathf.Floor(getAire(courbes) * 1000000) / 100f + " cm²";
            lePetitDernier.text = Mathf.Floor(getAireConfort(courbes) * 1000000) / 100f + " cm²";
        }
    }
    /// <summary>
    /// Marks that a full draw has happened, clears the state, draws every matching curve on a fresh
    /// texture and then updates the statistics texts.
    /// </summary>
    public void DrawAllCourbes()
    {
        notNow = true;
        reset();
        
        List<string> s = visuGlobale.updateListTest();
        List<string> l = visuGlobale.updateListEtape();
        Texture2D texture = new Texture2D(512, 256);

        List<Times> t = new List<Times>();
        // When a filter toggle is on but its input is empty or not a number, no branch matches and
        // t stays empty; setTexts then shows that there is no curve.
        float sup, inf;
        // The four branches cover the combinations of the Sup and Inf toggles. Each filtered
        // branch runs only if its text fields parse as floats.
        if (!visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn) {
            t = linq.getPosInfSup(s, l, -1f, 9998f, visuGlobale.getFolders());
        } else if (visuGlobale.SupToggle.isOn && !visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup))
        {
            t = linq.getPosSup(s, l, sup, visuGlobale.getFolders());
        } else if(!visuGlobale.SupToggle.isOn &&  visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.InfInput.text, out inf)) {
            t = linq.getPosInf(s, l, inf, visuGlobale.getFolders());
        } else if (visuGlobale.SupToggle.isOn &&  visuGlobale.InfToggle.isOn && float.TryParse(visuGlobale.SupInput.text, out sup) && float.TryParse(visuGlobale.InfInput.text, out inf))
        {
            t = linq.getPosInfSup(s, l, sup, inf, visuGlobale.getFolders());
        }
        for (int i = 0; i < t.Count; i++) {
            drawCourbePos(texture, t[i]);
        }
        // Redrawing the axes after the curves puts them on top and binds this texture to the
        // displayed sprite.
        graduation(texture);
        setTexts(t);
    }

    public void reset()
    {
        initialPosition1 = new Vector3(-777f, -777f, -777f);
        petitReset();
    }

    /// <summary>
    /// Sets sagitale to true and then calls swicthVue, which leaves the top view active with the
    /// button reading "Vue sagitale". All five phase toggles are turned back on.
    /// </summary>
    public void grosReset()
    {
        lever.isOn = true;
        aller.isOn = true;
        retour.isOn = true;
        demiTour.isOn = true;
        sasseoir.isOn = true;
        sagitale = true;
        swicthVue();
        notNow = false;

        ampli.text = "Pas de courbes";
        frequ.text = "Pas de courbes";
        aire.text = "Pas de courbes";
        lePetitDernier.text = "Pas de courbes";
        input.text = string.Empty;

        reset();
    }

    /// <summary>
    /// Replaces the displayed sprite with a new blank texture carrying only the axes, which drops
    /// any drawn curves.
    /// </summary>
    public void petitReset()
    {
        Texture2D texture = new Texture2D(512, 256);
        dep = false;
        graduation(texture);
    }

    /// <summary>
    /// Walks from p1 to p2 by Lerp steps of 1/length, which is about one pixel per step, and stops
    /// when the truncated point reaches p2's pixel. Example: (0,128) to (512,128) gives frac =
    /// 1/512, so about 513 pixels. If both ends truncate to the same pixel, the loop never runs and
    /// nothing is drawn.
    /// </summary>
    public static void DrawLine(Texture2D tex, Vector2 p1, Vector2 p2, Color col)
    {
        Vector2 t = p1;
        float frac = 1 / Mathf.Sqrt(Mathf.Pow(p2.x - p1.x, 2) + Mathf.Pow(p2.y - p1.y, 2));
        float ctr = 0;
     
        while ((int)t.x != (int)p2.x || (int)t.y != (int)p2.y)
        {
            t = Vector2.Lerp(p1, p2, ctr);
            ctr += frac;
            // Points outside the texture area are skipped, so curves that leave the plot are
            // clipped instead of being written.
            if (t.x >= 0f && t.x <= 512 && t.y >= 0f && t.y <= 256)
            {
                tex.SetPixel((int)t.x, (int)t.y, col);
            }
        }
    }

    /// <summary>
    /// Binds the texture to the sprite, then draws a red zero line on row 128, a red vertical axis
    /// at column 0 and yellow lines at the comfort margin. Example: confort 10 puts those lines on
    /// rows 140.5 and 115.5, matching ±0.1 units at 125 pixels per unit.
    /// </summary>
    public void graduation(Texture2D texture)
    {
        courbe.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0f, 0f));

        //graduation
        DrawLine(texture, new Vector2(0f, 128), new Vector2(512, 128), Color.red);
        DrawLine(texture, new Vector2(0f, 0), new Vector2(0f, 256), Color.red);
        //marge de confort
        DrawLine(texture, new Vector2(0, 128 + confort * 1.25f), new Vector2(512, 128 + confort * 1.25f), Color.yellow * 1.25f);
        DrawLine(texture, new Vector2(0, 128 - confort * 1.25f), new Vector2(512, 128 - confort * 1.25f), Color.yellow * 1.25f);
        
        texture.Apply();
    }

    /// <summary>
    /// Finds each curve's peak |z| over its selected phases, then averages the peaks over the
    /// curves. Example: peaks of 0.12 and 0.08 give 0.10, which setTexts shows as 10 cm.
    /// </summary>
    public float getAmpliMaxMoy(List<Times> courbes)
    {
        float ampliMax = 0f;
        float tmin = 0f;
        float tmax = 0f;
        float ampliMaxMoy = 0f;
        for (int i = 0; i < courbes.Count; i++)
        {
            setTimesPos(courbes[i]);
            // Each curve's peak is taken over the samples of the selected phases only.
            ampliMax = 0f;
            for (int j = 0; j < etapeDuTourDeFrance.Count; j++)
            {
                switch (etapeDuTourDeFrance[j])
                {
                    case "standUp":
                        tmin = 0;
                        tmax = t1;
                        break;
                    case "passBy31":
                        tmin = t1;
                        tmax = t2;
                        break;
                    case "turn":
                        tmin = t2;
                        tmax = t3;
                        break;
                    case "passBy32":
                        tmin = t3;
                        tmax = t4;
                        break;
                    case "sitDown":
                        tmin = t4;
                        tmax = t5;
                        break;
                }
                for (int k = (int)(courbes[i].pos.Length * tmin / t5); k < (int)(courbes[i].pos.Length * tmax / t5) - 1; k++)
                {
                    if (Mathf.Abs(courbes[i].pos[k].z) > ampliMax)
                    {
                        ampliMax = Mathf.Abs(courbes[i].pos[k].z);
                    }
                }
            }
            ampliMaxMoy += ampliMax;
        }
        return ampliMaxMoy / courbes.Count;
    }

    /// <summary>
    /// Counts, for each curve, how many times |z| × 100 rises above confort, with a return below
    /// the margin needed before another rise counts. It returns the count averaged over the curves.
    /// </summary>
    public float getFrequence(List<Times> courbes)
    {
        int nbdep = 0;
        float tmin = 0f;
        float tmax = 0f;
        for (int i = 0; i < courbes.Count; i++)
        {
            setTimesPos(courbes[i]);
            dep = false;
            for (int j = 0; j < etapeDuTourDeFrance.Count; j++)
            {
                switch (etapeDuTourDeFrance[j])
                {
                    case "standUp":
                        tmin = 0;
                        tmax = t1;
                        break;
                    case "passBy31":
                        tmin = t1;
                        tmax = t2;
                        break;
                    case "turn":
                        tmin = t2;
                        tmax = t3;
                        break;
                    case "passBy32":
                        tmin = t3;
                        tmax = t4;
                        break;
                    case "sitDown":
                        tmin = t4;
                        tmax = t5;
                        break;
                }
                for (int k = (int)(courbes[i].pos.Length * tmin / t5); k < (int)(courbes[i].pos.Length * tmax / t5) - 1; k++)
                {
                    // Example with confort 10: z = 0.05, 0.15, 0.2, 0.05, 0.12 counts two
                    // excursions. A value exactly at the margin matches neither branch, so the
                    // state stays as it was.
                    if (Mathf.Abs(courbes[i].pos[k].z) * 100 > confort && !dep)
                    {
                        nbdep++;
                        dep = true;
                    }
                    else if (Mathf.Abs(courbes[i].pos[k].z) * 100 < confort && dep)
                    {
                        dep = false;
                    }
                }

            }
        }
        return nbdep / (float)(courbes.Count);
    }

    /// <summary>
    /// Integrates |z| over x, not over time, segment by segment for each curve's selected phases,
    /// and returns the mean area per curve.
    /// </summary>
    public float getAire(List<Times> courbes)
    {
        float aire = 0f;
        float tmin = 0f;
        float tmax = 0f;
        float aireMoy = 0f;
        for (int i = 0; i < courbes.Count; i++)
        {
            setTimesPos(courbes[i]);
            dep = false;
            aire = 0;
            for (int j = 0; j < etapeDuTourDeFrance.Count; j++)
            {
                switch (etapeDuTourDeFrance[j])
                {
                    case "standUp":
                        tmin = 0;
                        tmax = t1;
                        break;
                    case "passBy31":
                        tmin = t1;
                        tmax = t2;
                        break;
                    case "turn":
                        tmin = t2;
                        tmax = t3;
                        break;
                    case "passBy32":
                        tmin = t3;
                        tmax = t4;
                        break;
                    case "sitDown":
                        tmin = t4;
                        tmax = t5;
                        break;
                }
                for (int k = (int)(courbes[i].pos.Length * tmin / t5); k < (int)(courbes[i].pos.Length * tmax / t5) - 1; k++)
                {
                    // When both points are on the same side, the area is a rectangle plus a
                    // triangle, which equals a trapezoid. Example: z = 0.02 and 0.04 with dx = 0.1
                    // gives 0.002 + 0.001 = 0.003. Mathf.Sign returns 1 for 0, so a zero sample
                    // counts as positive.
                    if (Mathf.Sign(courbes[i].pos[k].z) == Mathf.Sign(courbes[i].pos[k + 1].z))
                    { //si 2 points du meme cote           (3   ;    2)
                        aire += (Mathf.Min(Mathf.Abs(courbes[i].pos[k].z), Mathf.Abs(courbes[i].pos[k + 1].z))) * Mathf.Abs(courbes[i].pos[k].x - courbes[i].pos[k + 1].x) +
                        Mathf.Abs(courbes[i].pos[k].x - courbes[i].pos[k + 1].x) * (Mathf.Max(Mathf.Abs(courbes[i].pos[k].z), Mathf.Abs(courbes[i].pos[k + 1].z)) - Mathf.Min(Mathf.Abs(courbes[i].pos[k].z), Mathf.Abs(courbes[i].pos[k + 1].z))) / 2;
                    }
                    else
                    { //sinon on calcul les 2 petites zones
                        //y = mx + p
                        float m = (courbes[i].pos[k + 1].z - courbes[i].pos[k].z) / (courbes[i].pos[k + 1].x - courbes[i].pos[k].x);
                        // Both points give the same intercept z − m·x, so averaging the two yields
                        // p.
                        float p = ((courbes[i].pos[k].z + courbes[i].pos[k + 1].z) - (m * (courbes[i].pos[k + 1].x + courbes[i].pos[k].x))) / 2;
                        // The x where the line through the two samples crosses z = 0, splitting
                        // the segment into two triangles.
                        float xPos0 = -p / m;
                        // Example: z = 0.1 at x = 0 and z = −0.1 at x = 0.2 give m = −1, p = 0.1
                        // and xPos0 = 0.1. Each triangle is 0.1 × 0.1 / 2 = 0.005, for a total of
                        // 0.01.
                        aire += Mathf.Abs(courbes[i].pos[k].x - xPos0) * (Mathf.Max(Mathf.Abs(courbes[i].pos[k].z), Mathf.Abs(0)) - Mathf.Min(Mathf.Abs(courbes[i].pos[k].z), Mathf.Abs(0))) / 2;
                        aire += Mathf.Abs(xPos0 - courbes[i].pos[k + 1].x) * (Mathf.Max(Mathf.Abs(0), Mathf.Abs(courbes[i].pos[k + 1].z)) - Mathf.Min(Mathf.Abs(0), Mathf.Abs(courbes[i].pos[k + 1].z))) / 2;
                    }
                }
            }
            aireMoy += aire;
        }
        return (aireMoy / courbes.Count);
    }


    /// <summary>
    /// Like getAire, but it measures only the area where |z| exceeds the margin, taken above the
    /// band edge, so samples inside the band add nothing.
    /// </summary>
    public float getAireConfort(List<Times> courbes)
    {
        // Converts the margin to position units, so the default 10 becomes 0.1.
        float confortNormalise = confort / 100;
        float aire = 0f;
        float tmin = 0f;
        float tmax = 0f;
        float aireMoy = 0f;
        for (int i = 0; i < courbes.Count; i++)
        {
            setTimesPos(courbes[i]);
            dep = false;
            aire = 0;
            for (int j = 0; j < etapeDuTourDeFrance.Count; j++)
            {
                switch (etapeDuTourDeFrance[j])
                {
                    case "standUp":
                        tmin = 0;
                        tmax = t1;
                        break;
                    case "passBy31":
                        tmin = t1;
                        tmax = t2;
                        break;
                    case "turn":
                        tmin = t2;
                        tmax = t3;
                        break;
                    case "passBy32":
                        tmin = t3;
                        tmax = t4;
                        break;
                    case "sitDown":
                        tmin = t4;
                        tmax = t5;
                        break;
                }
                for (int k = (int)(courbes[i].pos.Length * tmin / t5); k < (int)(courbes[i].pos.Length * tmax / t5) - 1; k++)
                {
                    // Compares the points by their side of the band, using |z| minus the margin
                    // rather than the sign of z.
                    if (Mathf.Sign((Mathf.Abs(courbes[i].pos[k].z) - confortNormalise)) == Mathf.Sign((Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise)))
                    { //si 2 points du meme cote           (3   ;    2)
                        // If both points are inside the band, the segment adds no area.
                        if (Mathf.Abs(courbes[i].pos[k].z) - confortNormalise > 0)
                        {
                            aire += (Mathf.Min(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise, Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise)) * Mathf.Abs(courbes[i].pos[k].x - courbes[i].pos[k + 1].x) +
                            Mathf.Abs(courbes[i].pos[k].x - courbes[i].pos[k + 1].x) * (Mathf.Max(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise, Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise) - Mathf.Min(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise, Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise)) / 2;
                        }
                    }
                    else
                    { //sinon on calcul les 2 petites zones
                        //y = mx + p
                        float m = (courbes[i].pos[k + 1].z - courbes[i].pos[k].z) / (courbes[i].pos[k + 1].x - courbes[i].pos[k].x);
                        // For a line y = mx + p, this solves for the x where z reaches the band edge
                        // on the side of the point outside the band (confortNormalise or
                        // -confortNormalise). Only the triangle on the outside of the band is kept.
                        float p = ((courbes[i].pos[k].z + courbes[i].pos[k + 1].z) - 2 * confortNormalise - (m * (courbes[i].pos[k + 1].x + courbes[i].pos[k].x))) / 2;
                        // p holds the intercept minus the margin, so adding the margin back and
                        // solving edge = m·x + p + confortNormalise for x gives this expression.
                        float xPos0 = ((Mathf.Abs(courbes[i].pos[k].z) - confortNormalise >= 0 ? Mathf.Sign(courbes[i].pos[k].z) : Mathf.Sign(courbes[i].pos[k + 1].z)) * confortNormalise - confortNormalise - p) / m;
                        float aireZonePositive = Mathf.Abs(courbes[i].pos[k].x - xPos0) * (Mathf.Max(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise, Mathf.Abs(0)) - Mathf.Min(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise, Mathf.Abs(0))) / 2;
                        float aireZoneNegative = Mathf.Abs(xPos0 - courbes[i].pos[k + 1].x) * (Mathf.Max(Mathf.Abs(0), Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise) - Mathf.Min(Mathf.Abs(0), Mathf.Abs(courbes[i].pos[k + 1].z) - confortNormalise)) / 2;

                        // Keeps only the triangle on the side of the point that lies outside the
                        // band.
                        if(Mathf.Abs(courbes[i].pos[k].z) - confortNormalise >= 0) {
                            aire += aireZonePositive;
                        } else {
                            aire += aireZoneNegative;
                        }
                    }
                }
            }
            aireMoy += aire;
        }
        return (aireMoy / courbes.Count);
    }

}
