using UnityEngine;
using UnityEngine.UI;

public class AccountTest : MonoBehaviour {

    public Text text;

    /// <summary>
    /// Android-only: lists the accounts of type com.google through JNI as "count:name,name,"; it
    /// throws on other platforms.
    /// </summary>
    void Start()
    {
        AndroidJavaClass clazz = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaClass clazz1 = new AndroidJavaClass("android.accounts.AccountManager");

        AndroidJavaObject activity = clazz.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject appContext = activity.Call<AndroidJavaObject>("getApplication");

        AndroidJavaObject manager = clazz1.CallStatic<AndroidJavaObject>("get", appContext);

        AndroidJavaObject accounts = manager.Call<AndroidJavaObject>("getAccountsByType", "com.google");

        AndroidJavaObject[] array = AndroidJNIHelper.ConvertFromJNIArray<AndroidJavaObject[]>(accounts.GetRawObject());

        // A trailing comma follows every name.
        string result = array.Length.ToString() + ":";

        for (int i = 0; i < array.Length; i++)
        {
            result += array[i].Get<string>("name") + ",";
        }

        text.text = result;
    }

}
