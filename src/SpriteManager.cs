using UnityEngine;

/// <summary>
/// Shared sprites. backgroundSprites is [world][level]; the inspector only holds flat arrays, so
/// Awake builds it from one array per world.
/// </summary>
public class SpriteManager : MonoBehaviour
{
    public static SpriteManager Instance;
    public static Sprite[][] backgroundSprites;

    public Sprite[] World1Islands;
    public Sprite[] World2Islands;
    public Sprite[] MoustacheSprites;

    public Sprite[] World1Backgrounds;
    public Sprite[] World2Backgrounds;
    public Sprite[] SecretBackgrounds;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        backgroundSprites = new Sprite[][] { World1Backgrounds, World2Backgrounds, SecretBackgrounds };
    }
}
