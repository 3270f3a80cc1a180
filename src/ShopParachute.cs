using UnityEngine;
using DG.Tweening;

/// <summary>
/// Moves by speed each second from defPos - speed. Past offset below defPos it fades out, waits 2
/// s, and restarts.
/// </summary>
public class ShopParachute : MonoBehaviour
{
    public Vector3 speed;
    public float offset;

    SpriteRenderer rend;
    float delay;

    Vector3 defPos;

    void Awake()
    {
        defPos = transform.position;
        rend = GetComponent<SpriteRenderer>();

        Reset();
    }

    void Reset()
    {        
        transform.position = defPos - speed;
        rend.DOFade(1f, 1f);
    }

    void Update()
    {
        if(delay > 0) 
        {
            delay -= Time.deltaTime;

            if (delay <= 0f)
            {
                delay = 0f;
                Reset();
            }
        } else
        {
            transform.position += speed * Time.deltaTime;

            if(delay == 0f && transform.position.y < defPos.y - offset)
            {
                // delay becomes positive only after the fade, so movement keeps going until then;
                // -1 marks the fade as started, so it starts once.
                delay = -1f;
                rend.DOFade(0f, 1f).OnComplete(() =>{delay = 2f;});
            }
        }

        
    }
}
