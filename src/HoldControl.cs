/*
 * Fires every frame a touch is held or moved, or while the left mouse button is down.
 */
using UnityEngine;
public class HoldControl : BaseControl
{
    public HoldControl() { }

    protected override bool touchInputCondition(Touch t)
    {
        return t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary;
    }

    protected override bool mouseInputCondition()
    {
        return Input.GetMouseButton(0);
    }
}
