/*
 * Loops a shop preview animation as a four-state machine, with t counting seconds. A hand fades in
 * and slides to the center, then a shield grows while a helicopter fades in. The helicopter then
 * flies toward the shield and crashes with a boom effect. Finally it drifts away and fades as the
 * shield shrinks, and after a one-second pause everything resets. Enabling the object restarts
 * from state 0, and disabling it clears the effect sprite.
 */
using UnityEngine;

public class ShopShield : MonoBehaviour {
    public SpriteRenderer hand;
    public GameObject shield;
    public Animator heli;
    public SpriteRenderer heliRend;
    public Animator effect;

    public Vector3 HandOffset, HeliOffset;

    int state;
    float t;

    void SetInitState() {
        hand.color = SpriteManagement.FadedWhite;
        hand.gameObject.SetActive(true);

        hand.transform.localPosition = HandOffset;

        heli.gameObject.SetActive(false);
        shield.transform.localScale = Vector3.zero;
        shield.SetActive(false);
        effect.gameObject.SetActive(false);

        state = 0;
        t = 0;
    }

    void Start () {
        SetInitState();
    }

    private void OnEnable() {
        SetInitState();
    }

    private void OnDisable() {
        effect.GetComponent<SpriteRenderer>().sprite = null;
    }

    // Update is called once per frame
    void Update () {
	    switch(state) {
            case 0:
                t += Time.deltaTime;
                hand.color = SpriteManagement.GetAlphaWhite(t);
                // Slides from HandOffset at t 0 to the local origin at t 1.
                hand.transform.localPosition = (1 - t) * HandOffset;
                if (t >= 1) {
                    hand.GetComponent<Animator>().Play("touch2");
                    shield.SetActive(true);
                    heli.gameObject.SetActive(true);
                    // The helicopter starts opposite the hand, at twice its offset.
                    heli.transform.localPosition = -2 * HandOffset;
                    heliRend.color = SpriteManagement.FadedWhite;
                    t = 0;
                    state++;
                }
                break;
            case 1:
                t += Time.deltaTime;
                shield.transform.localScale = Vector3.one * t;
                hand.color = SpriteManagement.GetAlphaWhite(1 - t);
                heliRend.color = SpriteManagement.GetAlphaWhite(t);
                if (t >= 1) {
                    
                    hand.gameObject.SetActive(false);
                    t = 0;
                    state++;
                }
                break;
            case 2:
                t += Time.deltaTime;
                // Moves from -2 times HandOffset at t 0 to -0.9 times HandOffset at t 1.
                heli.transform.localPosition = 0.9f * -HandOffset + 1.1f * (1 - t) * -HandOffset;
                if (t >= 1) {
                    heli.GetComponent<Animator>().Play("crash");
                    effect.gameObject.SetActive(true);
                    effect.transform.position = heli.transform.position;
                    effect.Play("BoomEffect");
                    t = 0;
                    state++;
                }
                break;
            case 3:
                // The first second animates the drift and fade, the second second only waits, and
                // then the loop restarts.
                if(t < 1) {
                    t += Time.deltaTime;
                    heli.transform.localPosition = 0.9f * - HandOffset + t * HeliOffset;                    
                    heliRend.color = SpriteManagement.GetAlphaWhite(1 - t);
                    shield.transform.localScale = Vector3.one * (1 - t);
                } else
                    if (t >= 1 && t < 2) {
                    t += Time.deltaTime;
                } else
                    if(t >= 2) {
                        SetInitState();
                    }

                break;
        }
	}
}
