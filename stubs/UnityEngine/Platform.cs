// Stand-in for UnityEngine's platform side: Time, Input, Screen, Application, Debug, attributes, IMGUI,
// Social and Android JNI. The host sets input, screen size and the IMGUI answers through Host.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode { None, Escape, Return, KeypadEnter, Space, W, E }

    /// <summary>Input for the coming frame, as Host set it; cleared after each frame.</summary>
    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        internal static Vector3 mouse;
        internal static readonly HashSet<int> buttons = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static int touchCount { get { return touchList.Length; } }
        public static Vector3 mousePosition { get { return mouse; } }
        public static bool GetMouseButton(int b) { return buttons.Contains(b); }
        public static bool GetMouseButtonDown(int b) { return buttonsDown.Contains(b); }
        public static bool GetMouseButtonUp(int b) { return buttonsUp.Contains(b); }
        public static bool GetKey(KeyCode k) { return keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return keysDown.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return keysUp.Contains(k); }
        /// <summary>
        /// Compares enum names case-insensitively and gives false for any other string; Unity
        /// matches its own key-name strings and throws an ArgumentException for a name it does not
        /// know.
        /// </summary>
        public static bool GetKeyDown(string name) { return keysDown.Any(k => k.ToString().Equals(name, StringComparison.OrdinalIgnoreCase)); }

        internal static void Clear()
        {
            touchList = new Touch[0];
            buttons.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
            keys.Clear(); keysDown.Clear(); keysUp.Clear();
            Host.pressedButton = null;
            Host.typedText = null;
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static int sleepTimeout;
    }

    public enum SystemLanguage { English, Russian, Other }

    public static class Application
    {
        /// <summary>The folder named by the environment variable GAME_DATA_PATH, else one under the temp folder.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "game-data");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static SystemLanguage systemLanguage
        {
            get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
        }
        public static int targetFrameRate = -1;
        public static bool quitRequested { get; internal set; }
        public static void Quit() { quitRequested = true; }
        /// <summary>
        /// Writes no file here; Unity saves a PNG of the screen under the given file name.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }

    // IMGUI: a button is pressed, and a text field is typed in, when Host says so for this frame.
    public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout, keyDown = KeyDown }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class Event
    {
        public EventType type = EventType.Layout;
        public KeyCode keyCode;
        public static Event current
        {
            get
            {
                KeyCode k = Input.keysDown.FirstOrDefault();
                return k == KeyCode.None ? new Event() : new Event { type = EventType.KeyDown, keyCode = k };
            }
        }
    }

    public class GUIStyleState { public Color textColor; }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public bool wordWrap;
        public GUIStyleState normal = new GUIStyleState(), focused = new GUIStyleState();
    }

    public class GUISkin { public GUIStyle textField = new GUIStyle(); }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
        /// <summary>
        /// True only in a frame where Host's pressed text equals this label, wherever the rect is;
        /// Unity's button returns true when a click is released inside its rect.
        /// </summary>
        public static bool Button(Rect position, string text) { return Host.pressedButton == text; }
        public static string TextField(Rect position, string text, int maxLength)
        {
            string typed = Host.typedText ?? text;
            return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
        }
        public static void SetNextControlName(string name) { }
        public static void FocusControl(string name) { }
    }

    // Social: a plain stand-in for the platform's sign-in service; Host.SignInAnswer says what it answers.
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active = new LocalPlatform();
        public static SocialPlatforms.ILocalUser localUser { get { return Active.localUser; } }
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        internal class LocalPlatform : SocialPlatforms.ISocialPlatform, SocialPlatforms.ILocalUser
        {
            public SocialPlatforms.ILocalUser localUser { get { return this; } }
            public bool authenticated { get; private set; }
            public void Authenticate(Action<bool> callback) { authenticated = Host.SignInAnswer; callback(authenticated); }
            public void ReportProgress(string id, double progress, Action<bool> callback) { callback(authenticated); }
            public void ReportScore(long score, string board, Action<bool> callback) { callback(authenticated); }
            public void ShowLeaderboardUI() { }
        }
    }

    // Android JNI: no device is here. A plain stand-in for one answers the calls that list its accounts (Host.Accounts,
    // type and name): UnityPlayer.currentActivity, getApplication, AccountManager.get, getAccountsByType, the array's
    // raw object and each account's name. Any other class or member throws, as off Android in Unity.
    public class AndroidJavaObject
    {
        string className;
        object value;

        AndroidJavaObject() { }
        static AndroidJavaObject Device(string className, object value = null) { return new AndroidJavaObject { className = className, value = value }; }
        public AndroidJavaObject(string className, params object[] args)
        {
            if (className != "com.unity3d.player.UnityPlayer" && className != "android.accounts.AccountManager") throw new Exception("AndroidJavaObject is only supported on Android");
            this.className = className;
        }
        public T Call<T>(string method, params object[] args) { return (T)Answer(className + "." + method, args); }
        public T CallStatic<T>(string method, params object[] args) { return (T)Answer(className + "::" + method, args); }
        public T Get<T>(string field) { return (T)Answer(className + "." + field); }
        public T GetStatic<T>(string field) { return (T)Answer(className + "::" + field); }
        /// <summary>
        /// Returns a GCHandle pointer to the managed account array instead of a JNI reference, and
        /// IntPtr.Zero for any other object.
        /// </summary>
        public IntPtr GetRawObject() { return value is AndroidJavaObject[] ? GCHandle.ToIntPtr(GCHandle.Alloc(value)) : IntPtr.Zero; }

        object Answer(string member, params object[] args)
        {
            switch (member)
            {
                case "com.unity3d.player.UnityPlayer::currentActivity": return Device("android.app.Activity");
                case "android.app.Activity.getApplication": return Device("android.app.Application");
                case "android.accounts.AccountManager::get": return Device("android.accounts.AccountManager");
                case "android.accounts.AccountManager.getAccountsByType":
                    return Device("[Landroid.accounts.Account;", Host.Accounts.Where(a => a.type == (string)args[0])
                        .Select(a => Device("android.accounts.Account", a.name)).ToArray());
                case "android.accounts.Account.name": return value;
            }
            throw new Exception("AndroidJavaObject is only supported on Android");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class AndroidJNIHelper
    {
        public static T ConvertFromJNIArray<T>(IntPtr array)
        {
            if (array == IntPtr.Zero) throw new Exception("JNI is only supported on Android");
            return (T)GCHandle.FromIntPtr(array).Target;
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine.SocialPlatforms.Impl { internal class Placeholder { } }
namespace UnityEngine.Profiling { internal class Placeholder { } }
namespace UnityEngine.Networking { internal class Placeholder { } }
namespace UnityEngine.Advertisements { internal class Placeholder { } }
namespace UnityEngine.EventSystems { internal class Placeholder { } }

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 a, T1 b);

    public class UnityEvent
    {
        event UnityAction handlers;
        public void AddListener(UnityAction a) { handlers += a; }
        public void RemoveListener(UnityAction a) { handlers -= a; }
        public void Invoke() { if (handlers != null) handlers(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Builds the name from the build index, so scene 2 is "Scene2"; Unity returns the scene
        /// asset's file name.
        /// </summary>
        public string name { get { return "Scene" + buildIndex; } }
    }

    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.LoadScene(sceneBuildIndex); }
        internal static void Loaded(int index) { if (sceneLoaded != null) sceneLoaded(new Scene { buildIndex = index }, LoadSceneMode.Single); }
        internal static void ClearHandlers() { sceneLoaded = null; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }

    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Stores any name and always returns true. Unity's SetFloat returns false for a name that
        /// is not an exposed parameter. GetFloat here is false only for a name that was never set.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot current;
        /// <summary>
        /// Switches at once and ignores timeToReach; Unity blends toward the snapshot over that
        /// many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { current = this; }
    }
}
