using UnityEngine;

public class ScreenInfo : MonoBehaviour {
    /// <summary>
    /// 9:16 portrait, height over width.
    /// </summary>
    public static float defAspect = 0.5625f;

    public static ScreenInfo Instance;

    public static float aspect;
    public static float relation;
    public static int fontSize;
  
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;

        SetData();
    }

    void SetData()
    {

        aspect = (float)Screen.height / (float)Screen.width;
        // Below 1 on screens taller than 9:16, e.g. 0.5625/(2340/1080) ≈ 0.26.
        relation = defAspect / aspect;
        fontSize = Screen.width / 37;
    }
}
