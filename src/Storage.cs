/*
 * Global holder for the three shared managers, all created by the static constructor before
 * Storage is first used.
 */
using pelrarix;

public static class Storage
{
    public static ControlManager ControlManager;
    public static PoolManager PoolManager;
    public static SpawnerManager SpawnerManager;

    static Storage()
    {
        PoolManager = new PoolManager();
        SpawnerManager = new SpawnerManager();
        ControlManager = new ControlManager();
    }
}
