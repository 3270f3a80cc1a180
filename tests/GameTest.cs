using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Each test starts from a clean world: no objects, time 0, an empty save folder, and the game's
/// static fields back at the values they had when the program started.
/// </summary>
public abstract class GameTest : IDisposable
{
    static List<KeyValuePair<FieldInfo, object>> initial;

    protected GameTest()
    {
        Host.Clear();
        RestoreStatics();
        string dir = Application.persistentDataPath;
        foreach (string f in Directory.GetFiles(dir)) File.Delete(f);
        Ads.AdService.Reset();
        Billing.AppStore.AnswerPaid(false);
        GameAnalyticsSDK.GameAnalytics.Events.Clear();
        Facebook.Unity.FB.Shared.Clear();
    }

    public void Dispose() { Host.Clear(); }

    static void RestoreStatics()
    {
        if (initial == null)
        {
            initial = new List<KeyValuePair<FieldInfo, object>>();
            foreach (Type t in typeof(GameState).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
            {
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsInitOnly) continue;
                    initial.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
                }
            }
        }
        foreach (var pair in initial) pair.Key.SetValue(null, Copy(pair.Value));
    }

    // Arrays and collections are copied so that what a test changes in them is not kept.
    static object Copy(object v)
    {
        var a = v as Array;
        if (a != null)
        {
            Array c = (Array)a.Clone();
            if (c.Rank == 1) for (int i = 0; i < c.Length; i++) c.SetValue(Copy(c.GetValue(i)), i);
            return c;
        }
        var d = v as IDictionary;
        if (d != null)
        {
            var copy = (IDictionary)Activator.CreateInstance(v.GetType());
            foreach (DictionaryEntry e in d) copy.Add(e.Key, e.Value);
            return copy;
        }
        var list = v as IList;
        if (list != null && v.GetType().IsGenericType)
        {
            var copy = (IList)Activator.CreateInstance(v.GetType());
            foreach (object e in list) copy.Add(e);
            return copy;
        }
        return v;
    }

    /// <summary>Loads the boot scene as the example does and runs frames until the main menu is loaded.</summary>
    protected static void Boot(Action menu = null)
    {
        Host.RegisterScene(0, BootScene.Build);
        if (menu != null) Host.RegisterScene(1, menu);
        SceneManager.LoadScene(0);
        for (int i = 0; i < 400 && LoadableObjectManager.loadedLevel != 1; i++) Host.RunFrame(1f / 60);
    }

    /// <summary>Builds objects as a scene holds them (Awake once all are wired), in a function.</summary>
    protected static T Build<T>(Func<T> build)
    {
        T result = default(T);
        Host.Build(() => result = build());
        return result;
    }

    /// <summary>A touch that taps the object: began, then ended, over two frames.</summary>
    protected static void Tap(GameObject target)
    {
        Vector2 at = Host.ScreenPoint(target.transform.position);
        Host.Touch(at, TouchPhase.Began);
        Host.RunFrame(1f / 30);
        Host.Touch(at, TouchPhase.Ended);
        Host.RunFrame(1f / 30);
    }

    protected static GameObject Make(string name, params Type[] components) { return new GameObject(name, components); }

    protected static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var g = new GameObject(name, components);
        g.transform.SetParent(parent.transform, false);
        return g;
    }
}
