/*
 * Asks the Android account service, through JNI calls into Java, for every account of type
 * "com.google" and shows the count followed by each account name in the Text field. It builds the
 * chain current activity, then application context, then AccountManager, all inside Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccountTest : MonoBehaviour {

    public Text text;

    void Start()
    {
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass accountManagerClass = new AndroidJavaClass("android.accounts.AccountManager");

        AndroidJavaObject activity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplication");

        AndroidJavaObject manager = accountManagerClass.CallStatic<AndroidJavaObject>("get", appContext);

        AndroidJavaObject accounts = manager.Call<AndroidJavaObject>("getAccountsByType", "com.google");

        // getAccountsByType returns a Java array, so it is converted into C# wrappers before its
        // length and names can be read.
        AndroidJavaObject[] accountObjects = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(accounts.GetRawObject());

        // With two accounts the result reads "2:" then each name followed by a comma, so the
        // string always ends in a comma when any account exists.
        string result = accountObjects.Length.ToString() + ":";

        for (int i = 0; i < accountObjects.Length; i++)
        {
            result += accountObjects[i].Get<string>("name") + ",";
        }

        text.text = result;
    }

}
