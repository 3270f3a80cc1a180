using UnityEngine;
using Xunit;

// Rules of src/ classes that the jobs rest on, driven by the engine stand-in's frame loop.
public class EngineRulesTests : GameTest
{

    [Fact]
    public void FullScreenSizingFollowsTheCamerasOrthographicSize()
    {
        Host.SetScreen(1920, 1080);
        var cam = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        cam.GetComponent<Camera>().orthographicSize = 5f;
        var bg = new GameObject("bg", typeof(SpriteRenderer));
        var renderer = bg.GetComponent<SpriteRenderer>();
        renderer.sprite = Sprite.Create(new Texture2D(200, 100), new Rect(0, 0, 200, 100), Vector2.zero);

        SpriteManagement.ResizeToFullScreen(bg.transform, renderer);

        // 10 world units high, 10 * 16/9 wide, over a 2 x 1 unit sprite.
        Assert.Equal(8.889f, bg.transform.localScale.x, 3);
        Assert.Equal(10f, bg.transform.localScale.y, 3);
    }

    [Fact]
    public void RotatingObjectTurnsItsSpeedPerSecondFromItsStartAngle()
    {
        var spinner = Build(() =>
        {
            var g = Make("Propeller", typeof(RotatingObject));
            g.transform.rotation = Quaternion.Euler(0, 0, 30);
            g.GetComponent<RotatingObject>().speed = -90;
            return g;
        });

        Host.Run(1f, 1f / 30);
        Assert.Equal(300f, spinner.transform.eulerAngles.z, 2);
        // Longer frames turn it further each, not faster per second.
        Host.Run(0.5f, 0.125f);
        Assert.Equal(255f, spinner.transform.eulerAngles.z, 2);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void PulsatingObjectSwingsBetweenItsScaleAndTheTargetThroughChainedTweens()
    {
        var star = Build(() =>
        {
            var g = Make("Star", typeof(PulsatingObject));
            var pulse = g.GetComponent<PulsatingObject>();
            pulse.scaleTarget = 1.5f;
            pulse.duration = 0.5f;
            return g.transform;
        });

        // The first Update starts the tween; each tween takes 4 frames of 0.125 s.
        Host.Run(0.625f, 0.125f);
        Assert.Equal(1.5f, star.localScale.x, 4);
        Host.Run(0.25f, 0.125f);
        Assert.Equal(1.25f, star.localScale.x, 4);
        Host.Run(0.25f, 0.125f);
        Assert.Equal(1f, star.localScale.x, 4);
        // Back at its own scale it grows again, and so on.
        Host.Run(0.375f, 0.125f);
        Assert.Equal(1.375f, star.localScale.x, 4);
        Assert.Equal(1.375f, star.localScale.y, 4);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void DelayedDestructionObjectOutlivesOtherLoadsAndGoesItsDelayAfterItsLevelLoads()
    {
        var overlay = Build(() =>
        {
            Make("Timers", typeof(TimerManager));
            var d = Make("Overlay", typeof(DelayedDestructionObject)).GetComponent<DelayedDestructionObject>();
            d.toDestroyLevel = 2;
            d.delay = 1f;
            return d.gameObject;
        });

        LoadableObjectManager.LoadLevel(1);
        Host.Run(2f);
        Assert.True(overlay != null);

        // OnLevelWasLoaded starts a Timer that TimerManager steps from the next frame.
        LoadableObjectManager.LoadLevel(2);
        Host.Run(0.9f);
        Assert.True(overlay != null);
        Host.Run(0.2f);
        Assert.True(overlay == null);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SpeedRampStartsHalfASecondAfterGameStartAndStepsEachIntervalUpToItsCap()
    {
        var ramp = Build(() =>
        {
            Make("Timers", typeof(TimerManager));
            var s = Make("Speed", typeof(ProgressiveSpeedScript)).GetComponent<ProgressiveSpeedScript>();
            s.increaseInterval = 1f;
            s.increaseStep = 0.25f;
            s.maxSpeedBoost = 1.6f;
            s.maxSpawnBoost = 3f;
            return s;
        });

        LoadableObjectManager.GameStart();
        // Invoke("SetTimer", 0.5) then a repeating 1 s Timer: the first step comes at 1.5 s.
        Host.Run(1.4f, 0.1f);
        Assert.Equal(1f, ramp.CurrentSpeed);
        Host.Run(0.2f, 0.1f);
        Assert.Equal(1.25f, ramp.CurrentSpeed, 4);
        Assert.Equal(1.25f, ramp.GetSpeedModifier(ProgressiveSpeedScript.UnitGroup.Enemy), 4);
        Host.Run(3f, 0.1f);
        Assert.Equal(1.6f, ramp.CurrentSpeed, 4);
        Assert.Equal(3f, ramp.GetSpawnModifier(), 4);
        Assert.Empty(Host.Exceptions);
    }
}
