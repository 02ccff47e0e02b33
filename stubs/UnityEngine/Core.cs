// Plain stand-in for the Unity engine (core): Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Object
{
    string objectName;
    internal bool destroyed;

    public virtual string name { get => objectName; set => objectName = value; }

    static bool Dead(Object o) => ReferenceEquals(o, null) || o.destroyed;
    public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !Dead(o);
    public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();

    public static T Instantiate<T>(T original) where T : Object => Engine.Instantiate(original, null, false, default, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Instantiate(original, null, true, position, rotation);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Instantiate(original, parent, false, default, default);
    public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
    public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    public static Object FindObjectOfType(Type type) => Engine.Find(type).FirstOrDefault();
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.Find(typeof(T)).Cast<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    internal bool live, prefab, active = true;

    public string tag { get; set; } = "Untagged";
    public Transform transform { get; internal set; }
    public bool activeSelf => active;
    public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) : this(name, false, typeof(Transform)) { }
    internal GameObject(string name, bool prefab, Type transformType)
    {
        this.name = name;
        this.prefab = prefab;
        transform = (Transform)Activator.CreateInstance(transformType, true);
        transform.go = this;
        components.Add(transform);
        if (!prefab) Engine.Register(this);
    }

    public void SetActive(bool value)
    {
        if (active == value) return;
        active = value;
        var tree = transform.Tree();
        if (!value) foreach (var mb in tree.SelectMany(g => g.components).OfType<MonoBehaviour>()) mb.StopAllCoroutines();
        Engine.Sync(tree);
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
        transform.Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
    /// <summary>
    /// Walks up the parents and returns the first match even when that object is inactive, whereas
    /// Unity's GetComponentInParent skips inactive GameObjects by default.
    /// </summary>
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t != null; t = t.parent)
        {
            var c = t.gameObject.GetComponent<T>();
            if (c != null) return c;
        }
        return default;
    }
    public T AddComponent<T>() where T : Component => (T)Engine.AddComponent(this, typeof(T), true);

    /// <summary>
    /// A method name that no component defines is silently ignored here. Unity's default
    /// SendMessageOptions.RequireReceiver logs an error in that case.
    /// </summary>
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var c in components.ToArray()) Engine.Send(c, methodName, value);
    }
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, onEnabled, started;

    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }

    public T GetComponent<T>() => go.GetComponent<T>();
    public Component GetComponent(Type type) => go.GetComponent(type);
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
    public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
}

public class Behaviour : Component
{
    internal bool isOn = true;

    public bool enabled
    {
        get => isOn;
        set
        {
            if (isOn == value) return;
            isOn = value;
            Engine.Sync(new Component[] { this });
        }
    }
}

public class MonoBehaviour : Behaviour
{
    public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null));
    public void StopAllCoroutines() => Engine.StopCoroutines(this);
}

public sealed class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal double until;
    internal bool done;
    internal Coroutine() { }
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class Transform : Component
{
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Vector3 localPosition { get; set; }
    public Quaternion localRotation { get; set; } = Quaternion.identity;
    public Vector3 localScale { get; set; } = Vector3.one;

    public Transform parent { get => parentTransform; set => SetParent(value); }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public Vector3 position
    {
        get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
        set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
    }
    public Quaternion rotation
    {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 forward => rotation * Vector3.forward;
    public Vector3 up => rotation * Vector3.up;

    /// <summary>
    /// Only the position and rotation are applied, so localScale never affects world points in this
    /// stub. Unity scales the point first, which also changes what position returns under a scaled
    /// parent.
    /// </summary>
    public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
    public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

    public Transform Find(string path)
    {
        Transform t = this;
        foreach (var part in path.Split('/'))
        {
            t = t.children.FirstOrDefault(c => c.name == part);
            if (t == null) return null;
        }
        return t;
    }

    public void SetParent(Transform newParent, bool worldPositionStays = true)
    {
        Vector3 pos = position;
        Quaternion rot = rotation;
        Link(newParent);
        // With worldPositionStays, only the world position and rotation are restored here. Unity
        // also adjusts localScale to keep the world scale.
        if (worldPositionStays)
        {
            position = pos;
            rotation = rot;
        }
        if (newParent != null && newParent.go.prefab && !go.prefab) Engine.Unlive(go);
        Engine.Sync(Tree());
    }

    internal void Link(Transform newParent)
    {
        parentTransform?.children.Remove(this);
        parentTransform = newParent;
        newParent?.children.Add(this);
    }

    internal List<GameObject> Tree(List<GameObject> into = null)
    {
        into ??= new List<GameObject>();
        into.Add(go);
        foreach (var child in children) child.Tree(into);
        return into;
    }
}

public class RectTransform : Transform
{
    public Vector2 sizeDelta { get; set; }
}
