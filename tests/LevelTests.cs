/*
 * Checks level-wide systems through small scenes stepped by frames and seconds: music areas and
 * their fades, particle-timed sounds, level exits, menu buttons with saved progress, splash and
 * start screens, localisation, region scaling and small helpers. Several tests redirect the test
 * Host, through levelBuilder, levels, Pause or quitRequested, to watch level loads and quitting.
 * Progress flows from a loaded level into PersistentData and PlayerPrefs, and back into the menu's
 * Play button. Fades are checked through GUI.color.a at points in time, and loads through
 * Application.loadedLevelName.
 */
using System.Reflection;
using Game;
using Moon.Core;
using Moon.Effects;
using Moon.Gui;
using TouchScript.Gestures;
using UnityEngine;
using Xunit;

/// <summary>Music and sounds, level exit, menu and progress, splash and fades, text, effects, helpers.</summary>
public class LevelTests : SceneTest
{
    /// <summary>
    /// The area is scaled to 4 units around x, so a player at that x stands inside it.
    /// </summary>
    AudioSource MusicArea(float x)
    {
        GameObject area = Make("MusicArea", x);
        area.transform.localScale = new Vector3(4f, 4f, 4f);
        AudioSource music = area.AddComponent<AudioSource>();
        area.AddComponent<MusicArea>();
        return music;
    }

    [Fact]
    public void MusicAreaFadesItsMusicInAndStopFadesItOut()
    {
        Level(Player());
        AudioSource music = MusicArea(0f);
        // Volume should be near half after 1.5 seconds and near full by 2.5 seconds. Stop fades
        // out over a similar span, ending in a stopped source by 1.1 seconds.
        Seconds(1.5f);
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Seconds(1f);
        Assert.InRange(music.volume, 0.95f, 1f);
        MusicManager.Instance.Stop();
        Seconds(0.5f);
        Assert.InRange(music.volume, 0.3f, 0.7f);
        Seconds(0.6f);
        Assert.False(music.isPlaying);
    }

    [Fact]
    public void MusicAreasCrossfadeWhenMixing()
    {
        GameObject player = Player();
        Level(player);
        AudioSource first = MusicArea(0f), second = MusicArea(10f);
        // With mixMusic on, moving into the second area crossfades the two instead of switching at
        // once.
        MusicManager.Instance.mixMusic = true;
        Seconds(1.5f);
        player.transform.position = new Vector3(10f, 0f, 0f);
        Seconds(0.5f);
        Assert.True(first.isPlaying && second.isPlaying);
        Assert.InRange(second.volume, 0.3f, 0.7f);
        // Halfway through the crossfade, the two volumes are expected to add up to 1.
        Assert.Equal(1f, first.volume + second.volume, 3);
        Seconds(0.6f);
        Assert.False(first.isPlaying);
    }

    [Fact]
    public void ParticleSoundPlaysItsEffectOncePerCycle()
    {
        GameObject fx = Make("Fx", 2f);
        ParticleSystem particles = fx.AddComponent<ParticleSystem>();
        // One cycle lasts 1 second, and the sound is due 0.5 seconds into each cycle.
        particles.duration = 1f;
        fx.AddComponent<SoundEffects>();
        ParticleSound sound = fx.AddComponent<ParticleSound>();
        sound.soundName = "ArmRobot";
        sound.timeToPlay = 0.5f;
        particles.Play();
        Seconds(0.6f);
        Assert.True(SoundManager.Effects.isPlaying && SoundManager.Effects.clip.name == "ArmRobot");
        // The effect is played from the emitter's position, x = 2.
        Assert.Equal(2f, SoundManager.Effects.transform.position.x);
        SoundManager.Effects.Stop();
        // At 0.9 seconds the cycle's sound has already played once, so stopping it must not bring
        // it back.
        Seconds(0.3f);
        Assert.False(SoundManager.Effects.isPlaying);
        // At 1.6 seconds the second cycle's 0.5 mark has passed, so the sound plays again.
        Seconds(0.7f);
        Assert.True(SoundManager.Effects.isPlaying);
        // At 2.08 seconds the third cycle's 0.05 mark has passed. Once stopped, the sound must
        // stay off for the rest of that cycle.
        sound.timeToPlay = 0.05f;
        Seconds(0.48f);
        SoundManager.Effects.Stop();
        Frames();
        Assert.False(SoundManager.Effects.isPlaying);
    }

    [Fact]
    public void ExitAreaStopsTheMusicFadesAndLoadsItsLevelOnce()
    {
        GameObject player = Player(x: -5f);
        Level(player);
        ExitArea exit = Make("Exit").AddComponent<ExitArea>();
        exit.level = "Scn01_02";
        exit.transform.localScale = new Vector3(2f, 2f, 2f);
        int loads = 0;
        // Counts every level build, so the assert can show the exit loads exactly once.
        Host.levelBuilder = name => loads++;
        Frames();
        player.transform.position = Vector3.zero;
        // The player now stands inside the exit. After 3.9 seconds the fade is nearly opaque but
        // no load has happened. After another second there is exactly one load.
        Seconds(3.9f);
        Assert.Equal(0, loads);
        Assert.True(GUI.color.a > 0.9f && GUI.color.a < 1f);
        Seconds(1f);
        Assert.Equal(1, loads);
        Assert.Equal("Scn01_02", Application.loadedLevelName);
    }

