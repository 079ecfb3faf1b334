/*
 * Drives the walk-curve and replay screens end to end. Each test calibrates, starts a test by
 * index and records a walk. It then issues call, set and wait commands by name and reads fields
 * back as text. CurveRuleTests instead builds paths by hand with CurveOf, where x runs along the
 * walk and z is the sideways sway. It checks Courbe's area, comfort-band area, amplitude and
 * frequency directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StbImageSharp;
using UnityEngine;
using Xunit;

public class CurveTests : PatientTest
{
    [Fact]
    public void The_curve_of_a_swaying_walk_gives_its_measures_and_a_png()
    {
        // Calibration comes first, then test 0 is started and a walk swaying 0.2 m is recorded,
        // all before the curve screen opens.
        Calibrate();
        StartTest(0);
        Walk(0.2f);
        Run("call MenuController.activateCourbe");

        // The 0.2 m sway reads as 20 cm. The frequency counts exits from the comfort band, two
        // here, as CurveRuleTests pins down below.
        Assert.Equal("20 cm", Get("ViewCourbe.ampli.text"));
        Assert.Equal("2", Get("ViewCourbe.frequ.text"));
        // By hand 0.7 m²: each way, a triangle 3.5 m long and 0.2 m high.
        Assert.Equal("7000 cm²", Get("ViewCourbe.aire.text"));
        // By hand 1750 cm²: each way, two triangles 0.875 m long and 0.1 m outside the band; the samples miss the peak and the figure is floored.
        Assert.Equal("1749.99 cm²", Get("ViewCourbe.lePetitDernier.text"));
        Run("call ViewCourbe.swicthVue", "call ViewCourbe.draw");
        Assert.Equal("Pas disponible pour cette vue", Get("ViewCourbe.ampli.text"));

        // The text typed into input becomes the file name, so the save writes Courbes/essai.png
        // under the data folder, which is read back below.
        Run("call ViewCourbe.swicthVue", "call ViewCourbe.draw", "set ViewCourbe.input.text essai", "call MenuController.saveCourbe");

        ImageResult png = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(data, "Courbes", "essai.png")), ColorComponents.RedGreenBlueAlpha);
        Assert.Equal(512, png.Width);
        // Going out ("aller", green), the path passes x = 1.75 m (pixel 238) swayed 0.2 m: row 128 + 25 from the bottom.
        byte[] Pixel(int x, int y) => png.Data[(((255 - y) * 512 + x) * 4)..(((255 - y) * 512 + x) * 4 + 4)];
        // Rows 151 to 153 let the line land up to two rows low. xUnit compares the byte arrays by
        // content, and 0, 255, 0, 255 is opaque green.
        Assert.Contains(new byte[] { 0, 255, 0, 255 }, new[] { Pixel(238, 151), Pixel(238, 152), Pixel(238, 153) });
    }

    [Fact]
    public void The_replay_draws_one_line_per_phase_as_it_plays()
    {
        Calibrate();
        StartTest(0);
        Walk();
        // Two seconds into playback only the first two phase lines have been created, and the
        // slider has moved partway.
        Run("call MenuController.replay", "call ReplayController.setPlay", "wait 2");
        Assert.Equal("2", Get("ReplayController.point.Count"));
        Assert.InRange(float.Parse(Get("ReplayController.slider.value")), 0.3f, 0.7f);

        Run("wait 7");

        // Seven more seconds reach the end, giving one line per phase, five in all. Each line's
        // last point has been filled rather than left at the origin.
        Assert.Equal("5", Get("ReplayController.point.Count"));
        for (int i = 0; i < 5; i++)
        {
            LineRenderer line = ((GameObject)Host.Value($"ReplayController.point[{i}]")).GetComponent<LineRenderer>();
            Assert.NotEqual(Vector3.zero, line.GetPosition(line.positionCount - 1));
        }
        // Camera 2 on a test-0 walk turns on the normal TUG camera. In the test-3 case below it
        // turns on the door camera instead.
        Run("call ReplayController.activateCamera 2");
        Assert.Equal("True", Get("ReplayController.cameraTugNormal.activeSelf"));
    }

    [Fact]
    public void A_door_walk_is_replayed_before_the_door_camera()
    {
        Calibrate();
        StartTest(3);
        Walk();
        // placePointFast lays down every line at once, so no wait is needed before counting the
        // five lines.
        Run("call MenuController.replay", "call ReplayController.placePointFast", "call ReplayController.activateCamera 2");

        Assert.Equal("5", Get("ReplayController.point.Count"));
        Assert.Equal("True", Get("ReplayController.cameraTugPorte.activeSelf"));
        Assert.Equal("False", Get("ReplayController.cameraTugNormal.activeSelf"));
    }
}

/// <summary>Courbe's measures on paths set by hand.</summary>
public class CurveRuleTests : SceneTest
{
    [Fact]
    public void A_path_crossing_zero_counts_both_triangles()
    {
        // From 0.1 to -0.1 over the first metre the path crosses zero at x = 0.5. That gives two
        // triangles of 0.5 × 0.1 / 2 = 0.025, then a 1 m by 0.1 m strip, 0.15 in all. A sway of
        // exactly 0.1 m never goes past the default band, so the comfort area and frequency are
        // both zero.
        Courbe courbe = CurveOf(new Vector3(0, 0, 0.1f), new Vector3(1, 0, -0.1f), new Vector3(2, 0, -0.1f));

        Assert.Equal(0.05f + 0.1f, courbe.getAire(), 4);
        Assert.Equal(0f, courbe.getAireConfort(), 4);
        Assert.Equal(0.1f, courbe.getAmpliMax(), 4);
        Assert.Equal(0, courbe.getFrequence());
    }

    [Fact]
    public void Only_the_part_outside_the_band_counts_and_each_exit_once()
    {
        // The band is two-sided: a path and its mirror image leave it by the same area.
        foreach (float side in new[] { 1f, -1f })
        {
            Courbe courbe = CurveOf(new Vector3(0, 0, 0), new Vector3(1, 0, 0.3f * side), new Vector3(2, 0, 0.3f * side), new Vector3(3, 0, 0), new Vector3(4, 0, 0.3f * side), new Vector3(5, 0, 0));

            // With the band at 0.1 m, the rise to 0.3 leaves the band at x = 1/3. Each sloped
            // metre therefore adds a triangle 2/3 long and 0.2 high, 0.2/3 each, four times. The
            // flat metre adds 1 × 0.2.
            Assert.Equal(0.2f + 4 * 0.2f / 3, courbe.getAireConfort(), 4);
            Assert.Equal(2, courbe.getFrequence());
            Assert.Equal(0.3f, courbe.getAmpliMax(), 4);
        }
    }

    [Fact]
    public void A_phase_turned_off_is_left_out()
    {
        Courbe courbe = CurveOf(new Vector3(0, 0, 0.2f), new Vector3(1, 0, 0.2f), new Vector3(2, 0, 0.2f));
        // For these zeros, every point of this short path has to fall in the phase that lever
        // switches.
        courbe.lever.isOn = false;

        Assert.Equal(0f, courbe.getAire());
        Assert.Equal(0, courbe.getFrequence());
    }
}
