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
}
