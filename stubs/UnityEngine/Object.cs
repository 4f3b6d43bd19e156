// Plain stand-in for the Unity engine: objects, components and transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>
/// Base of everything in a scene; tests false once destroyed
/// </summary>
public class Object
{
    public string name;

    internal virtual bool Gone => false;

    public static implicit operator bool(Object o) => o != null && !o.Gone;

    public override string ToString() => name + " (" + GetType().FullName + ")";

    /// <summary>
    /// Clone the object and its children into the scene
    /// </summary>
    public static GameObject Instantiate(GameObject original) => Engine.Clone(original);

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject copy = Engine.Clone(original);
        copy.transform.position = position;
        copy.transform.localAngle = 0;
        return copy;
    }

    /// <summary>
    /// Take the object and its children away at the end of the frame
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
            Engine.doomed.Add(go);
    }

    public static T FindObjectOfType<T>() => Engine.Live().Select(go => go.GetComponent<T>()).FirstOrDefault(c => c != null);
}

/// <summary>
/// An object of the scene, with its components and children
/// </summary>
public class GameObject : Object
{
    public string tag = "Untagged";
    public bool isPrefab; // Kept out of the scene: no messages, no Find
    internal bool activeSelf = true;
    internal bool destroyed;
    internal readonly List<Component> components = new();

    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    internal override bool Gone => destroyed;

    internal bool Live => !destroyed && activeSelf && (transform.parent == null ? !isPrefab : transform.parent.gameObject.Live);

    public T AddComponent<T>() where T : Component, new() => Attach(new T());

    internal T Attach<T>(T component) where T : Component
    {
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public void SetActive(bool value) => activeSelf = value;

    public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();

    internal IEnumerable<T> GetComponents<T>() => components.OfType<T>();

    public T[] GetComponentsInChildren<T>() => GetComponents<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

    public static GameObject Find(string name) => Engine.Live().Find(go => go.name == name);

    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().FindAll(go => go.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    internal override bool Gone => gameObject.destroyed;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

/// <summary>
/// Base of the scripts: gets the messages of the frame
/// </summary>
public class MonoBehaviour : Behaviour
{
    internal bool started;

    /// <summary>
    /// Run the named method up to its first yield, then on as it asks
    /// </summary>
    public void StartCoroutine(string methodName) => Engine.Step(this, (System.Collections.IEnumerator)Engine.Call(this, methodName));

    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        Engine.timers.Add(new Engine.Timer(this, Engine.time + time, methodName, repeatRate));
    }

    public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this && t.invoke != null);

    public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.invoke == methodName);
}

/// <summary>
/// Position and turn of an object, which its children follow
/// </summary>
public class Transform : Component
{
    private Transform parentTransform;
    internal readonly List<Transform> children = new();
    internal Vector3 localPosition;
    internal float localAngle; // Degrees about z

    public Transform parent
    {
        get => parentTransform;
        set
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }
    }

    internal float angle => localAngle + (parent?.angle ?? 0);

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + Turn(localPosition, parent.angle);
        set => localPosition = parent == null ? value : Turn(value - parent.position, -parent.angle);
    }

    /// <summary>
    /// Turn about z, the children with it
    /// </summary>
    public void Rotate(Vector3 eulers) => localAngle += eulers.z;

    internal static Vector3 Turn(Vector3 v, float degrees)
    {
        float c = MathF.Cos(degrees * MathF.PI / 180), s = MathF.Sin(degrees * MathF.PI / 180);
        return new Vector3(v.x * c - v.y * s, v.x * s + v.y * c, v.z);
    }
}
