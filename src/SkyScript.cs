/*
 * Singleton sky sprite whose colour switches between visible white and a red tint, either at once
 * or through a per-frame fade coroutine. ChangeSkyColor is the static entry point and does nothing
 * until OnCreate has set Instance. Fade progress t and direction toRed are kept between calls, so
 * a reversed fade picks up from the current colour.
 */
using UnityEngine;
using pelrarix;
using System.Collections;

public class SkyScript : RenderedObject 
{
    public static SkyScript Instance;
    private readonly Color end = new Color(1, .3f, .3f, 1f);
    private SpriteRenderer rend;

    public override void OnCreate()
    {
        base.OnCreate();
        Instance = this;
        rend = objectRenderer as SpriteRenderer;
    }

    public static void ChangeSkyColor(bool red, bool instant = false)
    {
        if (Instance == null)
            return;

        if (instant)
        {
            Instance.gameObject.SetActive(true);
            if (red)
            {
                Instance.rend.color = Instance.end;
            }
            else
            {
                Instance.rend.color = SpriteManagement.VisibleWhite;
            }
        }
        else
        {
            Instance.gameObject.SetActive(true);
            // A fade already running stops, and this one goes on from the colour it reached.
            Instance.StopAllCoroutines();
            // Example: a fade to red stopped at t = 0.3 is 30% red; reversing sets t = 0.7, and
            // lerping red to white at 0.7 gives that same colour.
            if (Instance.t > 0 && Instance.toRed != red)
                Instance.t = 1 - Instance.t;
            Instance.toRed = red;
            Instance.StartCoroutine(Instance.Fade());
        }
    }

    private float t = 0;
    private bool toRed = false;

    public IEnumerator Fade()
    {
        while (t < 1)
        {
            // t grows by frame time, so a full fade lasts about one second; it returns to 0 at the
            // end, so a later reversal starts from the full opposite colour.
            t += Time.deltaTime;
            if (toRed)
                rend.color = Color.Lerp(SpriteManagement.VisibleWhite, end, t);
            else
                rend.color = Color.Lerp(end, SpriteManagement.VisibleWhite, t);
            
            yield return null;
        }
        t = 0;
        yield return null;
    }
}
