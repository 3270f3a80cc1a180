using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tutorial hint in the current language, placed at a world position and drifting sideways at the
/// given speed (-2.5 keeps pace with a climber).
/// </summary>
public class TutorialText : MonoBehaviour
{
    public static TutorialText Instance;
    public Text text;
    public string[] russian;
    public string[] english;

    private float speed;

    void Awake()
    {
        Instance = this;
        text.fontSize = ScreenInfo.fontSize;
        gameObject.SetActive(false);
    }

    public void Set(int textId, Vector3 worldPos, float speed)
    {
        text.text = GameState.LanguageId == 0 ? russian[textId] : english[textId];
        transform.position = worldPos;
        this.speed = speed;
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        transform.position += Vector3.right * speed * Time.deltaTime;
    }
}
