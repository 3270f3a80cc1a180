/*
 * Shows per-type countdowns. SetCd stores a duration as both remaining and maximum; each unpaused
 * frame the remaining time drops, the image alpha is set to remaining / maximum and the text shows
 * whole seconds rounded up, cleared at zero. Reset blanks every entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusTimers : MonoBehaviour
{
    public static BonusTimers Instance;

    public Image[] images;
    public Text[] texts;

    private float[] cds;
    private float[] max;

    private void Awake()
    {
        Instance = this;
        cds = new float[images.Length];
        max= new float[images.Length];
    }

    public static void SetCd(int type, float cd)
    {
        // Needs Instance from Awake; type must index images.
        Instance.cds[type] = cd;
        Instance.max[type] = cd;
    }
    
    public void SetState()
    {
        for (int i = 0; i < images.Length; i++)
        {
            
            if (cds[i] > 0)
            {
                cds[i] -= Time.deltaTime;

                // For example, with a maximum of 10 and 4.2 left, alpha is 0.42 and the text reads
                // "5".
                images[i].color = SpriteManagement.GetAlphaWhite(cds[i] / max[i]);
                texts[i].text = Mathf.CeilToInt(cds[i]).ToString();

                if (cds[i] <= 0)
                {
                    texts[i].text = string.Empty;
                }
            }
            
        }
    }

    public void Reset()
    {
        
        for (int i = 0; i < images.Length; i++)
        {
            texts[i].text = string.Empty;
            images[i].color = SpriteManagement.FadedWhite;
            cds[i] = 0;
        }

    }

    private void Update()
    {
        if(PauseScript.paused)
            return;
        SetState();
    }
}
