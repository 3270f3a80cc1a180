/*
 * Dims each try marker at index ChallengeTries or above to half alpha whenever the object is
 * enabled.
 */
using UnityEngine;

public class ChallengeTriesScript : MonoBehaviour
{
	public SpriteRenderer[] elements;

	public static int max = 5;

	private void OnEnable()
	{
		for (int i = 0; i < elements.Length; i++)
		{
			elements[i].color = SpriteManagement.GetAlphaWhite((i >= GameState.ChallengeTries) ? 0.5f : 1f);
		}
	}
}
