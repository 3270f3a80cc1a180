/*
 * Scales the object up and down forever with DOTween, between its starting x scale and
 * scaleTarget, each leg taking duration seconds; Update starts the first tween once, and each
 * completion starts the next.
 */
using UnityEngine;
using DG.Tweening;

public class PulsatingObject : MonoBehaviour
{
    public float scaleTarget;
    public float duration;

    private bool tweening;

    private Tweener tweener;

    private float scaleCenter;

    private void Awake()
    {
        scaleCenter = transform.localScale.x;
    }

    void Update()
    {
        if (!tweening)
        {
            tweener = transform.DOScale(scaleTarget, duration).OnComplete(reverse);
            tweening = true;
        }
    }

    void reverse()
    {
        // A finished tween leaves the scale at its end value, so the exact comparison picks the
        // other end; when scaleTarget equals the starting scale, it keeps tweening to that same
        // value.
        if (transform.localScale.x != scaleCenter)
            tweener = transform.DOScale(scaleCenter, duration).OnComplete(reverse);
        else
            tweener = transform.DOScale(scaleTarget, duration).OnComplete(reverse);
    }
}
