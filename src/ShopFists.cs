/*
 * Looping shop preview. The climber fades in over 1 s, then the fists appear at offset and slide
 * to the origin while fading in over 0.5 s, after which the hit and boom animations play. The
 * fists then fade out over 1 s, the climber over the next 1 s, and after a further 1 s pause the
 * loop restarts. Enabling the object restarts it.
 */
using UnityEngine;

public class ShopFists : MonoBehaviour
{
    public GameObject fists;
    public SpriteRenderer[] rends;
    public Animator climber;
    public SpriteRenderer clRend;
    public Vector3 offset;
    public Animator effect;

    private int state;
    private float t;

    private void SetInitState()
    {
        climber.gameObject.SetActive(true);
        clRend.color = SpriteManagement.FadedWhite;
        fists.SetActive(false);
        for (int i = 0; i < rends.Length; i++)
        {
            rends[i].color = SpriteManagement.FadedWhite;
        }
        state = 0;
        t = 0;
        effect.gameObject.SetActive(false);
        climber.Play("idle");
    }

    private void OnEnable()
    {
        SetInitState();
    }

    private void Start()
    {
        SetInitState();
    }

    private void OnDisable()
    {
        // Clears the leftover boom frame so it is not shown on the next enable.
        effect.GetComponent<SpriteRenderer>().sprite = null;
    }

    // Update is called once per frame
    private void Update()
    {
        switch (state)
        {
            case 0:
                t += Time.deltaTime;
                clRend.color = SpriteManagement.GetAlphaWhite(t);

                if (t >= 1)
                {
                    fists.SetActive(true);
                    fists.transform.localPosition = offset;

                    t = 0;
                    state++;
                }
                break;

            case 1:
                // Double speed, so this stage lasts 0.5 s.
                t += 2 * Time.deltaTime;
                fists.transform.localPosition = offset * (1 - t);
                for (int i = 0; i < rends.Length; i++)
                {
                    rends[i].color = SpriteManagement.GetAlphaWhite(t);
                }
                if (t >= 1)
                {
                    climber.Play("ShopHit");
                    effect.gameObject.SetActive(true);
                    effect.Play("BoomEffect");
                    // Starting at -1 lets case 2 use the negative half as the fist fade-out, with
                    // alpha -t falling from 1 to 0.
                    t = -1;
                    state++;
                }
                break;

            case 2:

                t += Time.deltaTime;
                if (t < 0)
                {
                    for (int i = 0; i < rends.Length; i++)
                    {
                        rends[i].color = SpriteManagement.GetAlphaWhite(-t);
                    }
                }
                else if (t >= 0 && t < 1)
                {

                    clRend.color = SpriteManagement.GetAlphaWhite(1 - t);
                }
                else if (t >= 2)
                {
                    SetInitState();
                }
                break;
        }

    }
}
