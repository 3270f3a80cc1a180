/*
 * Runs a shop of nine items whose states live in the static States array, with each item's Info
 * sprite chosen by its state value. From state 0, coins are spent and the state jumps to 2; states
 * 1 and 2 toggle for free. ControlPush records currentId and shows the item's header, description
 * and price. SwitchState or PurchaseConfirm then act on that item, refresh the hero and save.
 * Turning on an item from border up to the second-to-last drops any other such item at 2 back to
 * 1.
 */
using System.Collections;
using UnityEngine;

public class CloakRoomManager : MonoBehaviour
{
	public static CloakRoomManager Instance;

	/// <summary>
	/// Challenge record needed before item 8 can be switched.
	/// </summary>
	private static float ChallengeScoreLimit = 750f;

	public static int border = 4;

	/// <summary>
	/// Shared across scenes and indexed by item id. Each value also indexes the state sprite
	/// arrays.
	/// </summary>
	public static int[] States = new int[9];

	public Animator MessageBox;

	public SpriteRenderer[] Info;

	public PushControl[] Controls;

	public Sprite[] StateImagesRu;

	public Sprite[] StateImagesEn;

	public Sprite[] Numbers;

	public int[] values;

	public PushControl confirm;

	public PushControl cancel;

	public SpriteRenderer[] nums;

	public SpriteRenderer pic;

	public GameObject[] names;

	public GameObject fade;

	public CloakroomHero hero;

	public GameObject[] headers;

	public GameObject[] descriptions;

	public Sprite[] stateSprites;

	public PushControl switchState;

	private Sprite[] sprites;

	private SpriteRenderer stateButton;

	/// <summary>
	/// Item currently shown, or -1 when none. Most actions do nothing at -1.
	/// </summary>
	private int currentId = -1;

	/// <summary>
	/// False during the CountDown after a purchase box closes, while ControlPush ignores taps.
	/// </summary>
	private bool active = true;

	private Sprite[] GetSpriteArray()
	{
		// Language 0 uses the Ru set and language 1 the En set.
		switch (GameState.LanguageId)
		{
		case 0:
			return StateImagesRu;
		case 1:
			return StateImagesEn;
		default:
			return null;
		}
	}

	private void Awake()
	{
		Instance = this;
		for (int i = 0; i < Controls.Length; i++)
		{
			Controls[i].Active = true;
			// Copying i binds each closure to its own index rather than to the loop's final value.
			int k = i;
			Controls[i].OnActivate += delegate
			{
				ControlPush(k);
			};
		}
		cancel.Active = true;
		cancel.OnActivate += delegate
		{
			PurchaseCancel();
		};
		confirm.Active = true;
		confirm.OnActivate += delegate
		{
			PurchaseConfirm();
		};
		// Keeps each item's icon from its control so the message box can show it. This needs at
		// least as many controls as States entries.
		sprites = new Sprite[States.Length];
		for (int j = 0; j < sprites.Length; j++)
		{
			sprites[j] = Controls[j].GetComponent<SpriteRenderer>().sprite;
		}
		stateButton = switchState.GetComponent<SpriteRenderer>();
		switchState.OnActivate += delegate
		{
			SwitchState();
		};
		switchState.Active = true;
		for (int l = 0; l < headers.Length; l++)
		{
			headers[l].SetActive(false);
		}
		SetRoomState();
		MessageBox.gameObject.SetActive(false);
	}

	public void SetRoomState()
	{
		for (int i = 0; i < States.Length; i++)
		{
			Info[i].sprite = GetSpriteArray()[States[i]];
		}
	}

	public void SetMessageBoxInfo(int id)
	{
		string price = values[id].ToString();
		for (int i = 0; i < nums.Length; i++)
		{
			// Each price digit picks a digit sprite. For example, price 250 sets nums to sprites
			// 2, 5 and 0, so the price needs at least nums.Length digits.
			nums[i].sprite = Numbers[int.Parse(price[i].ToString())];
		}
		pic.sprite = sprites[id];
		for (int j = 0; j < names.Length; j++)
		{
			names[j].SetActive(j == id);
		}
		MoneyInfo.SetActive(true, true);
		currentId = id;
	}

	public void PurchaseCancel()
	{
		if (currentId != -1)
		{
			currentId = -1;
			fade.SetActive(false);
			MenuSounds.StopSound();
			MessageBox.Play("CloakRoomPageExit");
			MoneyInfo.SetActive(false, true);
			active = false;
			StartCoroutine("CountDown");
		}
	}

