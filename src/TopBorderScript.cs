/*
 * Places this border at one of two points given in viewport coordinates. Awake turns both into
 * world points with z 0 once, so later camera changes do not move them. SetPosition picks between
 * them.
 */
using UnityEngine;

public class TopBorderScript : MonoBehaviour
{
    public static TopBorderScript Instance;
    
    public Vector3 DefaultViewportPos;
    public Vector3 SecretViewportPos;

    private Vector3 defaultPos;
    private Vector3 secretPos;

    void Awake()
    {
        Instance = this; 
        CalculatePositions();
    }

    private void CalculatePositions()
    {
        defaultPos = Camera.main.ViewportToWorldPoint(DefaultViewportPos);
        defaultPos.z = 0;

        secretPos = Camera.main.ViewportToWorldPoint(SecretViewportPos);
        secretPos.z = 0;
    }

    public void SetPosition(bool standard)
    {
        transform.position = standard ? defaultPos : secretPos;
    }
}
