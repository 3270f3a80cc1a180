/*
 * Keeps its GameObject alive across scene loads.
 */
using UnityEngine;

public class PersistentObject : MonoBehaviour 
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }	
}
