/*
 * Forwards every 2D collision on this object to its BagEvent.
 */
using UnityEngine;

public class Weapon : MonoBehaviour {

    public BagEvent ev;

    void OnCollisionEnter2D(Collision2D collision) {
        ev.collision();
    }

}
