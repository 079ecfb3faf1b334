/*
 * Fills the test-choice dropdown and shows the description of the chosen test. setDropDown picks
 * the option list from its argument: -1 gives only the calibration test, and any other value gives
 * the five TUG tests. It then calls printGoodDescription, which reads the caption text into
 * testSelected and maps it to a fixed French scenario text. The caption string is therefore the
 * key that links the two methods, and getTestSelected returns whatever the last refresh stored.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class ViewChoiceTest : MonoBehaviour {

    public Dropdown test;
    public Text description;
    public Toggle toggleConsignes;
    public Toggle toggleGrille;
    public Toggle toggleCourbe;
    /// <summary>
    /// Public and serialized, so it can also be edited in the Inspector; printGoodDescription
    /// overwrites it on each refresh.
    /// </summary>
    public string testSelected;
    public Button valider;
    public Button annuler;
    public Button deco;
    public Button option;



    public void setDropDown(float heigth)
    {
        // This is an exact float comparison: only the value -1 selects the single-option list,
        // while -1.0001 or any real height falls through to the full list.
        if(heigth == -1)
        {
            // testSelected is also set directly here, though printGoodDescription below overwrites
            // it from the caption with the same string.
            this.test.options = new List<Dropdown.OptionData>();
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG calibrage" });
            this.test.captionText.text = "TUG calibrage";
            this.testSelected = "TUG calibrage";
        } else
        {
            this.test.options = new List<Dropdown.OptionData>();
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG classique" });
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG cognitif" });
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG perception" });
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG Porte" });
            this.test.options.Add(new Dropdown.OptionData() { text = "TUG calibrage" });
            // The dropdown's current index is kept rather than reset to 0, so the caption follows
            // it: for example, value 1 shows "TUG cognitif".
            this.test.captionText.text = this.test.options[this.test.value].text;
        }
        // This call must run last, because it reads the caption that both branches have just set.
        this.printGoodDescription();
    }
    
    /// <summary>
    /// The match uses the caption rather than test.value, so it depends on exact, case-sensitive
    /// strings: "TUG Porte" needs its capital P. A caption with no matching case still updates
    /// testSelected but leaves description.text as it was.
    /// </summary>
    public void printGoodDescription()
    {
        testSelected = test.captionText.text;
        switch (testSelected)
        {
            // This case is reached by setDropDown(-1) or by the full list's last entry; its text
            // states that the time is not kept in the record.
            case "TUG calibrage":
                this.description.text = ("Scénario 1-0 : TUG calibrage\n\nEnvironement : Wagon-Bar\n\nDans ce scénario, au départ, le patient sera assis. Il devra se déplacer sur trois mètres, faire demi-tour et se rasseoir. Ce test sera réalisé dans le train qui sera à l’arrêt sans aucunes interactions ou stimuli extérieurs. Ce test est essentiel pour calibrer les prochains tests et pour familiariser le patient à l'environnement. Le temps réalisé ne sera pas enregistré dans le dossier.");
                break;
            case "TUG classique":
                this.description.text = ("Scénario 1-1 : TUG classique\n\nEnvironement : Wagon-Bar\n\nDans ce scénario, au départ, le patient sera assis. Il devra se déplacer sur trois mètres, faire demi-tour et se rasseoir. Ce test sera réalisé dans le train qui sera à l’arrêt sans aucunes interactions ou stimuli extérieurs.");
                break;
            case "TUG cognitif":
                this.description.text = ("Scénario 1-2 : TUG cognitif\n\nEnvironement : Wagon-Bar\n\nCe test s’apparente au test du TUG. Cette fois, le train sera en mouvement linéaire uniforme. Cela implique un stimuli visuel avec le défilement du paysage et les ombres associées, en plus du bruit du train. Le patient devra de plus expliquer à voix haute ses actions, ce qu'il voit, pour le contraindre à se concentrer sur plusieurs tâches en même temps.");
                break;
            case "TUG perception":
                this.description.text = ("Scénario 1-3 : TUG perception\n\nEnvironement : Wagon-Bar\n\nCe scénario vise à mesurer l’impact d’une perception réduite ainsi que celui d’un événement imprévu sur le déroulement du TUG. Lors du test, le wagon passera dans un tunnel. La luminosité dans le train sera ainsi réduite. De plus l’intégration sonore simulera un bruit dû au passage du wagon dans le tunnel. La transition entre l'extérieur de ce tunnel et l’intérieur sera ainsi brutale, pouvant provoquer une peur de chuter chez des personnes à risques.");
                break;
            case "TUG Porte":
                this.description.text = ("Scénario 1-4 : TUG porte\n\nEnvironement : Wagon-Bar\n\nDans ce test, le patient devra changer de wagon en empruntant un passage étroit avec une porte automatique. Cette dernière doit s’ouvrir rapidement et en avance afin de ne pas perturber le test.");
                break;
            case "TUG cognitif-2":
                this.description.text = ("Scénario 1-5 : TUG cognitif-2\n\nEnvironement : Wagon-Bar\n\nLe patient devra encore réaliser un déplacement avec demi-tour. Cette fois, le patient devra raconter sa journée au téléphone. Ce test permet de mettre en jeu le phénomène de multi-tâche. Le patient est-il capable de réaliser deux actions en simultané (parler au téléphone et se déplacer).");
                break;
            case "position statique simple":
                this.description.text = ("Scénario 2-1 : position statique simple\n\nEnvironement : Wagon-Bar\n\nCe test permettra de mesurer l’équilibre du sujet dans des conditions simples (le train à l’arrêt). Le patient sera placé sur une plateforme de pression lors de ce test pendant 30-40 secondes, ce qui permettra de mesurer l’évolution de la stabilité du sujet. ");
                break;
            case "position statique cognitif-1":
                this.description.text = ("Scénario 2-2 : position statique cognitif-1\n\nEnvironement : Wagon-Bar\n\nLe patient sera placé sur une plateforme de pression lors de ce test pendant 30-40 secondes, ce qui permettra de mesurer l’évolution de la stabilité du sujet, le train est cette fois-ci en mouvement. Le but est de mesurer si l’impact d’une différenciation entre la perception du sujet au niveau visuel et au niveau vestibulaire (perception de l'accélération et du mouvement) a un effet sur l’équilibre du patient.");
                break;
            case "position statique perception-1":
                this.description.text = ("Scénario 2-3 : position statique perception-1\n\nEnvironement : Wagon-Bar\n\nLe patient sera placé sur une plateforme de pression lors de ce test pendant 30-40 secondes, ce qui permettra de mesurer l’évolution de la stabilité du sujet, le train est cette fois-ci en mouvement et passe dans des tunnels.");
                break;


        }
    }

    /// <summary>
    /// Returns the value cached by the last printGoodDescription or setDropDown(-1), not a fresh
    /// read of the dropdown, so a caption change made without a refresh is not seen.
    /// </summary>
    public string getTestSelected()
    {
        return this.testSelected;
    }
}
