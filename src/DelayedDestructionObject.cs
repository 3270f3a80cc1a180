/*
 * Keeps its object across scene loads and destroys it delay seconds after the scene with build
 * index toDestroyLevel finishes loading.
 */
using UnityEngine;

public class DelayedDestructionObject : MonoBehaviour {

    public int toDestroyLevel;
    public float delay;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void OnLevelWasLoaded(int level)
    {
        if (level == toDestroyLevel)
        {
            new Timer(delay, false, () =>
            {
                Destroy(gameObject);
            });
        }
    }
}
