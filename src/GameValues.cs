/*
 * Keeps the main camera's visible world area as static x and y bounds, next to a fixed scroll
 * speed and drown height; Recalculate must run after the camera is set up and again whenever the
 * view changes.
 */
using UnityEngine;

public class GameValues : MonoBehaviour
{
    public static Vector3 StaticSpeed = new Vector3(-2.5F, 0, 0);
    public static float DrownPosition = -3.4f;

    public static Vector2 xBorders;
    public static Vector2 yBorders;

    public static void Recalculate()
    {
        // Viewport (0,0) and (1,1) map to the bottom-left and top-right corners of the view.
        Vector3 botLeft = Camera.main.ViewportToWorldPoint(Vector3.zero);
        Vector3 topRight = Camera.main.ViewportToWorldPoint(Vector3.one);

        xBorders = new Vector2(botLeft.x, topRight.x);
        yBorders = new Vector2(botLeft.y, topRight.y);
    }
}
