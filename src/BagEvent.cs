using UnityEngine;

/// <summary>
/// Bag that swings when the weapon hits it.
/// </summary>
public class BagEvent : MonoBehaviour
{
    public void collision()
    {
        GetComponent<Animator>().Play("Hit");
    }
}
