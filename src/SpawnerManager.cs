/*
 * Maps string keys to Spawner objects; it adds no behaviour to Dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using pelrarix;

public class SpawnerManager : Dictionary<string, Spawner>{
    public SpawnerManager(){}
}
