// Not part of Unity's API: the host's entry into the engine stand-in. The example and the tests drive the
// game through it (frames, scenes, input, screen, prefabs) and through the engine's own API.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static string pressedButton, typedText;

        /// <summary>What the platform's sign-in answers (Social.localUser.Authenticate).</summary>
        public static bool SignInAnswer = true;

        /// <summary>Achievements the sign-in service took (Social.ReportProgress while signed in), oldest first.</summary>
        public static readonly List<string> Achievements = new List<string>();

        /// <summary>The device's accounts (type and name), which the Android JNI stand-in lists.</summary>
        public static readonly List<(string type, string name)> Accounts = new List<(string type, string name)>();

        /// <summary>Exceptions that messages threw; as in Unity they were logged and the frame went on.</summary>
        public static IReadOnlyList<Exception> Exceptions { get { return Engine.exceptions; } }

        /// <summary>Runs one frame of the given length in seconds.</summary>
        public static void RunFrame(float seconds) { Engine.Frame(seconds); }

        /// <summary>Runs frames of the given length until the given time has passed.</summary>
        public static void Run(float seconds, float frame = 1f / 30)
        {
            for (float end = Time.time + seconds - 1e-4f; Time.time < end;) Engine.Frame(frame);
        }

        /// <summary>Clears the world between runs: all objects, time, input and registered scenes.</summary>
        public static void Clear() { Engine.Clear(); SignInAnswer = true; Achievements.Clear(); Accounts.Clear(); }

        /// <summary>Registers the builder of a scene's objects, run by SceneManager.LoadScene(index).</summary>
        public static void RegisterScene(int index, Action build) { Engine.scenes[index] = build; }

        /// <summary>Builds objects as a scene holds them: Awake and OnEnable run once all are built and wired.</summary>
        public static void Build(Action build) { Engine.Build(build); }

        /// <summary>A prefab asset: it stays out of the scene (no messages, not found) until Instantiate copies it.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var g = new GameObject(name) { asset = true };
            foreach (Type c in components) g.AddComponent(c);
            return g;
        }

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }

        /// <summary>The touches of the coming frame.</summary>
        public static void Touches(params Touch[] touches) { Input.touchList = touches.ToArray(); }

        /// <summary>A one-finger touch at a screen point in the given phase, for the coming frame.</summary>
        public static void Touch(Vector2 screen, TouchPhase phase, int finger = 0)
        {
            Touches(new Touch { position = screen, phase = phase, fingerId = finger, tapCount = phase == TouchPhase.Ended ? 1 : 0 });
        }

        /// <summary>The mouse of the coming frame: where it is and whether button 0 is held, pressed or released.</summary>
        public static void Mouse(Vector3 screen, bool held = false, bool down = false, bool up = false)
        {
            Input.mouse = screen;
            if (held || down) Input.buttons.Add(0);
            if (down) Input.buttonsDown.Add(0);
            if (up) Input.buttonsUp.Add(0);
        }

        /// <summary>A key of the coming frame: held, pressed this frame, or released this frame.</summary>
        public static void Key(KeyCode key, bool held = true, bool down = false, bool up = false)
        {
            if (held || down) Input.keys.Add(key);
            if (down) Input.keysDown.Add(key);
            if (up) Input.keysUp.Add(key);
        }

        /// <summary>An IMGUI button (by its text) pressed in the coming frame, and text typed into the field.</summary>
        public static void Gui(string button, string typed = null) { pressedButton = button; typedText = typed; }

        /// <summary>The screen point at which the main camera shows a world point (to touch it).</summary>
        public static Vector2 ScreenPoint(Vector3 world) { return Camera.main.WorldToScreenPoint(world); }
    }
}
