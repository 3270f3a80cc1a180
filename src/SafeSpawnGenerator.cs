/*
 * Static spawn helpers driven by LastSpawn and Timer, which Reset zeroes together with id.
 */
using UnityEngine;

public static class SafeSpawnGenerator
{
    public static int LastSpawn = 0;
    public static float Timer;
    public static int id;

    public static void Reset()
    {
        LastSpawn = 0;
        id = 0;
        Timer = 0;
    }

    public static bool IgnoreClimbers()
    {
        // Integer Random.Range excludes 100, so 35 of the 100 values pass, a 35% chance.
        return Random.Range(0, 100) < 35;
    }
    public static Vector3 GetSafePosition()
    {
        switch(LastSpawn)
        {
            case 1:
                return new Vector3(11, Random.Range(-1.5f,0), 0);
            case -1:
                return new Vector3(11, Random.Range(1, 2.5f), 0);
            default:
                return Vector3.zero;
        }
    }
    public static bool SpawnCondition(float TimeCondition = 2)
    {

        if (IgnoreClimbers())
            return false;

        // Even when LastSpawn is set and Timer is under TimeCondition, the 35% roll can still
        // refuse.
        return LastSpawn != 0 && TimeCondition > Timer;
    }
}
