/*
 * Serializable settings for one pool: name, starting size, growth flag, prefab.
 */
using System;
using UnityEngine;

[Serializable]
public class PoolDescriptor
{
    public string name;
    public int basePoolSize;
    public bool extendable;
    public GameObject prefab;
    public PoolDescriptor() { }
}
