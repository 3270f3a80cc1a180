/*
 * Recognises a drag that starts on this control and ends on one of four target circles around the
 * start point. A touch for which isTouched holds and whose phase is Began is claimed; when there
 * are no touches, a left-button press is claimed instead. The start point is stored and BonusInfo
 * is shown there. While the pointer moves, InCircle maps it to a circle index that
 * BonusInfo.SetScaled receives. On release over a circle, action is called. reset drops the claim,
 * and Result reports the chosen circle as 1 to 4, or 0 for none.
 */
using UnityEngine;

public class BonusControl : BaseControl
{
    /// <summary>
    /// These are world-space offsets from the start point, 2 units below, above, left and right.
    /// Their order sets the index InCircle returns.
    /// </summary>
    public static Vector3[] CirclePositions = new Vector3[]
    {
        new Vector3(0, -2E+00f, 0),new Vector3(0, 2E+00f, 0),new Vector3(-2E+00f, 0, 0),new Vector3(2E+00f, 0, 0)
    };

    /// <summary>
    /// Adjacent centres are about 2.83 apart, so with radius 0.7 no two circles overlap and at most
    /// one can hold the pointer. Example: start at world (0,0) and pointer at (0.3,1.8) gives a
    /// distance of about 0.36 to (0,2), so the index is 1 and Result is 2.
    /// </summary>
    private static float radius = 0.7f;
    private Vector3 touchPos;
    private Vector2 startPos;
    // The bonus finger is kept in BonusInterface, where the fire and release controls read it to
    // skip that finger.
    private int trackedId { get { return BonusInterface.Instance.TrackedId; } set { BonusInterface.Instance.TrackedId = value; } }
    private int alignment = -1;
    private bool ended;

    public int Result
    {
        get { return alignment + 1; }
    }

    public void reset()
    {
        BonusInfo.Instance.HideInfo();
        trackedId = -1;
        alignment = -1;
        ended = false;
    }

    public int InCircle(Vector2 input)
    {
        Vector3 worldPos = Camera.main.ScreenToWorldPoint(input);
        Vector3 worldStart = Camera.main.ScreenToWorldPoint(startPos);

    
        // Both points go through the main camera, so the circles follow the start point's world
        // position and only x and y are measured.
        for (int i = 0; i < CirclePositions.Length; i++)
            if (Get2DDist(worldPos, worldStart + CirclePositions[i]) < radius)
                return i;

        return -1;
    }

    public float Get2DDist(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));
    }

    void Update()
    {
        // A finished gesture keeps its finger for the frame it ended in, so controls updated
        // after this one still skip it; it is let go here, on the next frame.
        if (ended)
            reset();

        if (!Active)
            return;

        if (Input.touchCount > 0)
        {
            Touch tracked = new Touch();

            if (trackedId == -1)
            {
                bool started = false;

                foreach (Touch t in Input.touches)
                    if (isTouched(t.position) && t.phase == TouchPhase.Began)
                    {
                        startPos = t.position;
                        tracked = t;
                        started = true;
                        BonusInfo.Instance.ShowInfo(Camera.main.ScreenToWorldPoint(t.position));
                        break;
                    }

                // With no Began touch on the control this frame, nothing is claimed. On the frame
                // a touch is claimed, its movement is not read yet.
                if (!started)
                    return;

                trackedId = tracked.fingerId;
            }
            else
            {
                foreach (Touch t in Input.touches)
                    if (t.fingerId == trackedId)
                    {
                        if (t.phase == TouchPhase.Canceled)
                            reset();
                        else if (t.phase == TouchPhase.Moved)
                        {
                            alignment = InCircle(t.position);
                            BonusInfo.Instance.SetScaled(alignment);
                        }
                        else if (t.phase == TouchPhase.Ended)
                        {
                            if (alignment != -1)
                                action();
                            ended = true;
                            return;
                        }
                        
                        // Other phases, such as Stationary, leave the last alignment in place, so
                        // a finger that stops over a circle still counts when it lifts.
                        return;
                    }

                // If the tracked finger is no longer among the touches, the gesture is dropped and
                // action is not called.
                reset();
            }
        }
        else
        {
            if (trackedId == -1 && Input.GetMouseButtonDown(0) && isTouched(Input.mousePosition))
            {
                // The value 1 marks the mouse as the tracked pointer. This branch runs only on
                // frames with no touches.
                trackedId = 1;
                startPos = Input.mousePosition;
                BonusInfo.Instance.ShowInfo(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            }
            else if (trackedId == 1)
                if (Input.GetMouseButton(0))
                {
                    alignment = InCircle(Input.mousePosition);
                    BonusInfo.Instance.SetScaled(alignment);
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    // Releasing the button outside every circle leaves alignment at -1, so nothing
                    // fires.
                    if (alignment != -1)
                    {
                        Debug.Log(alignment);
                        action();
                    }

                    ended = true;
                }
        }

    }
}
