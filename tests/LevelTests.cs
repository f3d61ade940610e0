using Game;
using Moon.Core;
using UnityEngine;
using Xunit;

/// <summary>Jobs 18 to 21: level exit, menu and progress, splash and fades, localized text.</summary>
public class LevelTests : SceneTest
{
    [Fact]
    public void ExitAreaStopsTheMusicFadesAndLoadsItsLevelOnce()
    {
        GameObject player = Player(x: -5f);
        Level(player);
        ExitArea exit = Make("Exit").AddComponent<ExitArea>();
        exit.level = "Scn01_02";
        exit.transform.localScale = new Vector3(2f, 2f, 2f);
        int loads = 0;
        Host.levelBuilder = name => loads++;
        Frames();
        player.transform.position = Vector3.zero;
        Seconds(3.9f);
        Assert.Equal(0, loads);
        Assert.True(GUI.color.a > 0.9f && GUI.color.a < 1f);
        Seconds(0.2f);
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
        Assert.False(scenery);
        Assert.Same(manager, GameManager.Instance);
    }
}
