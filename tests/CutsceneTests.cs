/*
 * Drives Commander cutscene scripts through a scene and checks the effect of each command after a
 * set number of frames or seconds. Script builds a Commander with one actor, one inactive top and
 * bottom avatar, one label, an inactive pan camera and the given target objects, so that numeric
 * arguments in the commands index into those arrays. The first test steps through a long script in
 * phases split by its WaitTime and WaitTouch commands. The other two check the WaitState timing
 * and the HALT and HALT2 endings.
 */
using System.Globalization;
using Game;
using Moon.Gui;
using UnityEngine;
using Xunit;

/// <summary>Cutscene scripts.</summary>
public class CutsceneTests : SceneTest
{
    /// <summary>
    /// Every command index refers to these arrays: "Actor 0" picks actor, and "SetTrue Open 0",
    /// "Enable 1" or "Align 0" pick targets[0], targets[1] and so on.
    /// </summary>
    Commander Script(GameObject actor, GameObject[] targets, params string[] commands)
    {
        Commander commander = Make("Commander").AddComponent<Commander>();
        commander.actors = new[] { actor };
        commander.avatarsTop = new[] { Make("AvatarTop", active: false) };
        commander.avatarsBottom = new[] { Make("AvatarBottom", active: false) };
        commander.targets = targets;
        commander.labels = new[] { Make("Label").AddComponent<TextLabel>() };
        commander.parallaxCamera = Make("Camera", active: false).AddComponent<CameraPan>();
        commander.commands = commands;
        return commander;
    }

    [Fact]
    public void ScriptRunsEachCommandInTurnWaitingWhereTold()
    {
        GameObject player = Player();
        PlayerInput input = Level(player);
        GameObject door = Make("Door", 3f, 0f, 2f), hidden = Make("Hidden", active: false), shown = Make("Shown");
        door.AddComponent<Animator>();
        // Registers a clip under "Theme" so that the script's "Play Theme" command has music to
        // start.
        SoundManager.connections["Theme"] = new AudioClip();
        // WaitTime 1 and WaitTouch split the script into three phases. The "REM note" and empty
        // lines sit inside the second phase, so the asserts after it also show that the script
        // steps past them.
        Commander commander = Script(player, new[] { door, hidden, shown },
            "Actor 0", "Say Hello", "DisableInput", "DisableMove", "WaitTime 1",
            "Move 0", "Run", "Trigger Jump", "SetTrue Open 0", "SetTrigger Shake 0", "Enable 1", "Disable 2",
            "SetGameState Intro", "Align 0", "CameraFollow 0", "Play Theme", "PlayFX ButtonPanel", "REM note", "",
            "AllowInput", "AllowMove", "WaitTouch",
            "CameraClear", "SetFalse Open 0", "Walk", "StopMusic", "FadeToBlack", "FadeFromBlack", "LoadScene Menu");
        Frames(5);
        Assert.Equal("Hello", commander.labels[0].Text);
        Assert.True(commander.avatarsTop[0].activeSelf && commander.avatarsBottom[0].activeSelf);
        Assert.False(input.allowInput || input.movePlayer);
        // At 0.9 seconds the WaitTime 1 has not run out, so Run, the first flag set after it, must
        // still be false.
        Seconds(0.9f);
        Assert.False(Param(player, "Run"));

        Frames(30);
        // Move 0 turns the player toward the door at x = 3. Align 0 copies the door's z of 2 onto
        // the player, which the next asserts check.
        Assert.Equal(3f, Direction(player), 3);
        Assert.True(Param(player, "Run") && Param(player, "Jump") && Param(door, "Open") && Param(door, "Shake"));
        Assert.True(hidden.activeSelf && !shown.activeSelf);
        Assert.Equal("Intro", GameManager.Instance.gameState);
        Assert.Equal(2f, player.transform.position.z, 3);
        Assert.Same(door, commander.parallaxCamera.specialTarget);
        Assert.True(SoundManager.Music.isPlaying);
        Assert.Equal("ButtonPanel", SoundManager.Effects.clip.name);
        Assert.True(input.allowInput && input.movePlayer);

        // The script now rests on WaitTouch, and this press lets the rest of the commands run.
        Host.PressMouseButton(0);
        Frames(8);
        Assert.Null(commander.parallaxCamera.specialTarget);
        Assert.False(Param(door, "Open") || Param(player, "Run") || SoundManager.Music.isPlaying);
        // LoadScene follows FadeToBlack and FadeFromBlack, so after 8 frames the scene must not
        // have changed yet. It has changed after another 1.1 seconds.
        Assert.NotEqual("Menu", Application.loadedLevelName);
        Seconds(1.1f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void WaitStateCountsOnlyWhileTheActorStaysInTheStateAndHaltRewinds()
    {
        // German culture uses a comma as the decimal sign, so the script has to read "0.5" the
        // same way under any culture.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        GameObject player = Player();
        Level(player);
        Animator animator = player.GetComponent<Animator>();
        Commander commander = Script(player, new GameObject[0], "Actor 0", "WaitState Idle 1", "WaitState Idle 0.5", "Say Done", "HALT");
        Seconds(0.6f);
        // The first 0.6 seconds are spent outside Idle and must not count toward the first wait.
        animator.Play("Idle");
        Seconds(1.2f);
        // After 1.2 seconds in Idle, the 1-second wait is done and the 0.5-second wait has run for
        // only 0.2 seconds.
        Assert.Equal("", commander.labels[0].Text);
        // One frame in Walk restarts the count. Without the restart, 0.2 + 0.4 = 0.6 seconds would
        // already exceed 0.5 at the next assert.
        animator.Play("Walk");
        Frames();
        animator.Play("Idle");
        Seconds(0.4f);
        Assert.Equal("", commander.labels[0].Text);
        // 0.4 + 0.2 = 0.6 seconds in Idle after the restart passes 0.5, so "Done" appears.
        Seconds(0.2f);
        Assert.Equal("Done", commander.labels[0].Text);
        Frames();
        Assert.False(commander.enabled);

        commander.labels[0].Text = "";
        // Re-enabling after HALT starts the script from its first command. 1 + 0.5 = 1.5 seconds
        // in Idle fits inside 1.7 seconds, so "Done" is shown again.
        commander.enabled = true;
        Seconds(1.7f);
        Assert.Equal("Done", commander.labels[0].Text);
    }

    [Fact]
    public void Halt2DeactivatesTheCommander()
    {
        GameObject player = Player();
        Level(player);
        // HALT2 differs from HALT in that it also deactivates the commander's GameObject.
        Commander commander = Script(player, new GameObject[0], "HALT2");
        Frames();
        Assert.False(commander.gameObject.activeSelf || commander.enabled);
    }
}
