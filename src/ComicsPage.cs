/*
 * Reveals one comic page's panels in order. Each panel fades in at 1.1 scale and then shrinks to
 * 1. state is the panel being shown, -1 before the first. While a panel animates, InputCheck(true)
 * lets a tap call Interrupt. Afterwards InputCheck(false) lets a tap or timeout call Animate for
 * the next panel. Some panels on particular comic pages add extra shakes or pulses.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class ComicsPage
{
	private static Vector3 Scaling = new Vector3(1.1f, 1.1f, 1f);

	public int state;

	public SpriteRenderer[] elements;

	private Tween current;

	public void SetDefaultState()
	{
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].gameObject.SetActive(false);
			SetColor(i);
		}
		state = -1;
	}

	private void SetColor(int id)
	{
		elements[id].color = SpriteManagement.FadedWhite;
	}

	private void AfterEffect()
	{
		current = elements[state].transform.DOScale(1f, 0.25f).OnComplete(OnAnimationEnd);
	}

	private void CustomActions()
	{
		// On comic page 0, showing panel 3 briefly pulses panel 1.
		if (ComicsScript.state == 0 && state == 3)
		{
			elements[1].transform.DOScale(1.1f, 0.2f).OnComplete(delegate
			{
				elements[1].transform.DOScale(1f, 0.2f);
			});
		}
	}

	private void FollowUp()
	{
		elements[3].transform.DOScale(1.1f, 0.2f).OnComplete(delegate
		{
			elements[3].transform.DOScale(1f, 0.2f).OnComplete(Animate);
		});
	}

	private void OnAnimationEnd()
	{
		if (state < elements.Length - 1)
		{
			// Restarts the input wait in non-animating mode, so the next tap or timeout advances.
			ComicsScript.Instance.StopAllCoroutines();
			ComicsScript.Instance.InputCheck(false);
		}
		// On comic page 1 after panel 3, the wait just started is stopped again. Panel 2 shakes
		// along x, then panel 3 pulses and Animate runs by itself.
		if (ComicsScript.state == 1 && state == 3)
		{
			ComicsScript.Instance.StopAllCoroutines();
			elements[2].transform.DOMoveX(-4.1f, 0.1f).OnComplete(delegate
			{
				elements[2].transform.DOMoveX(-3.9f, 0.2f).OnComplete(delegate
				{
					elements[2].transform.DOMoveX(-4f, 0.1f).OnComplete(FollowUp);
				});
			});
		}
	}

	public void Interrupt()
	{
		current.Kill();
		// Snaps the panel to its finished scale and colour, since the killed tween never reaches
		// its completion callback.
		elements[state].transform.localScale = Vector3.one;
		elements[state].color = SpriteManagement.VisibleWhite;
		ComicsScript.Instance.StopAllCoroutines();
		ComicsScript.Instance.InputCheck(false);
	}

	public void Animate()
	{
		state++;
		// The last element is never animated here; it fades in together with the second-to-last
		// one.
		if (state >= elements.Length - 1)
		{
			return;
		}
		elements[state].gameObject.SetActive(true);
		elements[state].transform.localScale = Scaling;
		current = elements[state].DOFade(1f, 0.5f).OnComplete(AfterEffect);
		CustomActions();
		ComicsScript.Instance.StopAllCoroutines();
		ComicsScript.Instance.InputCheck(true);
		// For example, with 6 elements, showing panel 4 also fades panel 5 in over 1 second.
		if (state == elements.Length - 2)
		{
			elements[state + 1].gameObject.SetActive(true);
			elements[state].transform.localScale = Vector3.one;
			elements[state + 1].DOFade(1f, 1f);
		}
	}
}
