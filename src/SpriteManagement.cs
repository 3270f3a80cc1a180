/*
 * Shared colour constants, alpha helpers and a scaler that stretches a sprite to fill the main
 * orthographic camera's view.
 */
using UnityEngine;
public static class SpriteManagement
{
    
    public static Color FadedBlack = new Color(0, 0, 0, 0);
    public static Color FadedWhite = new Color(1, 1, 1, 0);

    public static Color VisibleBlack = new Color(0, 0, 0, 1);
    public static Color VisibleWhite = new Color(1, 1, 1, 1);

    public static Color GetAlphaWhite(float modifier)
    {
        // Unity adds colours per channel: (1,1,1,0) + (0,0,0,m) is white with alpha m.
        return FadedWhite + VisibleBlack * modifier;
    }

    public static Color GetAlphaBlack(float modifier)
    {
        return FadedBlack + VisibleBlack * modifier;
    }
    public static void ResizeToFullScreen(Transform transform, SpriteRenderer renderer)
    {
       
        float width = renderer.sprite.bounds.size.x;
        float height = renderer.sprite.bounds.size.y;

        float worldScreenHeight = Camera.main.orthographicSize * 2f;
        // Example: orthographic size 5 at 1920x1080 gives a view 10 high and about 17.78 wide, so
        // a 2 by 1 sprite scales to about 8.89 by 10.
        float worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;

        transform.localScale = new Vector3(
            worldScreenWidth / width,
            worldScreenHeight / height,
            transform.localScale.z);
    }


}
