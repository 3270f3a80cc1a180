/*
 * Persistent singleton that spawns a group of grab hands from its pool at random points in the
 * rectangle between pos1 and pos2. It uses rejection sampling: a candidate is dropped if it lies
 * in the band |y| < 1.5 or within distLimit of a hand already placed.
 */
using UnityEngine;

public class GrabHandsController : LoadableObject
{
    public static GrabHandsController Instance;

    private pelrarix.VisualPooler hands;

    public Vector3 pos1;
    public Vector3 pos2;

    public float distLimit;


    protected override void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        LoadableObjectManager.Add(this);
        hands = GetComponent<pelrarix.VisualPooler>();
        hands.Init();
    }

    public void SpawnHands(int count)
    {
        Vector3[] positions = new Vector3[count];
        int n = 0;
        bool fail = false;
        // Clears the shared flag so only hits from this group can trigger the camera shake.
        GrabHandScript.shake = false;
        // The loop ends only once count positions are accepted, so pos1, pos2 and distLimit must
        // leave room for that many hands.
        while (n < count)
        {
            Vector3 pos;

            pos = new Vector3(Random.Range(pos1.x, pos2.x), Random.Range(pos1.y, pos2.y));
            // No hand lands in the band |y| < 1.5, the first one included.
            fail = Mathf.Abs(pos.y) < 1.5f;

            for (int j = 0; j < n; j++)
            {
                if (Vector3.Distance(positions[j], pos) < distLimit)
                {
                    fail = true;
                }
            }
            if (fail)
            {
                fail = false;
                continue;
            }
            positions[n] = pos;
            n++;
            // Each accepted hand spawns at once; positions keeps them only for the distance
            // checks.
            hands.PrefabPools[0].Spawn(pos);
            fail = false;
        }
    }
}
