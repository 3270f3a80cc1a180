/*
 * Drives a chapter menu of ten part buttons split across two holders. It moves a pointer to the
 * chosen part and flips between the holders. Init wires the buttons and caches the pointer
 * renderer, so it must run before OnUpdate or switchParts. partPush and switchParts only set flags
 * and targets. OnUpdate, called each frame by the owner, carries out the fades, scaling and button
 * rotation and clears the flags when done. The static borderFadeSpeed is shared by every Chapter,
 * and its sign sets the fade direction.
 */
using System;
using DG.Tweening;
using UnityEngine;

[Serializable]
public class Chapter
{
	/// <summary>
	/// For each unit of fade, the selected part grows or shrinks by this much on x and y, so a full
	/// fade-in leaves it about 0.15 larger than defaultScale.
	/// </summary>
	private static Vector3 scaleModifier = new Vector3(0.15f, 0.15f, 0f);

	private static Vector3 borderScaleModifier = new Vector3(1f, 1f, 0f);

	/// <summary>
	/// A magnitude of 5 gives a full alpha fade in about 0.2 seconds. A negative value fades the
	/// pointer out and a positive one fades it in.
	/// </summary>
	private static float borderFadeSpeed = -5f;

	private static Vector2 switchButtonRotation = new Vector2(0f, 180f);

	/// <summary>
	/// Pointer x, z and the five row heights. A part maps to its row by index % 5, so parts 2 and 7
	/// share a row.
	/// </summary>
	private static float pointerx = -5.2f;

	private static float[] pointery = new float[5] { 1.1f, 0.3f, -0.5f, -1.3f, -2.1f };

	private static float pointerz = -0.1f;

	private static float disabledAlpha = 0.5f;

	public GameObject main;

	public PushControl[] parts;

	public PushControl switchButton;

	public PointerScript pointer;

	public GameObject[] partHolders;

	public PushControl play;

	public Vector3 defaultScale;

	/// <summary>
	/// Index of the highlighted part, or -1 when none.
	/// </summary>
	private int selection = -1;

	/// <summary>
	/// Holder currently shown, 0 or 1. Holder h covers parts switchIndex*h up to
	/// switchIndex*h+switchIndex-1.
	/// </summary>
	private int selectedPart;

	/// <summary>
	/// Number of unlocked parts, counted from index 0.
	/// </summary>
	public int opened;

	public int switchIndex;

	private bool switchingParts;

	private bool switchingSelection;

	/// <summary>
	/// Part to select once the pointer has faded out. A value of -1 just clears the selection.
	/// </summary>
	private int next;

	private SpriteRenderer pointerRend;

	/// <summary>
	/// Progress of the holder flip, running from 0 to 1 when leaving holder 0 and from 1 to 0 when
	/// leaving holder 1.
	/// </summary>
	private float t;

	private bool alphaSet;

	public void setAlpha()
	{
		// The first call sets every part: the first opened parts become opaque and clickable, the
		// rest half alpha with colliders off. Later calls only reset the alpha of the shown
		// holder's parts and leave the colliders as they are.
		if (!alphaSet)
		{
			for (int i = 0; i < opened; i++)
			{
				foreach (SpriteRenderer spriteRenderer in parts[i].GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.color = SpriteManagement.VisibleWhite;
				}
				parts[i].GetComponent<Collider>().enabled = true;
			}
			for (int k = opened; k < parts.Length; k++)
			{
				foreach (SpriteRenderer spriteRenderer in parts[k].GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.color = SpriteManagement.GetAlphaWhite(disabledAlpha);
				}
				parts[k].GetComponent<Collider>().enabled = false;
			}
			alphaSet = true;
			return;
		}
		for (int l = switchIndex * selectedPart; l < switchIndex * selectedPart + switchIndex; l++)
		{
			float a = ((l >= opened) ? disabledAlpha : 1f);
			foreach (SpriteRenderer spriteRenderer in parts[l].GetComponentsInChildren<SpriteRenderer>())
			{
				spriteRenderer.color = SpriteManagement.GetAlphaWhite(a);
			}
		}
	}

	public void autoSelect()
	{
		// Selects the first part only when nothing is selected and holder 0 is showing.
		if (selection == -1 && selectedPart == 0)
		{
			partPush(0);
		}
	}

	public void partPush(int part)
	{
		// The quest display updates even when a running animation blocks the selection change
		// below.
		MenuQuestDisplay.part = part;
		MenuQuestDisplay.Instance.ShowTasks();
		if (!switchingParts && !switchingSelection)
		{
			switchingSelection = true;
			if (selection == -1)
			{
				next = part;
				// Forcing the speed negative makes OnUpdate fade the current pointer out before it
				// moves to next.
				borderFadeSpeed = 0f - Mathf.Abs(borderFadeSpeed);
			}
			else
			{
				next = part;
				borderFadeSpeed = 0f - Mathf.Abs(borderFadeSpeed);
			}
		}
	}

	public void switchParts()
	{
		if (!switchingParts && !switchingSelection)
		{
			switchingParts = true;
			// Starting t at the current holder index lets OnUpdate drive it toward the other end.
			t = selectedPart;
			if (selection != -1)
			{
				// Any selection is dropped at once, so the pointer stays hidden during the flip.
				parts[selection].transform.localScale = defaultScale;
				pointer.transform.localScale = Vector3.zero;
				Color color = pointerRend.color;
				color.a = 0f;
				pointerRend.color = color;
				selection = -1;
			}
			// The hidden holder must be active for its parts to fade in.
			partHolders[Mathf.Abs(selectedPart - 1)].SetActive(true);
		}
	}

