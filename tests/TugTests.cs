/*
 * PatientTest gives each TUG test a signed-in session with one patient folder, then drives the
 * scene only through text commands sent to Host. StartTest selects a test by index, plays its
 * instructions and waits 3.2 s. Calibrate runs test 0 once and walks it at a 1.6 m head height.
 * Walk replays a fixed route whose timing gives the grid values asserted below. Saved reads the
 * folder file that the app rewrites in the test's private data copy.
 */
using System.IO;
using Xunit;

/// <summary>A signed-in doctor with the folder of Jean Dupont open on the test choice.</summary>
public abstract class PatientTest : SceneTest
{
    /// <summary>
    /// Runs after the SceneTest constructor has copied the data and loaded the scene. The folder is
    /// created under the name Dupont and the first name jean.
    /// </summary>
    protected PatientTest()
    {
        SignIn();
        Run("call MenuController.activateMenuCreateDossier",
            "set AttributesController.nameController.value.text Dupont",
            "set AttributesController.firstNameController.value.text jean",
            "call MenuController.createFolder");
    }

    /// <summary>Picks the test, plays the instructions and waits until the controller may begin.</summary>
    protected void StartTest(int choice) => Run("set ViewChoiceTest.test.value " + choice, "call ViewChoiceTest.printGoodDescription",
        "call MenuController.Consigne", "wait 3.2");

    /// <summary>
    /// Head height is 1.6 m when standing and 0.8 m when sitting. The path is to stand for 1 s,
    /// walk 3.5 m out in 2 s, walk back in 2 s, then sit in 1 s. The saved folder then holds a
    /// height of 1.6.
    /// </summary>
    protected void Calibrate()
    {
        StartTest(0);
        Run("walk 0,1.6,0 1", "walk 3.5,1.6,0 2", "walk 0,1.6,0 2", "walk 0,0.8,0 1", "wait 0.1");
    }

    /// <summary>Stands up, walks 3.5 m, turns, walks back, sits down, from that heading; "wait" may sway sideways.</summary>
    protected void Walk(float sway = 0, int heading = 0)
    {
        // Each leg passes a midpoint at 1.75 m, offset by +sway going out and -sway coming back.
        // The turn sets the yaw to (heading + 180) % 360, so a heading of 270 faces 90 on the way
        // back.
        Run("walk 0,1.6,0 1", $"walk 1.75,1.6,{sway} 1.5", "walk 3.5,1.6,0 1.5", $"set TugControllerAuto.playerTransform.eulerAngles 0,{(heading + 180) % 360},0", "wait 0.5",
            $"walk 1.75,1.6,{-sway} 1.5", "walk 0,1.6,0 1.5", $"set TugControllerAuto.playerTransform.eulerAngles 0,{heading},0", "walk 0,0.8,0 1", "wait 0.1");
    }

    /// <summary>
    /// Reads the copy in this test's own data folder, so files written by other tests never show up
    /// here.
    /// </summary>
    protected string Saved() => File.ReadAllText(Path.Combine(data, "dossiers.json"));
}

public class TugTests : PatientTest
{
    [Fact]
    public void The_instructions_lock_the_buttons_then_start_the_chosen_test()
    {
        StartTest(0);
        Assert.StartsWith("Scénario 1-0 : TUG calibrage", Get("ViewChoiceTest.description.text"));
        // Calling Consigne again while testCanBegin is false shows that valider is locked while
        // the instructions play.
        Run("set TugControllerCalibrage.testCanBegin false", "call MenuController.Consigne");
        Assert.Equal("False", Get("ViewChoiceTest.valider.interactable"));

        // The 1.1 s wait here plus the 2.1 s wait below add up to the 3.2 s that StartTest waits.
        Run("wait 1.1");
        Assert.Equal("True", Get("ViewChoiceTest.valider.interactable"));
        Assert.Equal("True", Get("MenuController.cameraVR.activeSelf"));
        Assert.Equal("True", Get("TugControllerCalibrage.enabled"));
        Assert.Equal("False", Get("TugControllerCalibrage.testCanBegin"));
        Run("wait 2.1");
        Assert.Equal("True", Get("TugControllerCalibrage.testCanBegin"));
    }

