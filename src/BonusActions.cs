using UnityEngine;

public static class BonusActions
{
    /// <summary>
    /// Indexed by bonus id: 0 meteor, 1 grab hands, 2 fist, 3 shield. The same index selects
    /// BonusInterface.elements and its timers.
    /// </summary>
    private static BonusElement.Effect[] actions = new BonusElement.Effect[4];

    public static void Init()
    {
        //Shield
        actions[3] = position =>
        {
            ShieldHandScript.Spawn();
        };

        //Meteor
        actions[0] = position =>
        {
            StrikeHandScript.Spawn(position);
            CameraShakeScript.CameraShake(new Vector3(0.2f, 0), 0.1f, true);
            MeteorScript.count = MeteorScript.MeteorGrades[BonusInterface.Instance.elements[0].Grade];
            MeteorScript.spawn.Interval.Frozen = false;
            SkyScript.ChangeSkyColor(true, false);
        };

        //Fist
        actions[2] = position =>
        {
            SwipeHandScript.Spawn();
        };

        //GrabHands
        actions[1] = position =>
        {
            GrabHandsController.Instance.SpawnHands(4);
        };
        
        // The swipe result runs one above the action id, and 0 means no bonus.
        MHControlScript.Instance.bonus.OnActivate += () => { BonusSwipe(); };


        for (int i = 0; i < actions.Length; i++)
        {
            // Needs at least four elements, and they must already exist, so this runs after the
            // elements are initialised in BonusInterface.Start.
            BonusInterface.Instance.elements[i].effect = actions[i];
        }
    }

    public static void BonusSwipe()
    {
        int result = MHControlScript.Instance.bonus.Result;
        // && binds tighter than ||, so this skips on no result, on the fist while the swipe hand
        // is slowed, or on the shield (result 4) while already invincible.
        if (result == 0 || result == 3 && SwipeHandScript.slowed ||
            result == 4 && MHControlScript.Instance.Invincible)
            return;
        BonusInterface.Instance.Action(result - 1);
    }





}
