/*
 * Bobs the shop character around its starting height. While rising it accelerates toward the upper
 * speed limit. Past diff above the start it switches to falling, where speed drops toward the
 * lower limit, until it passes diff below and switches back. Each switch sets both animators' dir,
 * 1 for rising and 0 for falling.
 */
using UnityEngine;

public class ShopMH : MonoBehaviour
{
    public Animator baloon;
    public Animator hero;

    public float diff;

    Vector3 DefaultPos;

    float curspeed;

    /// <summary>
    /// Speed change per second; going from 0 to an upper limit of 3 takes half a second.
    /// </summary>
    float acceleration = 6f;

    int state = 1;

    public Vector2 speedlimits;

    void Awake()
    {
        DefaultPos = transform.position;
        curspeed = 0f;

        hero.SetInteger("dir", 1);
        baloon.SetInteger("dir", 1);
    }

	void Update ()
    {
        switch(state)
        {
            case 1:

            // The limit is checked before the step, so speed can pass the limit by one frame's
            // change.
            if(curspeed < speedlimits.y)
            {
                curspeed += acceleration * Time.deltaTime;
            }

            transform.Translate(curspeed * Vector3.up * Time.deltaTime);

            if (transform.position.y >= DefaultPos.y + diff)
            {
                state = -1;
                hero.SetInteger("dir", 0);
               baloon.SetInteger("dir", 0);
            }
            break;

            case -1:
            if (curspeed > speedlimits.x)
            {
                curspeed -= acceleration * Time.deltaTime;
            }

            // Downward travel needs curspeed below zero, which only a negative lower limit allows.
            transform.Translate(curspeed * Vector3.up * Time.deltaTime);

            if (transform.position.y <= DefaultPos.y - diff)
            {
                state = 1;
                hero.SetInteger("dir", 1);
                baloon.SetInteger("dir", 1);
            }
            break;

            default:
                Debug.Log("Incorrect state");
            break;
        }

    }
}
