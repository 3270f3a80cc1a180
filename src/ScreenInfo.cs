using UnityEngine;

public class ScreenInfo : MonoBehaviour {
    /// <summary>
    /// 16:9 landscape, height over width.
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

        aspect = (float)Screen.height / Screen.width;
        // 1 on 16:9 landscape, above 1 on wider screens, e.g. 0.5625/(1080/2340) ≈ 1.22.
        relation = defAspect / aspect;
        fontSize = Screen.width / 37;
    }
}
