// Plain stand-in for the Unity engine: the frame, its messages, coroutines, invokes and plain physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>
/// Runs the scene one frame at a time, when the host calls it
/// </summary>
public static class Engine
{
    public const float deltaTime = 0.02f; // Fixed game time of a frame

    // An invoke (repeating at rate, or once for 0) or a coroutine (invoke null) that waits for its time
    internal record Timer(MonoBehaviour owner, double due, string invoke, float rate = 0, IEnumerator routine = null);

    internal static double time; // Game time
    internal static readonly List<GameObject> objects = new(); // Every object, in creation order
    internal static readonly List<Timer> timers = new(); // Invokes and coroutines waiting for a time
    internal static readonly List<GameObject> doomed = new(); // Destroyed during this frame
    private static List<(MonoBehaviour owner, IEnumerator routine)> endOfFrame = new();
    private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new();

    /// <summary>
    /// One frame: Start, physics, OnMouseOver, Update, timers, end of frame, removals and a pending scene load
    /// </summary>
    public static void Frame()
    {
        time += deltaTime;
        StartAll();
        Physics();
        foreach (GameObject go in Live())
            if (Input.mousePoint is Vector2 mouse && go.GetComponents<BoxCollider2D>().Any(box => box.enabled && box.Contains(mouse)))
                Send(go, "OnMouseOver");
        foreach (GameObject go in Live())
            Send(go, "Update");
        foreach (Timer t in timers.Where(t => t.due <= time + 1e-6 || !t.owner).ToArray())
        {
            if (!timers.Remove(t) || !t.owner) // Cancelled during this frame, or its object destroyed
                continue;
            if (t.invoke == null)
                Step(t.owner, t.routine);
            else
            {
                if (t.rate > 0)
                    timers.Add(t with { due = t.due + t.rate });
                Call(t.owner, t.invoke);
            }
        }
        StartAll(); // What was instantiated during the frame starts before its end
        var ends = endOfFrame;
        endOfFrame = new();
        foreach (var end in ends.Where(e => e.owner))
            Step(end.owner, end.routine);
        doomed.ForEach(Remove);
        doomed.Clear();
        if (SceneManager.pending != null)
        {
            objects.ForEach(go => go.destroyed = true);
            objects.Clear();
            timers.Clear();
            endOfFrame.Clear();
            SceneManager.scenes[SceneManager.pending]();
            SceneManager.pending = null;
        }
        Input.axes.Clear();
    }

    internal static List<GameObject> Live() => objects.FindAll(go => go.Live);

    private static void StartAll()
    {
        foreach (MonoBehaviour b in Live().SelectMany(go => go.GetComponents<MonoBehaviour>()).ToArray())
            if (b.enabled && !b.started)
            {
                b.started = true;
                Call(b, "Start");
            }
    }

    // Moves the rigidbodies, then sends the trigger messages of every overlap
    private static void Physics()
    {
        List<GameObject> live = Live();
        foreach (Rigidbody2D body in live.SelectMany(go => go.GetComponents<Rigidbody2D>()))
        {
            body.velocity = body.velocity * (1 / (1 + body.drag * deltaTime));
            body.transform.position += new Vector3(body.velocity.x * deltaTime, body.velocity.y * deltaTime, 0);
        }
        BoxCollider2D[] boxes = live.SelectMany(go => go.GetComponents<BoxCollider2D>()).Where(box => box.enabled).ToArray();
        HashSet<(BoxCollider2D, BoxCollider2D)> now = new();
        foreach (BoxCollider2D a in boxes.Where(box => box.attachedRigidbody != null))
            foreach (BoxCollider2D b in boxes)
                if (b.gameObject != a.gameObject && !now.Contains((b, a)) && a.Overlaps(b))
                {
                    now.Add((a, b));
                    string message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Send(a.gameObject, message, b);
                    Send(b.gameObject, message, a);
                }
        touching = now;
    }

    private static void Remove(GameObject go)
    {
        go.destroyed = true;
        objects.Remove(go);
        go.transform.children.ForEach(child => Remove(child.gameObject));
    }

    // Sends a message to the enabled, started scripts of an active object
    private static void Send(GameObject go, string message, object argument = null)
    {
        foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>().ToArray())
            if (b.enabled && b.started && go.Live)
                Call(b, message, argument);
    }

    // Calls a method by name, private ones too; an exception is logged and the frame goes on
    internal static object Call(MonoBehaviour b, string name, object argument = null)
    {
        MethodInfo method = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            return method?.Invoke(b, method.GetParameters().Length == 0 ? null : new[] { argument });
        }
        catch (TargetInvocationException e)
        {
            Log(e.InnerException);
            return null;
        }
    }

    private static void Log(Exception e) => Debug.Log(e.GetType().Name + ": " + e.Message);

    // Runs a coroutine to its next yield and keeps it for what it waits on
    internal static void Step(MonoBehaviour owner, IEnumerator routine)
    {
        try
        {
            if (!routine.MoveNext())
                return;
        }
        catch (Exception e)
        {
            Log(e);
            return;
        }
        if (routine.Current is WaitForEndOfFrame)
            endOfFrame.Add((owner, routine));
        else
            timers.Add(new Timer(owner, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0), null, routine: routine));
    }

    // Copies an object and its children; references inside the original, alone or in arrays, point to the copy's own
    internal static GameObject Clone(GameObject original)
    {
        Dictionary<Object, Object> map = new();
        GameObject copy = Copy(original, null, map);
        foreach (var (source, clone) in map.Where(pair => pair.Key is Component && !(pair.Key is Transform)))
            foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                field.SetValue(clone, field.GetValue(source) switch
                {
                    Object o => map.GetValueOrDefault(o, o),
                    Object[] items => MapArray(items, map),
                    var value => value
                });
        return copy;
    }

    private static Array MapArray(Object[] items, Dictionary<Object, Object> map)
    {
        Array copy = Array.CreateInstance(items.GetType().GetElementType(), items.Length);
        Array.Copy(items.Select(o => map.GetValueOrDefault(o, o)).ToArray(), copy, items.Length);
        return copy;
    }

    private static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
    {
        GameObject copy = new GameObject(source.name) { tag = source.tag, activeSelf = source.activeSelf };
        copy.transform.parent = parent;
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localAngle = source.transform.localAngle;
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component c in source.components.Where(c => !(c is Transform)))
            map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
        source.transform.children.ForEach(child => Copy(child.gameObject, copy.transform, map));
        return copy;
    }
}
