/*
 * Stretches an intro logo and its background to the screen ratio. It plays a one-time shrink of
 * the logo from seven times its target size down to that size. When the main menu loads, it
 * rescales both and hides them 1.1 seconds later.
 */
using UnityEngine;
using System.Collections;
using Facebook.Unity;

public class IntroVideo : PersistentObject
{
    private bool inited;
    public GameObject background;
    private Vector3 targetScale;
    private bool rescale;

    private static Vector2 scaleLimits = new Vector2(7.0f, 1.0f);

    /// <summary>
    /// The first call starts the shrink coroutine; later calls only reapply the scale when
    /// OnLevelWasLoaded has set rescale.
    /// </summary>
    public void scale()
    {
        if (!inited)
        {
            inited = true;
            targetScale = new Vector3(ScreenInfo.relation, 1.0f, 1.0f);
            transform.localScale = targetScale;
            background.transform.localScale = targetScale;
            StartCoroutine("ScaleLogo");
        }
        else if (rescale)
        {
            rescale = false;
            targetScale = new Vector3(ScreenInfo.relation, 1.0f, 1.0f);
            transform.localScale = targetScale;
            background.transform.localScale = targetScale;
        }
    }

    private IEnumerator ScaleLogo()
    {
        float timeCount = 0;
        while (timeCount < 1)
        {
            // timeCount reaches 1 after 1.25 seconds, and the factor falls as 7 - 6t², so at t =
            // 0.5 it is 5.5 and at t = 1 it is 1.
            timeCount += Time.deltaTime * 0.8f;
            transform.localScale = targetScale * (scaleLimits.x - timeCount*timeCount*(scaleLimits.x - scaleLimits.y));
            yield return null;
        }
        transform.localScale = targetScale;
        yield return null;
    }

    void Disable()
    {
        gameObject.SetActive(false);
        background.SetActive(false);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == (int)LoadableObjectManager.SceneType.MainMenu)
        {
            rescale = true;
            scale();
            Invoke("Disable", 1.1f);
        }
    }
}
