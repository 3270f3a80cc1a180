/*
 * Lists the controls that registered themselves so their Active flags can be switched together.
 */
using System.Collections.Generic;
using UnityEngine;

public class ControlManager : List<BaseControl>
{
    public ControlManager() { }

    public void SetActiveAll(bool value)
    {
        foreach (BaseControl bc in this)
        {
            bc.Active = value;
        }
    }
}
