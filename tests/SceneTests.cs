/*
 * Checks scene behaviour through the test helpers: the menu's frame rate and camera depth mode,
 * the head turning and sky scrolling over 50 frames, the two planes' delayed fly-over, and the
 * loading screen's staged messages. Each test starts from Game.Menu or Game.Play, then advances
 * the engine with Game.Run or EngineHost.Step before asserting.
 */
using UnityEngine;
using Xunit;

public class SceneTests
{
    [Fact]
    public void X1_X2_X3_X4_MenuSceneBehaviours()
    {
        Game.Menu();
        Transform head = Scenes.Find("Head");
        Game.Run("mouse 700 300", "frames 50");

        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal(DepthTextureMode.Depth, Game.Get<Camera>("Main Camera").depthTextureMode);
        Assert.InRange(head.eulerAngles.y, 10, 90);
        Assert.InRange(Game.Get<Renderer>("Sky").material.mainTextureOffset.x, 0.09f, 0.11f);

        Game.Play();
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void X5_PlanesFlyOverAfterAWaitAndStopLater()
    {
        // Hunger is switched off so the player survives thousands of steps of waiting.
        Game.Play().hungerSpeed = 0;
        Time.deltaTime = 1;
        foreach (string name in new[] { "Plane", "Plane1" })
        {
            Animation plane = Game.Get<Animation>(name);
            // One counter serves both loops for each plane, so the stop limit of 6002 includes the
            // steps spent waiting for the start.
            int frames = 0;
            while (!plane.isPlaying && frames++ < 4001)
            {
                EngineHost.Step();
            }
            Assert.Equal(name == "Plane" ? "test" : "test1", plane.playing);
            Assert.True(Game.Get<AudioSource>(name).enabled);
            while (plane.isPlaying && frames++ < 6002)
            {
                EngineHost.Step();
            }
            Assert.False(plane.isPlaying);
        }
    }

    [Fact]
    public void X6_LoadingKeepsItsScreenUntilThePlayerHasStarted()
    {
        Game.Menu();
        Game.Create();
        // Each empty Run moves loading one stage on, and three more frames must remove the Loading
        // object once a player exists.
        Game.Run("");

        Assert.Equal("Spawning loots...", Game.Text("Loading/LoadingText"));
        Game.Run("");
        Assert.Equal("Spawning player...", Game.Text("Loading/LoadingText"));
        Game.Run("frames 3");
        Assert.Null(Scenes.Find("Loading"));
        Assert.NotNull(PlayerController.Instance);
    }
}
