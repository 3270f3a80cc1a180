/*
 * Keeps one panel that lasts across scene loads, is shown at a world position, and animates one of
 * its circles larger or smaller. ShowInfo and HideInfo toggle the panel, SetScaled picks the
 * circle and direction, and Update applies the size change each frame until time seconds pass.
 */
using UnityEngine;

public class BonusInfo : MonoBehaviour {
    public static BonusInfo Instance;
    public GameObject[] circles;

    private int state = -1;
    private float[] scales;

    public static float modifier = 1.2f;
    public static float time = 0.2f;
    private bool transition = false;
    private static Vector3 ScaleBase = new Vector3(1,1,0);
    private int id;
    private float t;
    
    void Awake() {
        DontDestroyOnLoad(gameObject);
        Instance = this;
        // Each entry only marks a direction: 1 means shrink, any other value means grow.
        scales = new float[circles.Length];
        for (int i = 0; i < scales.Length; i++) {
            scales[i] = 1;
        }
        this.gameObject.SetActive(false);
    }

    public void SetScaled(int value) {
        if (state == value) {
            return;
        }
        
        // Moving from -1 sets the new circle to grow, and moving to -1 sets the previous circle to
        // shrink.
        if (state == -1) {
            id = value;
            scales[value] = modifier;
        } else if (value == -1) {
            id = state;
            scales[state] = 1;
        }
        state = value;
        transition = true;
        t = 0;
    }

    public void ShowInfo(Vector3 position) {
        Vector3 tmpPos = position;
        // Only x and y come from the caller, and z is always -1.
        tmpPos.z = -1;
        transform.position = tmpPos;
        gameObject.SetActive(true);
        state = -1;
        transition = false;
    }

    public void HideInfo() {
        // Circles are reset directly here because deactivating the panel stops Update
        // mid-transition.
        foreach(var circle in circles) {
            circle.transform.localScale = Vector3.one;
        }
        state = -1;
        gameObject.SetActive(false);
        
    }
    
    // Update is called once per frame
    void Update() {
        if (transition) {
            // The x and y scale change by k per second, so with time 0.2 a circle grows or shrinks
            // by about 0.2 per transition.
            float k = scales[id] == 1 ? -1 : 1;
            circles[id].transform.localScale += ScaleBase * k* Time.deltaTime;
            t += Time.deltaTime;
            if (t >= time) {
                transition = false;
            }

        }
    }
}
