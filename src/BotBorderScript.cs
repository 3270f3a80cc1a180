/*
 * Moves a border object between two world positions worked out once in Awake from viewport
 * coordinates on the main camera; SetPosition(true) picks the default position and false picks the
 * air-phase one.
 */
using UnityEngine;

public class BotBorderScript : MonoBehaviour
{
    public static BotBorderScript Instance;

    public Vector3 DefaultViewportPos;
    public Vector3 AirPhaseViewportPos;

    private Vector3 defaultPos;
    private Vector3 airPhasePos;

    private void Awake()
    {
        Instance = this;
        CalculatePositions();
    }

    private void CalculatePositions()
    {
        defaultPos = Camera.main.ViewportToWorldPoint(DefaultViewportPos);
        // Z is zeroed so the border sits on the 2D play plane instead of at the depth implied by
        // the viewport z.
        defaultPos.z = 0;
        airPhasePos = Camera.main.ViewportToWorldPoint(AirPhaseViewportPos);
        airPhasePos.z = 0;
    }

    public void SetPosition(bool standard)
    {
        transform.position = standard ? defaultPos : airPhasePos;
    }
}
