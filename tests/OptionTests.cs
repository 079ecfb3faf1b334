/*
 * Checks the options screen. Change sets each slider and applies it, and the changes are then
 * confirmed with deactivateOptionMenuVal or cancelled with deactivateOptionMenuAnn. The tests
 * check where confirmed values end up: Courbe, ReplayController and TugControllerAuto. SoundTests
 * plays sounds and holds the space key through the same command runner, waiting real time between
 * steps.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class OptionTests : SceneTest
{
    /// <summary>
    /// Sensitivity is given in hundredths, so 25 reads back as 0.25 in TugControllerAuto.
    /// </summary>
    void Change(int frequency, int comfort, int colour, int sensitivity) => Run("call MenuController.activateOptionMenu",
        "set ViewOption.frequenceSlider.value " + frequency, "call ViewOption.updateFrequence",
        "set ViewOption.zoneConfortSlider.value " + comfort, "call ViewOption.updateConfort",
        "set ViewOption.couleurAller.value " + colour,
        "set ViewOption.sensiBarre.value " + sensitivity, "call ViewOption.setSensi");

    [Fact]
    public void Confirmed_options_are_used_and_cancel_restores_them()
    {
        // Frequency 60, comfort 5, colour index 7 and sensitivity 25. Once confirmed, colour 7 is
        // white in both Courbe and ReplayController.
        Change(60, 5, 7, 25);
        Run("call MenuController.deactivateOptionMenuVal");
        Assert.Equal("False", Get("MenuController.optionMenu.activeSelf"));
        Assert.Equal("5", Get("Courbe.confort"));
        Assert.Equal(Color.white.ToString(), Get("Courbe.colorGo"));

        // Different values are set and then cancelled, and every reading below still matches the
        // first, confirmed set.
        Change(10, 20, 2, 50);
        Run("call MenuController.deactivateOptionMenuAnn");

        Assert.Equal("60", Get("ViewOption.frequence"));
        Assert.Equal("5", Get("ViewOption.confort"));
        Assert.Equal("7", Get("ViewOption.couleurAller.value"));
        Assert.Equal("0.25", Get("TugControllerAuto.sensibilite"));
        Assert.Equal(Color.white.ToString(), Get("ReplayController.colorGo"));
    }

    [Fact]
    public void The_comfort_band_and_the_replay_rate_follow_the_confirmed_options()
    {
        // With the default band, the 0.2 m sway is 0.1 m outside over 2 m, giving 0.2 m². Comfort
        // 5 narrows the band to 0.05 m, giving 2 × 0.15 = 0.3 m². The same Courbe picks up the new
        // band without being rebuilt.
        Courbe courbe = CurveOf(new Vector3(0, 0, 0.2f), new Vector3(1, 0, 0.2f), new Vector3(2, 0, 0.2f));
        Assert.Equal(0.2f, courbe.getAireConfort(), 4);

        Change(60, 5, 0, 10);
        Run("call MenuController.deactivateOptionMenuVal", "call MenuController.replay");

        Assert.Equal(0.3f, courbe.getAireConfort(), 4);
        // The replay takes the confirmed frequency when it is opened.
        Assert.Equal("60", Get("ReplayController.frequence"));
    }
}

public class SoundTests : SceneTest
{
    [Fact]
    public void The_instruction_sound_test_plays_four_seconds_at_its_volume()
    {
        // Volume 0.8 is applied before playVraiTest C starts the tugclassique clip, and the button
        // shows the son sprite while the clip plays.
        Run("set AudioManager.audioConsigne.value 0.8", "call AudioManager.updateConsigne", "call AudioManager.playVraiTest C", "wait 0.1");
        Assert.Equal("tugclassique", Get("AudioManager.test.clip.name"));
        Assert.Equal("True", Get("AudioManager.test.isPlaying"));
        Assert.Equal("0.8", Get("AudioManager.test.volume"));
        Assert.Equal("son", Get("AudioManager.buttonCons.image.sprite.name"));

        // After four seconds the clip has stopped and the button is back to son2.
        Run("wait 4");

        Assert.Equal("False", Get("AudioManager.test.isPlaying"));
        Assert.Equal("son2", Get("AudioManager.buttonCons.image.sprite.name"));
    }

    [Fact]
    public async Task The_doctors_voice_passes_only_while_space_is_held()
    {
        // The voice source is muted until space is held. key Space 0.5 holds it for half a second,
        // and 0.1 s after release the source is muted again.
        Assert.Equal("True", Get("MenuController.audioCube.audioSource.mute"));
        Run("key Space 0.5");
        Assert.Equal("False", Get("MenuController.audioCube.audioSource.mute"));
        Run("wait 0.1");
        Assert.Equal("True", Get("MenuController.audioCube.audioSource.mute"));

        // Another microphone chosen in the options, not recording yet, holds no frame up.
        Task frames = Task.Run(() => Run("set ViewOption.listMicro.captionText.text Micro USB", "call ViewOption.setMicro", "key Space 0.5"));
        Assert.Same(frames, await Task.WhenAny(frames, Task.Delay(10000)));
        Assert.Equal("False", Get("MenuController.audioCube.audioSource.mute"));
    }
}
