/*
 * Covers the scene's surroundings: the train world, the door, the trigger guards, thrown objects,
 * instruction audio, the start-up printout and menu navigation. WorldTests use a signed-in patient
 * and calibrate before starting test 2 or 3. DeviceTests run on a freshly loaded scene with no
 * sign-in.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : PatientTest
{
    [Fact]
    public void The_moving_train_passes_the_tunnel_and_the_terrain_follows()
    {
        Calibrate();
        StartTest(2);
        Assert.Equal("True", Get("SoundController.echoFilter.enabled"));
        Assert.Equal("(0.00, 0.00, 0.00)", Get("infiniteTerrain.transform.parent.position"));

        // Six seconds into test 2, the echo filter is off and the terrain's parent has moved 2500
        // along x.
        Run("wait 6");

        Assert.Equal("False", Get("SoundController.echoFilter.enabled"));
        Assert.Equal("(2500.00, 0.00, 0.00)", Get("infiniteTerrain.transform.parent.position"));
    }

    [Fact]
    public void The_door_opens_as_the_player_passes_and_closes_behind()
    {
        Calibrate();
        StartTest(3);
        // At 2 m the player is inside the door zone. With the head at 1.6 m, the body collider
        // sits at 0.8 m.
        Run("walk 0,1.6,0 1", "walk 2,1.6,0 1");
        Assert.Equal("True", Get("DoorController.doorAnimator.parameters[playerInZone]"));
        Assert.Equal("(2.00, 0.80, 0.00)", Get("BodyCollider.transform.localPosition"));

        // At 3.5 m the player has left the zone, so playerInZone goes back to false.
        Run("walk 3.5,1.6,0 1");

        Assert.Equal("False", Get("DoorController.doorAnimator.parameters[playerInZone]"));
    }

    [Fact]
    public void Other_colliders_leave_the_door_and_the_tunnel_alone()
    {
        // The trigger handlers are called by hand with the wrong colliders: the train is sent to
        // the door and the body to the tunnel. The door object is switched on first.
        Collider train = Script<MenuController>().train.GetComponent<Collider>();
        Collider body = SceneBuilder.head.parent.GetComponentInChildren<CapsuleCollider>();
        DoorController door = Script<MenuController>().DeactivateGM[0].GetComponent<DoorController>();
        TunnelController tunnel = Script<MenuController>().DeactivateGM[1].GetComponent<TunnelController>();
        door.gameObject.SetActive(true);

        door.OnTriggerEnter(train);
        tunnel.OnTriggerEnter(body);

        Assert.Equal("False", Get("DoorController.playerInZone"));
        Assert.Equal("False", Get("SoundController.echoFilter.enabled"));
    }
}

public class DeviceTests : SceneTest
{
    [Fact]
    public void A_thrown_object_leaves_with_the_controller_velocity_and_is_removed_later()
    {
        // The trigger is held for 0.5 s, then released with a controller velocity of 0,0,5. The
        // thrown body is expected to move at (5,0,0).
        Run("trigger down", "wait 0.5", "trigger up 0,0,5");

        Assert.Equal("(5.00, 0.00, 0.00)", Get("Rigidbody[1].velocity"));
        // After 15.1 s the lookup of Rigidbody[1] throws ArgumentException, because the object has
        // been removed.
        Run("wait 15.1");
        Assert.Throws<System.ArgumentException>(() => Get("Rigidbody[1].velocity"));
        Assert.Equal("(1.00, 0.75, 1.00)", Get("SteamVR_TestTrackedCamera.target.localScale"));
    }

    [Fact]
    public void Releasing_the_trigger_with_nothing_held_does_nothing()
    {
        // Counting the objects before and after shows that a release with nothing grabbed creates
        // nothing.
        int objects = Engine.sceneObjects.Count();

        Run("trigger up 0,0,5", "wait 0.1");

        Assert.Equal(objects, Engine.sceneObjects.Count());
        Assert.Equal("null", Get("SteamVR_TestThrow.joint"));
    }

    [Fact]
    public void The_instruction_clip_is_picked_by_test_name()
    {
        // The clip picked is the one whose name is the test name in lower case.
        Run("call ConsigneController.LancerConsigne TUGParkinson");

        Assert.Equal("tugparkinson", Get("ConsigneController.audio.clip.name"));
        Assert.Equal("True", Get("ConsigneController.audio.isPlaying"));
    }

    [Fact]
    public void The_encryption_check_is_printed_at_start_up()
    {
        // Console output is redirected only around Restart and restored in finally, so later tests
        // still write to the real console.
        TextWriter console = Console.Out;
        StringWriter printed = new StringWriter();
        Console.SetOut(printed);
        try { Restart(); }
        finally { Console.SetOut(console); }

        // The last printed line is the plain text. The line before it must decrypt to that same
        // text.
        string[] lines = printed.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
        Assert.Equal("Toujours7", lines[^1].Trim());
        Assert.Equal("Toujours7", TestChiffrage.DecryptString(lines[^2].Trim(), "<encryption-key>"));
    }

    [Fact]
    public void The_screens_follow_each_other_and_quit_ends_the_program()
    {
        Run("call MenuController.activateSignInMedecin");
        Assert.Equal("False", Get("MenuController.mainMenuMedecin.activeSelf"));
        SignIn();
        Run("call MenuController.activateSignInMenu");
        Assert.Equal("True", Get("MenuController.signInMenu.activeSelf"));
        Run("call MenuController.retourMainMenu2", "call MenuController.activeVisuGlobale");
        Assert.Equal("True", Get("MenuController.visuGlobale.activeSelf"));
        // In the global view, the right-hand panel's first button reads Rechercher.
        Assert.Equal("Rechercher", Script<MenuController>().pasPartieDroite.GetComponentInChildren<UnityEngine.UI.Button>().GetComponentInChildren<UnityEngine.UI.Text>().text);
        Run("call MenuController.deactiveVisuGlobale", "call MenuController.retourSignInMedecin");
        Assert.Equal("True", Get("MenuController.mainMenuMedecin.activeSelf"));
        Assert.Equal("False", Get("MenuController.mainMenu.activeSelf"));

        // quit only sets Engine.quitRequested, so the test process keeps running.
        Run("call MenuController.quit");

        Assert.True(Engine.quitRequested);
    }
}
