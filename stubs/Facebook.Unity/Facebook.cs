// Stand-in for the Facebook SDK (a sign-in and sharing service): the namespace that src names in usings;
// FacebookManager's calls go to FB, which signs in as Host.SignInAnswer says and keeps what is shared.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        /// <summary>The posts shared, oldest first.</summary>
        public static readonly List<string> Shared = new List<string>();

        public static void Init() { IsInitialized = true; }
        public static void LogIn() { IsLoggedIn = IsInitialized && Host.SignInAnswer; }
        public static void Share(string text, string picturePath) { if (IsLoggedIn) Shared.Add(text); }
    }
}
