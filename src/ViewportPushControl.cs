/*
 * Registers a push control placed at a viewport point and places it again on Awake, scene load and
 * enable, so it follows the current camera.
 */
using UnityEngine;

public class ViewportPushControl : PushControl {
    public Vector3 ViewportCoords;
    void Awake()
    {
        Storage.ControlManager.Add(this);
        setPosition();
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

    void OnEnable()
    {
        setPosition();
    }
}
