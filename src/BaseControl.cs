/*
 * Turns a touch or mouse press that lands on this object's collider into an OnActivate event while
 * Active is true; subclasses choose which touches or clicks count.
 */
using System;
using UnityEngine;
[RequireComponent(typeof(Collider))]
public abstract class BaseControl : MonoBehaviour
{
    protected BaseControl() { }

    public delegate void ActivationDelegate();

    public event ActivationDelegate OnActivate;

    public bool Active { get; set; }

    protected void action()
    {
        if (OnActivate != null)
        {
            OnActivate.Invoke();
        }
    }

    private void Awake()
    {
        // Self-registers so SetActiveAll can reach it; Active starts false, so nothing fires until
        // enabled.
        Storage.ControlManager.Add(this);
    }

    protected bool isTouched(Vector3 InputPosition)
    {
        Ray ray = Camera.main.ScreenPointToRay(InputPosition);
        RaycastHit hit;
        // Raycast reports only the nearest hit, so any collider in front of this one blocks it.
        if (Physics.Raycast(ray, out hit) && hit.transform.gameObject.Equals(gameObject))
        {
            return true;
        }
        return false;
    }

    protected virtual bool touchInputCondition(Touch t)
    {
        return true;
    }

    protected virtual bool mouseInputCondition()
    {
        return true;
    }

    private void Update()
    {
        if (!Active)
        {
            return;
        }
        // When any touch is down the mouse is ignored, and each qualifying touch fires its own
        // action.
        if (Input.touchCount > 0)
        {
            foreach (Touch touch in Input.touches)
            {
                if (touchInputCondition(touch) && isTouched(touch.position))
                {
                    action();
                }
            }
        }
        else if (mouseInputCondition() && isTouched(Input.mousePosition))
        {
            action();
        }
    }
}
