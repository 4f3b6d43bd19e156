// Plain stand-in for the Unity engine: input, player prefs and the small services the scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Random
{
    private static readonly System.Random random = new();

    public static int Range(int min, int max) => random.Next(min, max);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

/// <summary>
/// The axes and the mouse point that the host set for this frame
/// </summary>
public static class Input
{
    internal static readonly Dictionary<string, float> axes = new();
    public static Vector2? mousePoint; // In world units, null when off the screen

    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

    public static void SetAxis(string axisName, float value) => axes[axisName] = value;
}

/// <summary>
/// Saved values, in memory and in the file that the host names
/// </summary>
public static class PlayerPrefs
{
    private static Dictionary<string, float> values = new();
    private static string file;

    /// <summary>
    /// Read the values from this file, and save them there from now on
    /// </summary>
    public static void UseFile(string path)
    {
        file = path;
        if (File.Exists(path))
            values = File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => float.Parse(kv[1], CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key) => (int)GetFloat(key);

    public static float GetFloat(string key) => values.GetValueOrDefault(key);

    public static void SetInt(string key, int value) => SetFloat(key, value);

    public static void SetFloat(string key, float value)
    {
        values[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        values.Clear();
        Save();
    }

    private static void Save()
    {
        if (file != null)
            File.WriteAllLines(file, values.Select(kv => kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture)));
    }
}

public static class Application
{
    public static bool quitCalled; // Read by the host

    public static void Quit() => quitCalled = true;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class WaitForEndOfFrame
{
}
