/*
 * Bobs the cloakroom hero between DefaultPos.y - diff and DefaultPos.y + diff, flipping the hero
 * and balloon animators and the elements controller at each end. Every third turn at the top
 * starts a fire animation. The weapon then fires as the hero passes its start height on the way
 * down. SetState shows the upgrade objects whose matching cloakroom state is 2.
 */
using UnityEngine;

public class CloakroomHero : MonoBehaviour
{
	public GameObject[] CloakRoomUpgrades;

	public Animator baloon;

	public Animator hero;

	public float diff;

	public Vector2 speedlimits;

	public CloakroomWeapon weapon;

	public CloakRoomAnimation CloakRoomElementsController;

	private Vector3 DefaultPos;

	private float curspeed;

	private float acceleration = 6f;

	private int cycleCount;

	/// <summary>
	/// Holds 1 while rising and -1 while falling.
	/// </summary>
	private int state = 1;

	private bool weaponFlag;

	private void Awake()
	{
		DefaultPos = base.transform.position;
		curspeed = 0f;
		hero.SetInteger("dir", 1);
		baloon.SetInteger("dir", 1);
	}

	private void OnEnable()
	{
		SetState();
		cycleCount = 0;
	}

	public void SetState()
	{
		// All upgrades but the last map to the same States index. The last one maps to the final
		// States entry.
		for (int i = 0; i < CloakRoomUpgrades.Length - 1; i++)
		{
			CloakRoomUpgrades[i].SetActive(CloakRoomManager.States[i] == 2);
		}
		CloakRoomUpgrades[CloakRoomUpgrades.Length - 1].SetActive(CloakRoomManager.States[CloakRoomManager.States.Length - 1] == 2);
		weapon.SetState();
	}

	private void StartFireAnim()
	{
		hero.Play("Fire");
		hero.SetBool("fireend", false);
	}

	private void Update()
	{
		switch (state)
		{
		case 1:
			// curspeed is a signed velocity along up. It grows by 6 per second until it reaches
			// speedlimits.y.
			if (curspeed < speedlimits.y)
			{
				curspeed += acceleration * Time.deltaTime;
			}
			base.transform.Translate(curspeed * Vector3.up * Time.deltaTime);
			if (base.transform.position.y >= DefaultPos.y + diff)
			{
				state = -1;
				hero.SetInteger("dir", 0);
				baloon.SetInteger("dir", 0);
				CloakRoomElementsController.SetTarget(0f);
				cycleCount++;
				// On cycles 3, 6, 9 and so on, the fire animation starts 0.65 seconds after the
				// turn.
				if (cycleCount % 3 == 0)
				{
					Invoke("StartFireAnim", 0.65f);
					weaponFlag = true;
				}
			}
			CloakRoomElementsController.OnUpdate();
			break;
		case -1:
			// curspeed falls toward speedlimits.x, and the hero only descends once it goes below
			// zero, so the turn at the top is gradual.
			if (curspeed > speedlimits.x)
			{
				curspeed -= acceleration * Time.deltaTime;
			}
			base.transform.Translate(curspeed * Vector3.up * Time.deltaTime);
			// Fires once per flagged cycle, when the hero falls past its rest height.
			if (weaponFlag && base.transform.position.y <= DefaultPos.y)
			{
				weaponFlag = false;
				hero.SetBool("fireend", true);
				weapon.Fire(base.transform.position + new Vector3(0.23f, -0.77f));
			}
			if (base.transform.position.y <= DefaultPos.y - diff)
			{
				state = 1;
				hero.SetInteger("dir", 1);
				baloon.SetInteger("dir", 1);
				CloakRoomElementsController.SetTarget(1f);
			}
			CloakRoomElementsController.OnUpdate();
			break;
		default:
			Debug.Log("Incorrect state");
			break;
		}
	}
}
