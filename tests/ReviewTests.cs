/*
 * Sets up review screens over two patients' saved results. ReviewTest writes the results to
 * dossiers.json, restarts, signs in and opens the global review with every patient listed, and
 * each subclass starts from that state. ReviewTests drives statistics, the histogram, overlaid
 * curves and the overlaid replay through commands. ReviewFilterTests covers filters that select
 * nothing and a name with a space. ReviewRuleTests calls requestesLinQ directly on the folders
 * MenuController holds.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Two patients' saved results: Dupont TUG classique 10 s and 14 s (a path twice as long), TUG Porte 12 s; Martin TUG classique 8 s.</summary>
public abstract class ReviewTest : SceneTest
{
    /// <summary>
    /// Each path is 40 points 0.1 m apart with a constant 0.2 m sway. The five numbers after the
    /// test name are phase times in the order standUp, passBy31, turn, passBy32, sitDown, and they
    /// add up to the total that follows: 1 + 3 + 1 + 3 + 2 = 10. Only the door walk gets a non-zero
    /// Vector3.
    /// </summary>
    protected ReviewTest()
    {
        Vector3[] path = Enumerable.Range(0, 40).Select(i => new Vector3(i * 0.1f, 0, 0.2f)).ToArray();
        DynamicFolder Folder(string name, string firstName) =>
            new DynamicFolder(TestChiffrage.EncryptString(name, "<encryption-key>"), TestChiffrage.EncryptString(firstName, "<encryption-key>"));
        DynamicFolder dupont = Folder("dupont", "jean");
        dupont.addScore("TUG classique", 1, 3, 1, 3, 2, 10, "admin", "admin", Vector3.zero, path);
        dupont.addScore("TUG classique", 2, 4, 2, 4, 2, 14, "admin", "admin", Vector3.zero, path.Concat(path).ToArray());
        dupont.addScore("TUG Porte", 2, 4, 1, 3, 2, 12, "admin", "admin", new Vector3(20, 0.8f, 0), path);
        DynamicFolder martin = Folder("martin", "paul");
        martin.addScore("TUG classique", 1, 2, 1, 2, 2, 8, "admin", "admin", Vector3.zero, path);
        // The file is written before Restart so the restarted scene loads it, with names encrypted
        // as the app stores them.
        File.WriteAllText(Path.Combine(data, "dossiers.json"), JsonUtility.ToJson(new DynamicFolders(new List<DynamicFolder> { dupont, martin })));
        Restart();
        SignIn();
        Run("call requestesLinQ.loadDynamicFolders", "call MenuController.activeVisuGlobale", "call ViewVisuGlobale.searchPatient");
    }
}

public class ReviewTests : ReviewTest
{
    [Fact]
    public void Statistics_and_histogram_of_the_listed_patients()
    {
        // upo matches only dUPOnt, giving one row.
        Run("set ViewVisuGlobale.barreRecherche.text upo", "call ViewVisuGlobale.searchPatient");
        Assert.Equal("1", Get("ViewVisuGlobale.Content.childCount"));
        // A set with no value clears the search. The bounds then ask who is above 11 s and who is
        // at or below 9 s.
        Run("set ViewVisuGlobale.barreRecherche.text", "call ViewVisuGlobale.searchPatient",
            "set ViewVisuGlobale.SupToggle.isOn true", "set ViewVisuGlobale.SupInput.text 11",
            "set ViewVisuGlobale.InfToggle.isOn true", "set ViewVisuGlobale.InfInput.text 9", "call ViewVisuGlobale.makeStatistic");

        string text = Get("ViewVisuGlobale.testText.text");
        // 11.33 is (32/3 + 12) / 2, the mean of the classique and door averages, not the mean of
        // the four results, which is 11. Likewise 32/3 shows as 10.66, cut rather than rounded.
        Assert.Contains("Moyenne du temps total sur tous les tests : 11.33 s", text);
        Assert.Contains("Moyenne du temps pour le TUG classique : 10.66 s", text);
        Assert.Contains("Moyenne du temps pour le TUG porte : 12 s", text);
        // Only Dupont has a total above 11 (14 s), and only Martin one at or below 9 (8 s).
        Assert.Contains("supérieur : 1 patient(s)", text);
        Assert.Contains("inférieur : 1 patient(s)", text);
        // Dupont's classique stand-up averages (1 + 2) / 2 = 1.5 s.
        Assert.Contains("DUPONT Jean\tTUG classique :\n\t\t Lever : 1.5s ", text);
        // With the upper bound cleared, no patient is counted above.
        Run("set ViewVisuGlobale.SupInput.text", "call ViewVisuGlobale.makeStatistic");
        Assert.Contains("supérieur : 0 patient(s)", Get("ViewVisuGlobale.testText.text"));

        // Six bins run from 0 to the largest total, 14, each 14/6 wide. 8 falls in the fourth bin,
        // 10 in the fifth, and 12 and 14 in the last. textList[6] is the top label.
        Run("call ViewVisuGlobale.swicthHisto", "call ViewVisuGlobale.createHistogramm");

        string[] counts = Enumerable.Range(0, 6).Select(i => Get($"ViewVisuGlobale.textListNb[{i}].text")).ToArray();
        Assert.Equal(new[] { "0", "0", "0", "1", "1", "2" }, counts);
        Assert.Equal("14", Get("ViewVisuGlobale.textList[6].text"));
        // With Dupont unticked, the bins run up to Martin's 8 s.
        ((RectTransform)Host.Value("ViewVisuGlobale.Content")).GetChild(0).GetComponent<Toggle>().isOn = false;
        Run("call ViewVisuGlobale.createHistogramm");
        Assert.Equal("8", Get("ViewVisuGlobale.textList[6].text"));
    }

    [Fact]
    public void Overlaid_curves_give_averaged_measures_and_a_png()
    {
        Run("call MenuController.activeCourbeGlobale", "call ViewCourbesGlobales.DrawAllCourbes");

        // The constant 0.2 m sway reads as 20 cm.
        Assert.Equal("20 cm", Get("ViewCourbesGlobales.ampli.text"));
        Assert.Equal("1", Get("ViewCourbesGlobales.frequ.text"));
        // Stand-up alone, each walk cut by its own times, 0.02 m² a segment: Dupont 3, 10 and 5 segments, Martin 4, averaged.
        Run("set ViewCourbesGlobales.aller.isOn false", "set ViewCourbesGlobales.demiTour.isOn false", "set ViewCourbesGlobales.retour.isOn false",
            "set ViewCourbesGlobales.sasseoir.isOn false", "call ViewCourbesGlobales.DrawAllCourbes");
        // Points minus one give the segments: 4, 11, 6 and 5 points. (3 + 10 + 5 + 4) × 0.02 / 4 =
        // 0.11 m², which is 1100 cm².
        Assert.Equal("1100 cm²", Get("ViewCourbesGlobales.aire.text"));
        Run("set ViewCourbesGlobales.input.text tous", "call MenuController.saveCourbesGlobales");
        Assert.True(File.Exists(Path.Combine(data, "Courbes", "tous.png")));
    }

    [Fact]
    public void The_overlaid_replay_draws_one_line_set_per_walk()
    {
        // One second into playback the slider has moved off zero.
        Run("call MenuController.activeReplayGlobalVisu", "call ViewReplayGlobale.setPlay", "wait 1");
        Assert.True(float.Parse(Get("ViewReplayGlobale.slider.value")) > 0);
        // Each walk's stand-up line is its own share of its points: 1/10 of 40, 2/14 of 80, 1/8 of 40.
        int[] standUp = Enumerable.Range(0, 3).Select(i => ((GameObject)Host.Value($"ViewReplayGlobale.point[{i}]")).GetComponent<LineRenderer>().positionCount).ToArray();
        // 2/14 of 80 is 11.4, cut to 11 points.
        Assert.Equal(new[] { 4, 11, 5 }, standUp);

        Run("wait 2");

        // Two more seconds end the replay: three walks of five phase lines each.
        Assert.Equal("15", Get("ViewReplayGlobale.point.Count"));
        Assert.Equal("True", Get("ViewReplayGlobale.playEnd"));
        // Replayed again without the longest walk, the slider follows the longest of the shorter ones.
        Run("set ViewVisuGlobale.InfToggle.isOn true", "set ViewVisuGlobale.InfInput.text 11", "call ViewReplayGlobale.setPlay", "wait 0.5");
        Assert.True(float.Parse(Get("ViewReplayGlobale.slider.value")) > 0.1f);
        // Closing the replay returns to the review screen.
        Run("call MenuController.deactiveReplayGlobalVisu");
        Assert.Equal("True", Get("MenuController.visuGlobale.activeSelf"));
    }
}

public class ReviewFilterTests : ReviewTest
{
    [Fact]
    public void A_filter_that_selects_nothing_leaves_the_replay_ready_to_play()
    {
        Run("call MenuController.activeReplayGlobalVisu", "set ViewVisuGlobale.InfToggle.isOn true");
        foreach (string bound in new[] { "abc", "" })
        {
            // A bound that is not a number and an empty bound both select nothing, and playEnd is
            // true right after setPlay.
            Run("set ViewVisuGlobale.InfInput.text " + bound, "call ViewReplayGlobale.setPlay");
            Assert.Equal("True", Get("ViewReplayGlobale.playEnd"));
        }

        Run("set ViewVisuGlobale.InfToggle.isOn false", "call ViewReplayGlobale.setPlay", "wait 3");

        // Three walks, five lines each.
        Assert.Equal("15", Get("ViewReplayGlobale.point.Count"));
    }

    [Fact]
    public void A_patient_whose_name_has_a_space_is_reviewed()
    {
        // The patient is created with a lowercase name containing a space and no other fields, and
        // the review lists it uppercased as DE GAULLE.
        Run("call MenuController.activateMenuCreateDossier", "set AttributesController.nameController.value.text de gaulle",
            "set AttributesController.firstNameController.value.text charles", "call MenuController.createFolder",
            "call MenuController.activeVisuGlobale", "call ViewVisuGlobale.searchPatient", "call ViewVisuGlobale.makeStatistic");

        Assert.Contains("DE GAULLE Charles\tTUG classique", Get("ViewVisuGlobale.testText.text"));
    }
}

public class ReviewRuleTests : ReviewTest
{
    /// <summary>
    /// Both properties are evaluated on each use, so All gives the folders as MenuController holds
    /// them at that moment.
    /// </summary>
    requestesLinQ Linq => Script<requestesLinQ>();
    DynamicFolders All => Script<MenuController>().getFolders();
    static readonly List<string> classique = new List<string> { "TUG classique" };
    /// <summary>
    /// Step names in phase order, matching the five phase times given to addScore.
    /// </summary>
    static readonly List<string> allSteps = new List<string> { "standUp", "passBy31", "turn", "passBy32", "sitDown" };

    [Fact]
    public void Averages_count_each_result_and_a_test_never_run_gives_zero()
    {
        // Stand-up times 1, 2 and 1 over the three classique results, each result counted once
        // rather than averaged per patient first.
        Assert.Equal((1 + 2 + 1) / 3f, Linq.getAverage("TUG classique", "standUp", All), 4);
        Assert.Equal((10 + 14 + 8) / 3f, Linq.getAverage("TUG classique", "total", All), 4);
        Assert.Equal(0f, Linq.getAverage("TUG cognitif", "standUp", All));
    }

    [Fact]
    public void Above_is_strict_and_below_includes_the_bound()
    {
        // Sup is strict, so no total exceeds 14, while 13.9 admits Dupont's 14. Inf includes its
        // bound, so at 10 both Dupont's 10 and Martin's 8 count, and at 9.9 only Martin's.
        Assert.Empty(Linq.getPatientsSup(classique, allSteps, 14, All));
        Assert.Single(Linq.getPatientsSup(classique, allSteps, 13.9f, All));
        Assert.Equal(2, Linq.getPatientsInf(classique, allSteps, 10, All).Count);
        Assert.Single(Linq.getPatientsInf(classique, allSteps, 9.9f, All));
        // Dupont passes in both tests and is listed once.
        List<string> both = new List<string> { "TUG classique", "TUG Porte" };
        // Above 5 and below 20 both patients qualify, Dupont through two tests yet counted once.
        Assert.Equal(2, Linq.getPatientsSup(both, allSteps, 5, All).Count);
        Assert.Equal(2, Linq.getPatientsInf(both, allSteps, 20, All).Count);
    }

    [Fact]
    public void Histogram_bins_hold_values_above_their_low_bound_up_to_their_high_bound()
    {
        // Bins are (low, high]: 8 is left out at low 8 and counted at 7.9, and 10 at the top bound
        // counts both times. Stand-up times 1, 2 and 1 put two results in (0, 1].
        Assert.Equal(1, Linq.getNbTest(classique, allSteps, 8, 10, All));
        Assert.Equal(2, Linq.getNbTest(classique, allSteps, 7.9f, 10, All));
        Assert.Equal(2, Linq.getNbTest(classique, new List<string> { "standUp" }, 0, 1, All));
    }

    [Fact]
    public void Search_finds_a_part_of_a_name_or_a_first_name()
    {
        // Search runs on the decrypted names: art matches martin, jea matches jean, and DUPo
        // matches dupont despite the case. An empty search lists both patients.
        Assert.Single(Linq.searchFolder("art"));
        Assert.Single(Linq.searchFolder("jea"));
        Assert.Single(Linq.searchFolder("DUPo"));
        Assert.Equal(2, Linq.searchFolder("").Count);
        Assert.Empty(Linq.searchFolder("zz"));
    }
}
