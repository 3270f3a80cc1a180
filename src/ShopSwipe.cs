/*
 * Loops a shop swipe preview: a bag is thrown along a curve from InitPos under bagSpeed and bagAcc
 * while a hand animates. The bag fades in over half a second and moves at half rate once it passes
 * local x -0.2. After it crosses -InitPos.x it fades out, and the loop restarts a second later.
 */
using UnityEngine;

public class ShopSwipe : MonoBehaviour {
    public Animator hand;
    public SpriteRenderer bag;
    public Vector3 bagSpeed, bagAcc;
    public Vector3 InitPos;

    Vector3 speed;

    int state;
    float t;

    bool slowed;

    void SetInitState() {
        hand.Play("start");

        speed = bagSpeed;

        bag.color = SpriteManagement.FadedWhite;
        bag.transform.localPosition = InitPos;
        state = 0;
        t = 0;
        slowed = false;
    }

    void OnEnable() {
        SetInitState();
    }

	// Use this for initialization
	void Start () {
        SetInitState();
	}
	
	// Update is called once per frame
	void Update () {
        switch(state) {
            case 0:
                t += 2 * Time.deltaTime;
                bag.color = SpriteManagement.GetAlphaWhite(t);
                if (t >= 1) { state++; t = 0; }
                break;
            case 2:
                t += 2 * Time.deltaTime;
                bag.color = SpriteManagement.GetAlphaWhite(1 - t);
                if (t >= 1) {state++;t = 0;}
                break;
            case 3:
                t += Time.deltaTime;
                if (t >= 1) SetInitState();
                break;
        }

        bag.transform.position += speed * Time.deltaTime * (slowed ? .5f : 1);
        // Turns the bag to 90 degrees plus its heading; for example, a speed of (1,1) gives acos
        // 45, times -1, so 135.
        bag.transform.rotation = Quaternion.Euler(0,0,90f - Mathf.Rad2Deg * Mathf.Acos(speed.x / Mathf.Sqrt(speed.x*speed.x+speed.y*speed.y)) * -Mathf.Sign(speed.y));
        speed += bagAcc * Time.deltaTime * (slowed ? .5f : 1);

        if (bag.transform.localPosition.x > -.2f && !slowed) {
            slowed = true;
            hand.Play("swipe2");
        }

        // State 1 has no case above; it waits here until the bag crosses -InitPos.x.
        if (bag.transform.localPosition.x > -InitPos.x && state == 1) {
            state++;
        }
	}
}