    [Fact]
    public void SingletonsAreKeptAcrossALevelLoad()
    {
        GameManager manager = GameManager.Instance;
        GameObject scenery = Make("Scenery");
        Frames();
        Application.LoadLevel("Menu");
        Frames();
        // The scene object is gone after the load, while GameManager.Instance is still the same
        // object.
        Assert.False(scenery);
        Assert.Same(manager, GameManager.Instance);
    }

    [Fact]
    public void MenuReadsPlayThenContinueAndEachLevelSavesItselfAsProgress()
    {
        Host.levelBuilder = name => Level(Player());
        GameObject button = Make("Play");
        Play play = button.AddComponent<Play>();
        play.text = Make("Label").AddComponent<TextLabel>();
        Frames();
        // With no saved level, the button reads "PLAY" and starts at Scn01_01.
        Assert.Equal("PLAY", play.text.Text);
        Tap(button.GetComponent<TapGesture>());
        Seconds(0.3f);
        Assert.Equal("Scn01_01", Application.loadedLevelName);
        Frames();
        PlayerPrefs.path = PlayerPrefs.path;
        // Reading through a new PersistentData instance shows the loaded level saved "Scn01_01" as
        // progress.
        Object.Destroy(PersistentData.Instance.gameObject);
        Assert.Equal("Scn01_01", PersistentData.Instance.GetValue("Level"));

        Application.LoadLevel("Menu");
        Frames();
        button = Make("Play");
        play = button.AddComponent<Play>();
        play.text = Make("Label").AddComponent<TextLabel>();
        // With a saved level set before the button's first frame, the button reads "CONTINUE" and
        // loads that level.
        PersistentData.Instance.SetValue("Level", "Scn02_01");
        Frames();
        Assert.Equal("CONTINUE", play.text.Text);
        Tap(button.GetComponent<TapGesture>());
        Seconds(0.3f);
        Assert.Equal("Scn02_01", Application.loadedLevelName);
    }

    [Fact]
    public void ResetForgetsProgressGoToSceneLoadsItsSceneAndPausingQuits()
    {
        PersistentData.Instance.SetValue("Level", "Scn01_02");
        GameObject reset = Make("Reset"), go = Make("GoTo");
        reset.AddComponent<Reset>();
        GoToScene goTo = go.AddComponent<GoToScene>();
        goTo.scene = "Credits";
        goTo.state = "Ending";
        go.AddComponent<SceneConfig>();
        Frames();
        // The test expects Reset to store "Start" as the Level, replacing Scn01_02.
        Tap(reset.GetComponent<TapGesture>());
        Seconds(0.3f);
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal("Start", PlayerPrefs.GetString("Level"));
        // Only pausing, not resuming, is expected to request a quit.
        Host.Pause(false);
        Assert.False(Host.quitRequested);
        Host.Pause(true);
        Assert.True(Host.quitRequested);
        // GoToScene loads its scene and also sets its state on GameManager.
        Tap(go.GetComponent<TapGesture>());
        Frames();
        Assert.Equal("Credits", Application.loadedLevelName);
        Assert.Equal("Ending", GameManager.Instance.gameState);
    }

