/*
 * Holds the game's persistent state in static fields and moves it to and from a binary save file
 * under Application.persistentDataPath. load deserializes a SaveData through a binder that limits
 * which types may appear, then extract copies it into these fields and into static fields of other
 * game classes. save does the reverse: it rebuilds a SaveData from the live values and overwrites
 * the file. A missing file, or one with a different version string, leads to SetInitState, which
 * writes a fresh file. extract and save read SpawnerScript.Instance and BonusInterface.Instance,
 * so those must exist before either runs.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using Facebook.Unity;
using SimpleJSON;

public static class GameState
{
    /// <summary>
    /// 0 for a Russian system language and 1 otherwise (set in the static constructor); used as the
    /// index into every localized array.
    /// </summary>
    public static int LanguageId = 0;

    /// <summary>
    /// Compared with the stored version on load; a save with any other value is deleted and
    /// replaced by a fresh state.
    /// </summary>
    public static string Version = "final";

    public static int coins = 0;
    /// <summary>
    /// 1-based number of the furthest unlocked level across both worlds; advance stops increasing
    /// it at size*2.
    /// </summary>
    public static int progress = 1;
    public static int[] GarageGrades = new int[4];
    public static int[] LavkaGrades = new int[4];
    public static int DoubleCoins = 0;

    public static float IngameTime = 0;

    public static int ChallengeRecord = 0;
    public static bool challenge = false;


    public static bool TutorialFinished = false;
    public static bool GooglePlayAuth = false;
    public static bool World2Unlocked = false;
    public static bool NoAds = false;
    public static Twitter.AccessTokenResponse TwitterAccess;
    public static bool SecretCompleted = false;
    public static bool AuthorRewardGiven = false;
    public static bool PremiumPurchase = false;
    public static bool FreeSurvivalGiven = false;
    public static bool SecretInfo = false;
    public static bool PdfUnlocked = false;
    public static string LastAdWatched = string.Empty;
    public static int AdCount = 0;
    public static int GameStartCount = 0;
    public static int ChallengeTries = 5;
    /// <summary>
    /// Levels per world; advance, SetProgress and GameStateManager derive level positions from it.
    /// </summary>
    public static int size = 10;

    /// <summary>
    /// Assigned only in extract, either from the save or as an empty dictionary when the save has
    /// none.
    /// </summary>
    private static Dictionary<string, string> ExtraData;

    static GameState()
    {
        LanguageId = Application.systemLanguage == SystemLanguage.Russian ? 0 : 1;
        return;
    }

    private static void SaveExtraData(string key, string data)
    {
        if(ExtraData.ContainsKey(key))
        {
            ExtraData[key] = data;
        }
        else
        {
            ExtraData.Add(key, data);
        }
        // Every write rewrites the whole save file.
        save();
    }

    private static string GetExtraData(string key, bool numeric = false)
    {
        if (ExtraData.ContainsKey(key))
            return ExtraData[key];
        // Numeric lookups get "0" for a missing key, so the caller can parse the result.
        return numeric ? "0" : string.Empty;
    }

    public static bool IsAllGold()
    {
        // Gold means progress of at least 3; with no levels at all the result is true.
        for (int group = 0; group < SpawnerScript.EventInfos.Length; group++)
        {
            for (int id = 0; id < SpawnerScript.EventInfos[group].Length; id++)
            {
                if (SpawnerScript.EventInfos[group][id].progress < 3)
                {
                    return false;
                }
            }
        }

        return true;
    }

    public static void extract(SaveData sd)
    {
        coins = sd.coins;
        progress = sd.progress;
        IngameTime = sd.IngameTime;
        // Array fields take the save's arrays by reference, and each garage grade is also pushed
        // into the static field of the class that uses it; save reads them back in the same slot
        // order.
        GarageGrades = sd.GarageGrades;
        MHControlScript.Brutan = sd.GarageGrades[0];
        WeaponScript.Grade = sd.GarageGrades[1];
        StarScoreDisplay.Grade = sd.GarageGrades[2];
        ParachuteManScript.Grade = sd.GarageGrades[3];

        LavkaGrades = sd.LavkaGrades;
        TutorialFinished = sd.TutorialFinished;

        for (int i = 0; i < BonusInterface.Instance.elements.Length; i++)
        {
            // LavkaGrades is indexed up to the element count, so the saved array needs at least
            // that many entries.
            BonusInterface.Instance.elements[i].Grade = LavkaGrades[i];
        }

        DoubleCoins = sd.DoubleCoins;

        for (int i = 0; i < sd.World1Quests.Length; i++)
        {
            // Assumes World1 and World2 hold at least as many levels as the saved quest arrays.
            SpawnerScript.Instance.World1[i].GetComponent<EventInfo>().progress = sd.World1Quests[i];
        }

        for (int i = 0; i < sd.World2Quests.Length; i++)
        {
            SpawnerScript.Instance.World2[i].GetComponent<EventInfo>().progress = sd.World2Quests[i];
        }

        World2Unlocked = sd.World2Unlocked;
        BonusInterface.Grade = sd.BonusUnlocked;
        CloakRoomManager.States = sd.CloakRoomState;
        TwitterAccess = sd.TwitterAccess;
        NoAds = sd.NoAds;
        MusicScript.MusicVolume = sd.MusicVolume;
        MusicScript.SoundVolume = sd.SoundVolume;
        SecretCompleted = sd.SecretCompleted;
        ChallengeRecord = sd.ChallengeRecord;
        AuthorRewardGiven = sd.AuthorRewardGiven;
        PremiumPurchase = sd.PremiumPurchase;
        FreeSurvivalGiven = sd.FreeSurvivalGiven;
        SecretInfo = sd.SecretInfo;
        PdfUnlocked = sd.PdfUnlocked;
        LastAdWatched = sd.LastAdWatched;
        AdCount = sd.AdCount;

        // BinaryFormatter does not run field initializers, so a save written without ExtraData
        // deserializes it as null; the check replaces that with an empty dictionary.
        ExtraData = sd.ExtraData == null ? new Dictionary<string, string>() : sd.ExtraData;
    }

    private static void SetInitState()
    {
        coins = 0;
        AnalyticsManager.Instance.FirstLaunch();
        MusicScript.MusicVolume = 1;
        MusicScript.SoundVolume = 1;
        // Writing at once means the next load finds a file with the current version.
        save();
    }

    public static void ClearSaveData()
    {
        if (File.Exists(Application.persistentDataPath + "/saveData.dat"))
        {
            File.Delete(Application.persistentDataPath + "/saveData.dat");
        }
    }

    public static void load()
    {
        if (File.Exists(Application.persistentDataPath + "/saveData.dat"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            // The binder rejects any type outside the allowed assemblies and namespaces, which
            // makes Deserialize throw instead of building that type.
            bf.Binder = new SaveDataBinder();
            SaveData data;
            using (FileStream file = File.Open(Application.persistentDataPath + "/saveData.dat", FileMode.Open))
                data = (SaveData)bf.Deserialize(file);

            if (data.version == Version)
            {
                extract(data);
            }
            else
            {
                // A version mismatch discards the old progress entirely rather than converting it.
                File.Delete(Application.persistentDataPath + "/saveData.dat");
                SetInitState();
            }
        }
        else
        {
            SetInitState();
        }
    }

    public static void save()
    {
        BinaryFormatter bf = new BinaryFormatter();
        FileStream file = File.Create(Application.persistentDataPath + "/saveData.dat");

        SaveData data = new SaveData();

        data.version = Version;
        data.coins = coins;

        data.progress = progress;

        data.IngameTime = IngameTime;

        // Slot order must match extract: 0 Brutan, 1 weapon, 2 star score, 3 parachute.
        data.GarageGrades = new int[4];
        data.GarageGrades[0] = MHControlScript.Brutan;
        data.GarageGrades[1] = WeaponScript.Grade;
        data.GarageGrades[3] = ParachuteManScript.Grade;
        data.GarageGrades[2] = (int)StarScoreDisplay.Grade;

        data.LavkaGrades = new int[4];
        for (int i = 0; i < BonusInterface.Instance.elements.Length; i++)
        {
            data.LavkaGrades[i] = BonusInterface.Instance.elements[i].Grade;
        }

        // Each world's quest array has a fixed length of 10 and is filled from the live EventInfo
        // components.
        data.World1Quests = new int[10];
        data.World2Quests = new int[10];
        data.World2Quests = new int[10];

        data.DoubleCoins = DoubleCoins;

        data.TutorialFinished = TutorialFinished;

        data.BonusUnlocked = BonusInterface.Grade;

        for (int i = 0; i < data.World1Quests.Length; i++)
        {
            data.World1Quests[i] = SpawnerScript.Instance.World1[i].GetComponent<EventInfo>().progress;
        }

        for (int i = 0; i < data.World2Quests.Length; i++)
        {
            data.World2Quests[i] = SpawnerScript.Instance.World2[i].GetComponent<EventInfo>().progress;
        }

        data.World2Unlocked = World2Unlocked;
        data.CloakRoomState = CloakRoomManager.States;
        data.NoAds = NoAds;
        data.TwitterAccess = TwitterAccess;
        data.MusicVolume = MusicScript.MusicVolume;
        data.SoundVolume = MusicScript.SoundVolume;
        data.SecretCompleted = SecretCompleted;
        data.ChallengeRecord = ChallengeRecord;
        data.AuthorRewardGiven = AuthorRewardGiven;
        data.PremiumPurchase = PremiumPurchase;
        data.FreeSurvivalGiven = FreeSurvivalGiven;
        data.SecretInfo = SecretInfo;
        data.PdfUnlocked = PdfUnlocked;
        data.LastAdWatched = LastAdWatched;
        data.AdCount = AdCount;
        data.ExtraData = ExtraData;

        bf.Serialize(file, data);
        file.Close();
    }
	
    public static void advance()
    {
        // At the last level (20 with size 10) only SecretInfo is set; below it progress goes up by
        // one and is saved, so 5 becomes 6.
        if(progress == size * 2)
        {
            SecretInfo = true;
        }

        if (progress < size*2)
        {
            AnalyticsManager.Instance.LevelCompletedProgress(progress);
            progress++;
            save();
        }
    }

    public static void AddCoins(int value)
    {
        coins += value;
        MoneyInfo.upd();
        save();
    }

    public static bool SpendCoins(int cost)
    {
        // A cost above the balance returns false and leaves coins unchanged; unlike AddCoins this
        // does not call save, so the new balance is written on the next save.
        if(cost <= coins)
        {
            coins -= cost;
            MoneyInfo.upd();
            return true;
        }
        return false;
    }

    public static void SetProgress()
    {
        // Number of opened chapters: ceil(progress/size) for progress of 1 or more, and 0 for
        // progress 0. Progress 13 with size 10 gives 12/10 + 1 = 2.
        int levelProgress = (progress - 1) / size + ((progress == 0) ? 0 : 1);
        NewMenuScript.Instance.openedChapters = levelProgress;
        for (int i = 0; i < levelProgress; i++)
        {
            // Earlier chapters show 10 opened levels and the last chapter shows the remainder; for
            // progress 13 the two chapters get 10 and 3.
            NewMenuScript.Instance.newChapters[i].opened = (i != levelProgress - 1) ? 10 : (progress - size * i);
        }
    }

    private sealed class SaveDataBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Type.GetType returns null for a name it cannot resolve, and that also falls through
            // to the exception.
            Type type = Type.GetType(typeName + ", " + assemblyName);
            // Allowed types: those from the assembly of SaveData, from the Twitter token's
            // assembly, or core-library types in System and System.Collections.Generic other than
            // System.DelegateSerializationHolder.
            if (type != null && (type.Assembly == typeof(SaveData).Assembly
                || type.Assembly == typeof(Twitter.AccessTokenResponse).Assembly
                || (type.Assembly == typeof(object).Assembly
                    && (type.Namespace == "System" || type.Namespace == "System.Collections.Generic")
                    && type.FullName != "System.DelegateSerializationHolder")))
            {
                return type;
            }
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

    /// <summary>
    /// BinaryFormatter matches fields by name, so renaming or retyping a field here breaks loading
    /// of existing save files.
    /// </summary>
    [Serializable]
    public class SaveData
    {
        public string version;

        public int coins;
        public int progress;
        public int[] GarageGrades;
        public int[] LavkaGrades;
        public int[] World1Quests;
        public int[] World2Quests;
        public int[] World3Quests;
        public int ChallengeRecord;

        public int DoubleCoins;

        public float IngameTime;

        public bool TutorialFinished;
        public int BonusUnlocked;
        public bool World2Unlocked;
        public int[] CloakRoomState;
        public bool NoAds;
        public Twitter.AccessTokenResponse TwitterAccess;
        public float MusicVolume;
        public float SoundVolume;
        public bool SecretCompleted;
        public bool AuthorRewardGiven;
        public bool PremiumPurchase;
        public bool FreeSurvivalGiven;
        public bool SecretInfo;
        public bool PdfUnlocked;
        public string LastAdWatched;
        public int AdCount;
        public Dictionary<string, string> ExtraData = new Dictionary<string, string>();
    }
}
