/*
 * Shop preview that cycles through a fixed set of meteor objects. Every interval (0.7 s) the next
 * meteor in the array, wrapping around, is activated at a random x between SpawnLimits.x and
 * SpawnLimits.y and a local y of -threshold. Every active meteor moves by speed each second, and
 * once its local y is below threshold, the boom animation plays at its position and the meteor is
 * hidden.
 */
using UnityEngine;

public class ShopMeteors : MonoBehaviour
{
    public float threshold;
    public Vector2 SpawnLimits;

    public GameObject[] Meteors;
    public Animator boom;

    private static Vector3 speed = new Vector3(-2, -5,0);
    private static float interval = 0.7f;

    private int id = 0;
    private float timeout = 0;

    private void Start()
    {
        SetPositions();
    }
    private void OnEnable()
    {
        SetPositions();
    }

    private void OnDisable()
    {
        boom.GetComponent<SpriteRenderer>().sprite = null;
    }

    private void SetPositions()
    {
        for (int i = 0; i < Meteors.Length; i++)
        {
            // Only the first meteor starts active.
            Meteors[i].SetActive(i == 0);
        }
        timeout = interval;
        id = 0;
        Meteors[id].transform.localPosition = new Vector3(Random.Range(SpawnLimits.x, SpawnLimits.y), -threshold, 0);
    }

    // Update is called once per frame
    private void Update()
    {
        timeout -= Time.deltaTime;
        if (timeout <= 0)
        {
            timeout = interval;
            id++;
            // Wraps around; a meteor still falling when its turn comes is moved back to the start.
            if (id == Meteors.Length)
            {
                id = 0;
            }
            Meteors[id].SetActive(true);
            Meteors[id].transform.localPosition = new Vector3(Random.Range(SpawnLimits.x, SpawnLimits.y), -threshold, 0);

        }

        for (int i = 0; i < Meteors.Length; i++)
        {
            if (Meteors[i].activeInHierarchy)
            {
                // The movement is in world space, while the removal check below uses local y.
                Meteors[i].transform.position += speed*Time.deltaTime;
                if (Meteors[i].transform.localPosition.y < threshold)
                {
                    boom.gameObject.SetActive(true);
                    boom.transform.position = Meteors[i].transform.position;
                    boom.Play("BoomEffect");
                    Meteors[i].SetActive(false);
                }
            }
        }
	}
}
