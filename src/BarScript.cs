using UnityEngine;
using UnityEngine.UI;

public class BarScript : MonoBehaviour
{
    public static BarScript Instance;
    public float minvalue;
    public float maxvalue;
    private float value;
    private Scrollbar sc;
    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Reaching maxvalue shows the cleared screen, once: later adds past it do not call it again.
    /// </summary>
    public void add(float inc)
    {
        value += inc;
        if (value >= maxvalue && value - inc < maxvalue)
        {
            LevelClearedScript.Instance.gameObject.SetActive(true);
            LevelClearedScript.Instance.call();
        }
    }

    public void set(float value)
    {
        this.value = value;
    }

    public void reset()
    {
        value = minvalue;
    }
	// Use this for initialization
	void OnEnable () {
        sc = GetComponent<Scrollbar>();
        value = minvalue;
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Maps value to 0–1. Equal min and max divide by zero.
        sc.value = (value - minvalue) / (maxvalue - minvalue);  
	}
}
