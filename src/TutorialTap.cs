using UnityEngine;

/// <summary>
/// Animated tapping finger; flip mirrors it for the right side of the screen.
/// </summary>
public class TutorialTap : MonoBehaviour
{
    public static TutorialTap Instance;

    void Awake()
    {
        Instance = this;
        gameObject.SetActive(false);
    }

    public void Show(Vector3 position, bool flip)
    {
        transform.position = position;
        GetComponent<SpriteRenderer>().flipX = flip;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