	public void OnUpdate()
	{
		if (switchingParts)
		{
			float step = Time.deltaTime * Mathf.Abs(borderFadeSpeed);
			for (int i = switchIndex * selectedPart; i < switchIndex * selectedPart + switchIndex; i++)
			{
				// Locked parts change at half rate, so over a flip their alpha moves by half as
				// much as that of unlocked parts.
				float partStep = ((i >= opened) ? (step / 2f) : step);
				foreach (SpriteRenderer spriteRenderer in parts[i].GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.color = SpriteManagement.GetAlphaWhite(spriteRenderer.color.a - partStep);
				}
			}
			for (int k = switchIndex * Mathf.Abs(selectedPart - 1); k < switchIndex * Mathf.Abs(selectedPart - 1) + switchIndex; k++)
			{
				float partStep = ((k >= opened) ? (step / 2f) : step);
				foreach (SpriteRenderer spriteRenderer in parts[k].GetComponentsInChildren<SpriteRenderer>())
				{
					spriteRenderer.color = SpriteManagement.GetAlphaWhite(spriteRenderer.color.a + partStep);
				}
			}
			switch (selectedPart)
			{
			case 0:
				t += step;
				break;
			case 1:
				t -= step;
				break;
			}
			// With t at 0 the button sits at 180 degrees, and with t at 1 it sits at 0 degrees.
			switchButton.transform.rotation = Quaternion.Euler(0f, Mathf.Lerp(switchButtonRotation.x, switchButtonRotation.y, 1f - t), 0f);
			// The flip ends once t passes either bound. For example, leaving holder 0 at a speed
			// of 5, t passes 1 after roughly 0.2 seconds.
			if (t > 1f || t < 0f)
			{
				switchingParts = false;
				partHolders[selectedPart].SetActive(false);
				selectedPart = Mathf.Abs(selectedPart - 1);
				// Auto-selects the new holder's first part if it is unlocked. For example, moving
				// to holder 1 with opened 7 gives 5 < 7, so part 5 is pushed.
				if (5 * selectedPart < opened)
				{
					partPush(5 * selectedPart);
				}
			}
		}
		else
		{
			if (!switchingSelection)
			{
				return;
			}
			// During a selection change, the pointer fades and scales with the signed speed, and
			// the selected part scales along with it.
			pointerRend.color = SpriteManagement.GetAlphaWhite(pointerRend.color.a + Time.deltaTime * borderFadeSpeed);
			pointer.transform.localScale += Time.deltaTime * borderFadeSpeed * borderScaleModifier;
			if (selection != -1)
			{
				parts[selection].transform.localScale += Time.deltaTime * borderFadeSpeed * scaleModifier;
			}
			// Once fully faded out, the pointer jumps to next's row and the speed flips to fade it
			// back in.
			if (pointerRend.color.a < 0f)
			{
				if (next == -1)
				{
					selection = -1;
					switchingSelection = false;
					return;
				}
				pointer.changePosition(new Vector3(pointerx, pointery[next % 5], pointerz));
				borderFadeSpeed = 0f - borderFadeSpeed;
				pointer.transform.localScale = Vector3.zero;
				// Starting just above zero keeps the fade-out branch from firing again on the next
				// frame.
				pointerRend.color = SpriteManagement.GetAlphaWhite(0.01f);
				if (selection != -1)
				{
					// Restores the old part's size before the selection moves on.
					parts[selection].transform.localScale = defaultScale;
				}
				selection = next;
			}
			else if (pointerRend.color.a > 1f)
			{
				// Clamps the pointer to fully visible and ends the change.
				pointerRend.color = SpriteManagement.VisibleWhite;
				switchingSelection = false;
				pointer.transform.localScale = Vector3.one;
			}
		}
	}

	public void startGame()
	{
		MenuQuestDisplay.Instance.Clear();
		MoneyInfo.Instance.Active = false;
		// The selected part index becomes the level to load.
		CustomLoadingManager.level = selection;
		LoadableObjectManager.LoadLevel((int)LoadableObjectManager.SceneType.Game);
	}

	public void Init()
	{
		// Handlers are wired for parts 0 to 9, so parts needs at least ten entries.
		parts[0].OnActivate += delegate
		{
			partPush(0);
		};
		parts[1].OnActivate += delegate
		{
			partPush(1);
		};
		parts[2].OnActivate += delegate
		{
			partPush(2);
		};
		parts[3].OnActivate += delegate
		{
			partPush(3);
		};
		parts[4].OnActivate += delegate
		{
			partPush(4);
		};
		parts[5].OnActivate += delegate
		{
			partPush(5);
		};
		parts[6].OnActivate += delegate
		{
			partPush(6);
		};
		parts[7].OnActivate += delegate
		{
			partPush(7);
		};
		parts[8].OnActivate += delegate
		{
			partPush(8);
		};
		parts[9].OnActivate += delegate
		{
			partPush(9);
		};
		play.OnActivate += delegate
		{
			startGame();
		};
		play.Active = true;
		foreach (PushControl pushControl in parts)
		{
			pushControl.Active = true;
		}
		switchButton.Active = true;
		switchButton.OnActivate += delegate
		{
			switchParts();
		};
		// Only the current holder stays visible at start.
		partHolders[Mathf.Abs(selectedPart - 1)].SetActive(false);
		pointerRend = pointer.GetComponent<SpriteRenderer>();
	}
}