    [Fact]
    public void The_calibration_walk_saves_the_standing_height_and_offers_every_test()
    {
        // Before calibration the choice list holds one test; calibration raises it to five.
        Assert.Equal("1", Get("ViewChoiceTest.test.options.Count"));

        Calibrate();

        Assert.Contains("\"heigth\":1.6,", Saved());
        Assert.Equal("5", Get("ViewChoiceTest.test.options.Count"));
        Assert.Equal("True", Get("MenuController.choiceTest.activeSelf"));
    }

    [Fact]
    public void A_folder_changed_through_the_database_is_saved()
    {
        // The copy carries the encrypted lower-case names of the constructor's folder. Passing it
        // to modifyFolder must rewrite the height stored in dossiers.json as 1.7.
        DynamicFolder copy = new DynamicFolder(TestChiffrage.EncryptString("dupont", "<encryption-key>"), TestChiffrage.EncryptString("jean", "<encryption-key>"));
        copy.setHeigth(1.7f);

        Script<DataBaseDynamicFolder>().modifyFolder(copy);

        Assert.Contains("\"heigth\":1.7,", Saved());
    }

    [Fact]
    public void A_walk_is_timed_phase_by_phase_and_scored()
    {
        Calibrate();
        StartTest(0);
        Assert.Equal("True", Get("TugControllerAuto.testCanBeginToggle.isOn"));

        Walk();

        Assert.Equal("True", Get("MenuController.grillMenu.activeSelf"));
        // These values follow from Walk's scripted timing with no sway and a heading of 0.
        Assert.Equal("0.8 s", Get("ViewGrill.T1.text"));
        Assert.Equal("2.98 s", Get("ViewGrill.T2.text"));
        Assert.Equal("8.25 s", Get("ViewGrill.temps.text"));
        Assert.Equal("5", Get("ViewGrill.score.text"));
        // The curve is recorded once, at 30 points a second, for the 8.25 s of the walk.
        Assert.InRange(int.Parse(Get("Courbe.pos.Count")), 8.25 * 30 - 3, 8.25 * 30 + 3);
    }

    [Fact]
    public void A_walk_started_on_any_heading_sees_the_turn()
    {
        Calibrate();
        Run("set TugControllerAuto.playerTransform.eulerAngles 0,270,0");
        StartTest(0);
        Walk(heading: 270);

        Assert.Equal("True", Get("ViewGrill.toggle7.isOn"));
        Assert.Equal("5", Get("ViewGrill.score.text"));
    }

    [Fact]
    public void The_grid_is_saved_into_the_folder_or_dropped()
    {
        Calibrate();
        StartTest(0);
        Walk();
        // true keeps the first grid in the folder and false drops the second, so exactly one
        // standUp entry is saved.
        Run("call MenuController.activateChoiceTestEndTest true");
        StartTest(0);
        Walk();
        Run("call MenuController.activateChoiceTestEndTest false");

        string saved = Saved();
        Assert.Contains("\"name\":\"TUG classique\",\"times\":[{", saved);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(saved, "\"standUp\""));
        Assert.Contains("\"total\":8.25", saved);
        Assert.Equal("True", Get("MenuController.choiceTest.activeSelf"));
    }

    [Fact]
    public void Escape_ends_the_walk_with_9999_and_the_steps_not_met()
    {
        Calibrate();
        StartTest(0);
        Walk();
        Run("call MenuController.activateChoiceTestEndTest false");
        StartTest(3);
        // Test 3 is stopped by Escape after only a partial rise to 1.2 m.
        Run("walk 0,1.2,0 0.5", "key Escape", "wait 0.1");

        Assert.Equal("9999 s", Get("ViewGrill.temps.text"));
        Assert.Equal("0", Get("ViewGrill.score.text"));
        Assert.Equal("False", Get("ViewGrill.toggle1.isOn"));
        Assert.Equal("True", Get("ViewGrill.toggle2.isOn"));
        Assert.Equal("True", Get("ViewGrill.toggle14.isOn"));
        Assert.Equal("False", Get("TugControllerAuto.enabled"));
    }
}
