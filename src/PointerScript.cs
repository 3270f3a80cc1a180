/*
 * Slides the object between points over about half a second, with x pinned to the world x of the
 * viewport fraction ViewportX. Each changePosition call stops any running slide and starts a new
 * one from the current position.
 */
using UnityEngine;
using System.Collections;

public class PointerScript : MonoBehaviour
{
    public float ViewportX;
            
    Vector3 startPosition, target;

    float x;

    void Awake()
    {
        x = Camera.main.ViewportToWorldPoint(new Vector3(ViewportX, 0f)).x;
    }

    IEnumerator SwitchPosition()
    {
        float t = 0f;

        while (t < 1f)
        {
            transform.position = Vector3.Lerp(startPosition, target, t);
            
            // Advancing t by 2 per second makes a slide last about 0.5 s.
            t += 2f * Time.deltaTime;

            yield return null;
        }
        transform.position = target;

        yield return null;
    }

    public void changePosition(Vector3 newPosition)
    {
        startPosition = transform.position;
        startPosition.x = x;

        target = newPosition;
        target.x = x;

        StopAllCoroutines();
        StartCoroutine(SwitchPosition());
    }

}
