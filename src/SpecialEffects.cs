/*
 * Keeps a persistent pool of poolSize instances for each effect prefab and replays them on
 * request. Start creates every instance under this object. createEffect moves the next instance of
 * a prefab into place and plays that prefab's animation state, cycling through the pool. The
 * four-argument overload also gives the instance a velocity, which Update applies until its time
 * runs out.
 */
using UnityEngine;

public class SpecialEffects : MonoBehaviour
{
    public static SpecialEffects Instance;
    public GameObject[] prefabs;
    public string[] animNames;
    public int poolSize;
    Vector3[,] postMovement;
    float[,] timeleft;

    GameObject[,] objects;
    Animator[,] anims;
    
    int[] curIndex;
    // Use this for initialization
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        // The pools are built only when prefabs and animNames have the same length. Each index
        // pairs a prefab with its animation state name.
        if (prefabs.Length == animNames.Length)
        {
            objects = new GameObject[prefabs.Length, poolSize];
            anims = new Animator[animNames.Length, poolSize];
            postMovement = new Vector3[prefabs.Length, poolSize];
            timeleft = new float[prefabs.Length, poolSize];
            curIndex = new int[prefabs.Length];
            for (int i = 0; i < prefabs.Length; i++)
            {
                curIndex[i] = 0;
                for (int j = 0; j < poolSize; j++)
                {
                    objects[i, j] = Instantiate(prefabs[i], Vector3.zero, Quaternion.identity);
                    objects[i, j].transform.SetParent(gameObject.transform);
                    anims[i, j] = objects[i, j].GetComponent<Animator>();
                    timeleft[i,j] = 0;
                }
            }
        }
    }

    public void createEffect(int index, Vector3 position)
    {
        objects[index, curIndex[index]].transform.position = position - new Vector3(0, 0, 0.01f);
        anims[index, curIndex[index]].Play(animNames[index]);
        // Round robin: with poolSize 3, calls use slots 0, 1, 2, 0, so a fourth effect restarts
        // the first one, even mid-animation.
        curIndex[index]++;
        if (curIndex[index] == poolSize)
        {
            curIndex[index] = 0;
        }
    }
    public void createEffect(int index, Vector3 position, Vector3 afterSpeed, float moveTime)
    {
        // These are written before createEffect advances curIndex, so they land on the slot being
        // placed. The plain overload leaves them alone, so a reused slot that is still drifting
        // keeps moving.
        timeleft[index, curIndex[index]] = moveTime;
        postMovement[index, curIndex[index]] = afterSpeed;
        createEffect(index, position);
    }
    // Update is called once per frame
    void Update()
    {
        for(int x = 0; x < prefabs.Length; x++)
        {
            for (int y = 0; y < poolSize; y++)
            {
                if(timeleft[x,y] > 0)
                {
                    objects[x, y].transform.position += postMovement[x,y] * Time.deltaTime;
                    // The countdown uses frame time, so the last step can go below zero, which
                    // stops the drift.
                    timeleft[x, y] -= Time.deltaTime;
                }
            }
        }
    }
}
