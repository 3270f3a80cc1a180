/*
 * Shakes the camera with a decaying back-and-forth motion run as a coroutine, and keeps a linked
 * transform 20 units above it while shaking. The static shaking flag blocks a new CameraShake
 * while one runs; Reset stops the coroutine, clears the flag and puts the camera back at the fixed
 * default position. Instance is set in Awake, so the static calls need that to have run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraShakeScript : MonoBehaviour
{
    static Vector3 DefaultPosition = new Vector3(0, 0, -10);

    static float ProgressDecrease = 0.1f;

    public static CameraShakeScript Instance;

    public Transform linked;

    static bool shaking = false;

    Vector3 offset;
    bool reversal;
    float timing;


    public static void CameraShake(Vector3 offset, float timing, bool reversal=false)
    {
        if (shaking)
            return;

        Instance.offset = offset;
        Instance.timing = timing;
        Instance.reversal = reversal;
        Instance.StartCoroutine(Instance.Shake());
    }

    /// <summary>
    /// Stops the shake and clears shaking, so the next CameraShake runs.
    /// </summary>
    public static void Reset()
    {
        Instance.StopAllCoroutines();
        shaking = false;
        // Uses DefaultPosition, not the position Shake started from; linked stays where the last
        // frame put it.
        Instance.transform.position = DefaultPosition;
        return;
    }

    IEnumerator Shake()
    {
        Vector3 InitPos = transform.position;

        shaking = true;
        Vector3 start = reversal ? InitPos - offset : InitPos;
        Vector3 target = transform.position + offset;
        float progress = 1f;

        // With reversal the clock starts half a segment in, so the first swing out of InitPos -
        // offset begins mid-way.
        float time = reversal ? timing / 2 : 0;
        int count = 0;

        while (progress > 0)
        {
            time += Time.deltaTime;

            // Even segments ease out (-t²+2t) and odd segments ease in (t²), where t is
            // time/timing.
            if (count % 2 == 0)
                transform.position = start + (target - start) * (-Mathf.Pow((time / timing), 2) + 2 * (time / timing));
            else
                transform.position = start + (target - start) * Mathf.Pow((time / timing), 2);

            if (time >= timing)
            {
                // Each finished segment lowers progress by 0.1, so the loop ends after about ten
                // segments.
                progress -= ProgressDecrease;

                transform.position = target;
                if (!reversal)
                    target = start + (target - start) * (1f - Mathf.Pow(progress, 2)) * (count % 2);
                else
                    target = InitPos - offset * (count % 2 == 0 ? 1 : -1) * Mathf.Pow(progress, 2);
                start = transform.position;
                time = 0;
                count++;
            }

            linked.position = transform.position + new Vector3(0, 20, 0);
            yield return null;
        }
        shaking = false;

        yield return null;
    }

    void Awake()
    {
        Instance = this;
        // Overwrites the inspector value of linked; BackgroundPooler.Instance must already exist
        // when this Awake runs.
        linked = BackgroundPooler.Instance.backcam.transform;
    }
}
