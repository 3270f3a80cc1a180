/*
 * Fixes a hold control at a viewport point and places it again on Awake, scene load and enable.
 * Input counts as held only when the bonus interface is not using it.
 */
using UnityEngine;

public class ViewportHoldControl : HoldControl {

    public Vector3 ViewportCoords;

    /// <summary>
    /// A touch counts while moving or resting, unless it is the finger the bonus interface is
    /// tracking.
    /// </summary>
    protected override bool touchInputCondition(Touch t)
    {
        return (t.phase == TouchPhase.Moved || t.phase == TouchPhase.Stationary) && (BonusInterface.Instance == null || (BonusInterface.Instance != null && t.fingerId != BonusInterface.Instance.TrackedId));
    }

    protected override bool mouseInputCondition()
    {
        return Input.GetMouseButton(0) && (BonusInterface.Instance == null || (BonusInterface.Instance != null && !BonusInterface.Instance.MovingObjectActive));
    }

    void Awake()
    {
        Storage.ControlManager.Add(this);
        setPosition();
    }

	void OnLevelWasLoaded(int level)
    {
        setPosition();
    }

    void setPosition()
    {
        Vector3 pos = Camera.main.ViewportToWorldPoint(ViewportCoords);
        // The viewport z is used directly as the world depth, replacing the depth derived from the
        // camera.
        pos.z = ViewportCoords.z;
        transform.position = pos;
    }

    void OnEnable()
    {
        setPosition();
    }
}
