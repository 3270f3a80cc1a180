// Stand-in for the Unity editor's namespace: src only names it in a using inside #if UNITY_EDITOR.
namespace UnityEditor { internal class Placeholder { } }
