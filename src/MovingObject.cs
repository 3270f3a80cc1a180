/*
 * Moves an object back and forth between its position minus Offset and its position plus Offset,
 * one leg per second, unless Locked is set; ResetPositions must run first.
 */
using UnityEngine;

public class MovingObject : MonoBehaviour {

    public Vector3 Offset;
    public float CycleTime;

    private Vector3 initPos;
    private Vector3 targetPos;
    private float timer;

    private bool handEnabled;

    public bool Locked { get; set; }

    void Awake()
    {

    }

    public void ResetPositions()
    {
        initPos = transform.position - Offset;
        targetPos = transform.position + Offset;
        // Starting at 0.5 puts the object at the midpoint, which is its current position, so it
        // does not jump.
        timer = 0.5f;
    }

	void Update () {

        if (Locked)
            return;

        timer += Time.deltaTime;
        // Until ResetPositions runs, both ends are zero and this moves the object to the origin.
        transform.position = Vector3.Lerp(initPos, targetPos, timer);

        if(timer >= 1)
        {
            timer = 0;
            transform.position = targetPos;
            targetPos = initPos;
            initPos = transform.position;
        }
	}
}