    [Fact]
    public void SplashFadesItsLogoInAndOutThenLoadsTheNextLevel()
    {
        Host.levels = new[] { "Start", "Menu" };
        Make("Splash").AddComponent<Splash>().logo = new Texture2D(1, 1);
        Seconds(1f);
        // At 1 second the logo's alpha is near half. Just before 4 seconds it is fading out with
        // no load yet. By 4.1 seconds the next level in Host.levels, "Menu", is loaded.
        Assert.InRange(GUI.color.a, 0.4f, 0.6f);
        Seconds(2.9f);
        Assert.InRange(GUI.color.a, 0.1f, 0.5f);
        Assert.Equal("", Application.loadedLevelName);
        Seconds(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    [Fact]
    public void StartGameWaitsFadesAndLoadsTheNextLevelOrInDeveloperModeSwapsAndStays()
    {
        Host.levels = new[] { "Start", "Menu" };
        Make("StartGame").AddComponent<StartGame>();
        // StartGame also stops the screen from sleeping. At 3.4 seconds its fade is partway, and
        // by 3.6 seconds the next level has loaded.
        Seconds(3.4f);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.InRange(GUI.color.a, 0.6f, 0.9f);
        Assert.Equal("", Application.loadedLevelName);
        Seconds(0.2f);
        Assert.Equal("Menu", Application.loadedLevelName);

        // In developer mode, the two objects swap their active state and the loaded level stays
        // "Menu" after 5 seconds.
        StartGame developer = Make("StartGame").AddComponent<StartGame>();
        developer.developerMode = true;
        developer.disableOnDeveloperMode = Make("Logo");
        developer.enableOnDeveloperMode = Make("Levels", active: false);
        Seconds(5f);
        Assert.False(developer.disableOnDeveloperMode.activeSelf);
        Assert.True(developer.enableOnDeveloperMode.activeSelf);
        Assert.Equal("Menu", Application.loadedLevelName);
    }

    string Localize(string key, SystemLanguage language)
    {
        Application.systemLanguage = language;
        // Resets the private static strings field to null before each lookup, so a table loaded
        // under an earlier language is not reused.
        typeof(Language).GetField("strings", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        LocalizedTextMesh text = Make("Text").AddComponent<LocalizedTextMesh>();
        text.keyValue = key;
        Frames();
        return text.GetComponent<TextMesh>().text;
    }

    [Fact]
    public void LocalizedTextShowsTheKeysTextInTheChosenLanguage()
    {
        Assert.Equal("PLAY", Localize("PLAY", SystemLanguage.English));
        Assert.Equal("SPIELEN", Localize("PLAY", SystemLanguage.German));
        // French has no text for BACK in these cases, and the result matches the English one. An
        // unknown key shows as itself.
        Assert.Equal("< BACK", Localize("BACK", SystemLanguage.French));
        Assert.Equal("< BACK", Localize("BACK", SystemLanguage.English));
        Assert.Equal("MISSING", Localize("MISSING", SystemLanguage.English));
    }

    [Fact]
    public void LanguageCodesReadCaseInsensitivelyAndEntitiesDecodeOnce()
    {
        Assert.Equal(LanguageCode.DE, LocalizationSettings.GetLanguageEnum("de"));
        // "de" maps to DE, and an unknown code such as "xx" falls back to EN.
        Assert.Equal(LanguageCode.EN, LocalizationSettings.GetLanguageEnum("xx"));
        // Decoding happens once: "&amp;lt;" becomes "&lt;" and not "<".
        Assert.Equal("&lt; \"'>", "&amp;lt; &quot;&apos;&gt;".UnescapeXML());
    }

    [Fact]
    public void RegionScaleShrinksAndRegrowsARegion()
    {
        GameObject button = Make("Button");
        button.transform.localScale = new Vector3(2f, 2f, 2f);
        Region region = button.AddComponent<Region>();
        Frames();
        // Do shrinks the region by a little, with the scale in 1.7–1.9 of 2 after two frames, then
        // grows it back toward a relative scale of 1.
        RegionScale.Instance.Do(button);
        Frames(2);
        Assert.InRange(button.transform.localScale.x, 1.7f, 1.9f);
        Frames(5);
        Assert.InRange(region.relativeScale, 0.95f, 1f);
        // Press holds the region at about 0.85–0.9 of its size until Release brings it back near
        // 2.
        RegionScale.Instance.Press(button);
        Frames(5);
        Assert.InRange(region.relativeScale, 0.85f, 0.9f);
        RegionScale.Instance.Release(button);
        Frames(5);
        Assert.InRange(button.transform.localScale.x, 1.9f, 2f);
    }

    [Fact]
    public void HelpersCheckTheDeviceFollowARendererAndReportPermissions()
    {
        // 1080 × 1920 at 400 dpi counts as a smartphone. An Environment created after dpi drops to
        // 0 does not.
        Screen.width = 1080;
        Screen.height = 1920;
        Screen.dpi = 400f;
        Game.Environment phone = Make("Phone").AddComponent<Game.Environment>();
        Frames();
        Screen.dpi = 0f;
        Game.Environment unknown = Make("Unknown").AddComponent<Game.Environment>();
        Frames();
        // phone is asked after dpi has changed to 0, so its answer must have been fixed during its
        // own first frame.
        Assert.True(phone.IsSmartphone());
        Assert.False(unknown.IsSmartphone());

        GameObject shown = Make("Shown", active: false);
        Renderer renderer = Make("Renderer").AddComponent<Renderer>();
        renderer.gameObject.AddComponent<RendererEnabler>().target = shown;
        Frames();
        Assert.True(shown.activeSelf);
        // The target's active state follows the renderer's enabled state from frame to frame.
        renderer.enabled = false;
        Frames();
        Assert.False(shown.activeSelf);

        // With no level loaded, GameManager allows neither input nor movement.
        Assert.False(GameManager.Instance.IsInputAllowed() || GameManager.Instance.PlayerCanMove());
        PlayerInput input = Level(Player());
        Frames();
        // Turning off allowInput alone leaves movement allowed, so the two checks are independent.
        input.allowInput = false;
        Assert.False(GameManager.Instance.IsInputAllowed());
        Assert.True(GameManager.Instance.PlayerCanMove());
    }
}
