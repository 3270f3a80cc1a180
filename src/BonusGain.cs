using UnityEngine;

/// <summary>
/// Survival-mode hit reward: adds value to the challenge bonus and pops its "+value" effect, which
/// floats up from the hit.
/// </summary>
public static class BonusGain
{
    private static float value = 10f;
    // SpecialEffects slot of the popup; slots 0 to 5 are already taken.
    private static int effect = 6;

    public static void Spawn(Vector3 position)
    {
        ChallengeScore.Add(value);
        SpecialEffects.Instance.createEffect(effect, position, Vector3.up, 1f);
    }
}
