using UnityEngine;

/// <summary>
/// Hand that comes down, grabs the player, carries him to holdPosition and holds him for the
/// attack lesson (state 0; Tutorial counts state up when it ends); it lets go once the lesson clears
/// MHControlScript.Intro.
/// </summary>
public class TutorialHand : MonoBehaviour
{
    public int state;
    public Vector3 offset;
    public Vector3 holdPosition;
    public float transitionTime;

    private static Vector3 away = new Vector3(0, 8, 0);

    private Animator anim;
    private Vector3 from;
    private float t;
    private int phase;

    public void Spawn()
    {
        gameObject.SetActive(true);
        anim = GetComponent<Animator>();
        from = MHControlScript.Instance.transform.position + offset + away;
        transform.position = from;
        t = 0;
        phase = 1;
    }

    void Lesson()
    {
        if (state == 0)
        {
            // The attack lesson starts paused; OnAttackPress resumes on the first fire press.
            LoadableObjectManager.Pause(true);
            Tutorial.Instance.attack.enabled = true;
            Tutorial.Instance.AttackTutorial();
        }
    }

    void Update()
    {
        Transform player = MHControlScript.Instance.transform;
        t += Time.deltaTime / transitionTime;
        switch (phase)
        {
            case 1:
                transform.position = Vector3.Lerp(from, player.position + offset, t);
                if (t >= 1)
                {
                    anim.Play("set");
                    from = player.position;
                    t = 0;
                    phase = 2;
                }
                break;
            case 2:
                player.position = Vector3.Lerp(from, holdPosition, t);
                transform.position = player.position + offset;
                if (t >= 1)
                {
                    phase = 3;
                    Lesson();
                }
                break;
            case 3:
                if (!MHControlScript.Instance.Intro)
                {
                    anim.Play("unset");
                    from = transform.position;
                    t = 0;
                    phase = 4;
                }
                break;
            case 4:
                transform.position = Vector3.Lerp(from, from + away, t);
                if (t >= 1)
                {
                    phase = 0;
                    gameObject.SetActive(false);
                }
                break;
        }
    }
}
