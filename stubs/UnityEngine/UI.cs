// Plain stand-in for the Unity engine: UI text and scene loading.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Loads the scenes that the host registered, at the end of the frame
    /// </summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new();
        internal static string pending;

        /// <summary>
        /// Register the code that builds a scene
        /// </summary>
        public static void AddScene(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>
        /// Only records the name, unchecked; Unity logs an error for a scene not in the build.
        /// </summary>
        public static void LoadScene(string sceneName) => pending = sceneName;
    }
}
