/*
 * Plays the intro comic page by page, then loads the tutorial scene. The static state is the
 * current page index, read by ComicsPage as well. next advances state, fades the old page out and
 * lets PageInit start the new one after transitionTime. Panels within a page advance through
 * InputCheck, whose coroutine waits for a tap, click or one-second timeout and then interrupts or
 * continues the page. LoadIntro and Skip end the comic.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ComicsScript : MonoBehaviour
{
	public static ComicsScript Instance;

	private static float transitionTime = 0.4f;

	private static float timeout = 1f;

	public static int state;

	public GameObject[] partObjs;

	public ComicsPage[] pages;

	public PushControl[] controls;

	public PushControl skip;

	public Animator top;

	public Animator bot;

	public Animator transition;

	private bool tweening;

	public void setActivePage(int page)
	{
		for (int i = 0; i < partObjs.Length; i++)
		{
			partObjs[i].SetActive(page == i);
		}
	}

	private void Awake()
	{
		Instance = this;
		foreach (PushControl pushControl in controls)
		{
			pushControl.Active = true;
		}
		// Controls 0 and 1 turn the page, and control 2 leaves the comic.
		controls[0].OnActivate += delegate
		{
			next();
		};
		controls[1].OnActivate += delegate
		{
			next();
		};
		controls[2].OnActivate += delegate
		{
			LoadIntro();
		};
		skip.OnActivate += delegate
		{
			Skip();
		};
		skip.Active = true;
		setActivePage(state);
		transition.transform.localScale = Vector3.one;
		// Only pages 0 and 1 play the page switch animation on load.
		if (state < 2)
		{
			transition.Play("TopPageSwitch");
		}
		PageInit();
	}

	private void Skip()
	{
		// Jumps to page 2 before LoadIntro, which disables that page's control and increments
		// state past it.
		state = 2;
		setActivePage(state);
		LoadIntro();
		StopAllCoroutines();
		skip.Active = false;
	}

	private void PageInit()
	{
		pages[state].SetDefaultState();
		skip.Active = true;
		Invoke("Proceed", transitionTime);
	}

	private void Proceed()
	{
		pages[state].Animate();
	}

	private void LoadIntro()
	{
		IntroLevel.first = false;
		controls[state].Active = false;
		foreach (SpriteRenderer sr in partObjs[state].GetComponentsInChildren<SpriteRenderer>())
		{
			sr.DOFade(0f, 1f);
		}
		state++;
		Invoke("IntroStart", 1f);
	}

	private void IntroStart()
	{
		transition.Play("TopPageSwitch");
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Tutorial);
	}

	private void setAlpha(SpriteRenderer sr, float alpha)
	{
		sr.color = SpriteManagement.GetAlphaWhite(alpha);
	}

	private void OnTransitionEnd()
	{
		// Runs transitionTime after next, once the old page has faded. It is hidden, its alpha
		// restored to 1 and its z shift undone.
		partObjs[state - 1].SetActive(false);
		foreach (SpriteRenderer spriteRenderer in partObjs[state - 1].GetComponentsInChildren<SpriteRenderer>())
		{
			Color color = spriteRenderer.color;
			color.a = 1f;
			spriteRenderer.color = color;
		}
		partObjs[state - 1].transform.Translate(0f, 0f, 2f);
	}

	private void next()
	{
		controls[state].Active = false;
		StopAllCoroutines();
		top.Play("TopPageSwitch");
		bot.Play("BotPageSwitch");
		// Shifts the old page 2 units along z while it fades, and OnTransitionEnd moves it back.
		partObjs[state].transform.Translate(0f, 0f, -2f);
		foreach (SpriteRenderer sr in partObjs[state].GetComponentsInChildren<SpriteRenderer>())
		{
			sr.DOFade(0f, transitionTime);
		}
		partObjs[state + 1].SetActive(true);
		state++;
		PageInit();
		Invoke("OnTransitionEnd", transitionTime);
	}

	public void InputCheck(bool animating)
	{
		tweening = animating;
		// Callers stop any earlier wait with StopAllCoroutines before or after this.
		StartCoroutine("checkForInput");
	}

	private IEnumerator checkForInput()
	{
		bool done = false;
		float timer = 0f;
		while (!done)
		{
			timer += Time.deltaTime;
			// After one second the wait ends anyway, which interrupts an animating panel or shows
			// the next one.
			if (timer >= timeout)
			{
				done = true;
			}
			if (Input.touchCount > 0)
			{
				foreach (Touch t in Input.touches)
				{
					// A touch counts only when it ends, and the mouse is checked only when there
					// are no touches.
					if (t.tapCount >= 1 && t.phase == TouchPhase.Ended)
					{
						done = true;
					}
				}
			}
			else if (Input.GetMouseButtonDown(0))
			{
				done = true;
			}
			yield return null;
		}
		if (tweening)
		{
			pages[state].Interrupt();
		}
		else if (state < pages.Length)
		{
			pages[state].Animate();
		}
		yield return null;
	}
}
