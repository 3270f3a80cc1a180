using UnityEngine;

/// <summary>
/// Darkening overlay whose hole is centred on the spot the player should touch.
/// </summary>
public class TutorialMask : MonoBehaviour
{
    public static TutorialMask Instance;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Set(Vector3 position)
    {
        transform.position = position;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
