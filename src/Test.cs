/*
 * Every five seconds plays the "damaged" animation and emits 50 particles from a child particle
 * system.
 */
using UnityEngine;

public class Test : MonoBehaviour
{

    float timer;

    void Start()
    {
        timer = 5f;
    }

    void Update()
    {
        timer -= Time.deltaTime;
        if (timer <= 0)
        {
            timer = 5f;
            GetComponent<Animator>().Play("damaged");
            GetComponentInChildren<ParticleSystem>().Emit(50);
        }
    }
}