	public void PurchaseConfirm()
	{
		if (currentId == -1)
		{
			return;
		}
		// If spending fails, the error sound plays and the box stays open with currentId kept.
		if (GameState.SpendCoins(values[currentId]))
		{
			MenuSounds.PlaySound(MenuSounds.ClipName.Buy);
			// Items from border to the second-to-last clear the others at 2 before rising, and the
			// weapon sprite follows.
			if (currentId >= border && currentId != States.Length - 1)
			{
				ResetProjectileStates();
				States[currentId] += 2;
				WeaponScript.Instance.SetSprite();
			}
			else
			{
				States[currentId] += 2;
			}
			Info[currentId].sprite = GetSpriteArray()[States[currentId]];
			hero.SetState();
		}
		else
		{
			MenuSounds.PlaySound(MenuSounds.ClipName.Error);
			return;
		}
		currentId = -1;
		fade.SetActive(false);
		MoneyInfo.SetActive(false, true);
		MessageBox.Play("CloakRoomPageExit");
		active = false;
		StartCoroutine("CountDown");
		GameState.save();
	}

	private void ResetProjectileStates()
	{
		// Scans border to the second-to-last item. For example, with item 5 at 2, buying item 6
		// sets item 5 to 1 and item 6 to 2.
		for (int i = border; i < States.Length - 1; i++)
		{
			if (States[i] == 2)
			{
				States[i]--;
				Info[i].sprite = GetSpriteArray()[States[i]];
			}
		}
	}

	private IEnumerator CountDown()
	{
		// Waits about 0.8 seconds of frames before ControlPush accepts taps again.
		for (float t = 0.8f; t > 0f; t -= Time.deltaTime)
		{
			yield return null;
		}
		active = true;
		yield return null;
	}

	public void SwitchState()
	{
		if (currentId == -1)
		{
			return;
		}
		// Item 7 stays locked until the premium purchase and item 8 until the challenge record
		// reaches 750, and taps on them then do nothing.
		if (currentId == 7 && !GameState.PremiumPurchase)
		{
			return;
		}
		if (currentId == 8 && GameState.ChallengeRecord < ChallengeScoreLimit)
		{
			return;
		}
		switch (States[currentId])
		{
		// State 0 buys the item as PurchaseConfirm does, but keeps the panel open.
		case 0:
			if (GameState.SpendCoins(values[currentId]))
			{
				MenuSounds.PlaySound(MenuSounds.ClipName.Buy);
				if (currentId >= border && currentId != States.Length - 1)
				{
					ResetProjectileStates();
					States[currentId] += 2;
					WeaponScript.Instance.SetSprite();
				}
				else
				{
					States[currentId] += 2;
				}
				Info[currentId].sprite = GetSpriteArray()[States[currentId]];
				hero.SetState();
			}
			else
			{
				MenuSounds.PlaySound(MenuSounds.ClipName.Error);
			}
			break;
		// Turning an item on from 1 costs nothing. Exclusive items first drop any other active
		// one.
		case 1:
			if (currentId >= border && currentId != States.Length - 1)
			{
				ResetProjectileStates();
			}
			States[currentId]++;
			if (currentId >= border && currentId != States.Length - 1)
			{
				WeaponScript.Instance.SetSprite();
			}
			Info[currentId].sprite = GetSpriteArray()[States[currentId]];
			hero.SetState();
			break;
		// Turning an item off returns it from 2 to 1 without any refund.
		case 2:
			States[currentId]--;
			if (currentId >= border && currentId != States.Length - 1)
			{
				WeaponScript.Instance.SetSprite();
			}
			Info[currentId].sprite = GetSpriteArray()[States[currentId]];
			hero.SetState();
			break;
		}
		// The switch button sprite follows the new state after every branch.
		stateButton.sprite = stateSprites[States[currentId]];
		GameState.save();
	}

	public void ControlPush(int id)
	{
		if (active)
		{
			MenuSounds.PlaySound(MenuSounds.ClipName.Click);
			currentId = id;
			for (int i = 0; i < headers.Length; i++)
			{
				headers[i].SetActive(i == id);
			}
			for (int j = 0; j < descriptions.Length; j++)
			{
				descriptions[j].SetActive(j == id);
			}
			string price = values[id].ToString();
			for (int k = 0; k < nums.Length; k++)
			{
				nums[k].sprite = Numbers[int.Parse(price[k].ToString())];
			}
			stateButton.sprite = stateSprites[States[currentId]];
			// Locked items show the button at half alpha, matching the early returns in
			// SwitchState.
			if (id == 7 && !GameState.PremiumPurchase)
			{
				stateButton.color = SpriteManagement.GetAlphaWhite(0.5f);
			}
			else if (id == 8 && GameState.ChallengeRecord < ChallengeScoreLimit)
			{
				stateButton.color = SpriteManagement.GetAlphaWhite(0.5f);
			}
			else
			{
				stateButton.color = SpriteManagement.VisibleWhite;
			}
		}
	}
}
