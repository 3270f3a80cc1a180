/*
 * Fires once when a tapped touch ends, or on the frame the left mouse button goes down.
 */
using UnityEngine;
public class PushControl : BaseControl
{
    public PushControl() { }

    protected override bool touchInputCondition(Touch t)
    {
        return t.tapCount >= 1 && t.phase == TouchPhase.Ended;
    }

    protected override bool mouseInputCondition()
    {
        return Input.GetMouseButtonDown(0);
    }
}
