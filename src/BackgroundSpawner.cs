/*
 * A Spawner subclass whose per-frame update hook does nothing.
 */
using UnityEngine;

using pelrarix;

public class BackgroundSpawner : Spawner
{

    public override void OnUpdate()
    {

    }

}
