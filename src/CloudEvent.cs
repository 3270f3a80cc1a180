/*
 * Plays a scripted capture scene in three timed phases counted from when the object is enabled.
 * First the cloud and the player glide into place, then a hand descends onto the player, then hand
 * and player rise together and the level's EndFinal runs. OnEnable records the start time and the
 * player's position, so enabling the object again replays the sequence. While the scene plays, the
 * player's transform is set directly every frame.
 */
using UnityEngine;

public class CloudEvent : MonoBehaviour {


    public GameObject hand;
    public float handDelay;
    public Vector3 targetMHpos;
    /// <summary>
    /// Offset from the player to the hand during the carry; the hand is kept at the player position
    /// plus this.
    /// </summary>
    public Vector3 diff;
    public float handTransitionTime;
    public Vector3 start;
    public Vector3 pos;

    private Vector3 initMHpos, handInitPos;
    private float startTime;
    private bool handEnabled = false;
    private bool playedHandAnim = false;
    private Animator handAnim;
    private float t = 0;
    private Vector3 carriedPos = Vector3.zero;


    void OnEnable(){
        startTime = Time.time;
        initMHpos = MHControlScript.Instance.transform.position;
        MHControlScript.Instance.Intro = true;
        handEnabled = false;
        playedHandAnim = false;
        handAnim = hand.GetComponent<Animator>();
    }

	// Update is called once per frame
	void Update () {
        // Phase one. With handDelay 2, at one second t is 0.5, so the cloud and the player are
        // both halfway to their targets.
        if (Time.time - startTime < handDelay)
        {
            t = (Time.time - startTime) / handDelay;
            transform.position = Vector3.Lerp(start, pos, t);
            MHControlScript.Instance.transform.position = Vector3.Lerp(initMHpos, targetMHpos, t);
        }
        else {
            if (handEnabled == false) {
                hand.SetActive(true);
                handEnabled = true;
                // Captured only on the first frame after the delay. The carry moves the player
                // toward this point minus diff, so the hand ends where it appeared.
                handInitPos = hand.transform.position;
            }
            if ((Time.time - startTime - handDelay) / handTransitionTime >= 1)
            {
                if (playedHandAnim == false)
                {
                    handAnim.Play("set");
                    MHControlScript.Instance.Anim.Play("Death");
                    playedHandAnim = true;
                }
                // The carry lasts four times the descent: with handTransitionTime 1, t goes from 0
                // to 1 over four seconds.
                t = (Time.time - startTime - handDelay - handTransitionTime) / (handTransitionTime * 4);
                carriedPos = Vector3.Lerp(targetMHpos, handInitPos - diff, t);
                MHControlScript.Instance.transform.position = carriedPos;
                hand.transform.position = carriedPos + diff;
                if (t >= 1)
                    IntroLevel.Instance.EndFinal();
            }
            else {
                // Phase two lasts handTransitionTime. In it the hand moves from where it appeared
                // to the player's target position plus diff.
                hand.transform.position = Vector3.Lerp(handInitPos, targetMHpos + diff, (Time.time - startTime - handDelay) / handTransitionTime);
            }

        }
    }
}
