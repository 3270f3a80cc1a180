/*
 * Registers a control placed at a viewport point, placed again on Awake and scene load. It
 * responds only on the frame a touch or left mouse press begins.
 */
using UnityEngine;

public class ViewportInputBeganControl : BaseControl {
    public Vector3 ViewportCoords;
    void Awake()
    {
        Storage.ControlManager.Add(this);
        setPosition();
    }

    protected override bool touchInputCondition(Touch t)
    {
        return t.phase == TouchPhase.Began;
    }

    protected override bool mouseInputCondition()
    {
        return Input.GetMouseButtonDown(0);
    }

    void setPosition()
    {
        Vector3 pos = Camera.main.ViewportToWorldPoint(ViewportCoords);
        pos.z = ViewportCoords.z;
        transform.position = pos;
    }
    void OnLevelWasLoaded(int level)
    {
        setPosition();
    }
}
