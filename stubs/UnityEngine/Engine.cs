// Plain stand-in for the Unity engine (host loop): scenes, life cycle messages, coroutines, Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public const float FrameTime = 1f / 60f;

    static readonly List<GameObject> objects = new List<GameObject>();
    static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
    static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
    static int? pendingScene;
    static bool building;

    public static int CurrentScene { get; private set; }
    public static bool QuitRequested { get; set; }
    public static IEnumerable<GameObject> LiveObjects => objects.ToArray();

    public static void Reset()
    {
        foreach (var g in objects)
        {
            g.destroyed = true;
            g.live = false;
            foreach (var c in g.components) c.destroyed = true;
        }
        objects.Clear();
        builders.Clear();
        coroutines.Clear();
        doomed.Clear();
        PhysicsWorld.Clear();
        pendingScene = null;
        building = false;
        CurrentScene = 0;
        QuitRequested = false;
        Time.Reset();
        Input.Reset();
        Random.InitState((int)DateTime.Now.Ticks);
        PlayerPrefs.Reload();
    }

    public static void RegisterScene(int index, Action builder) => builders[index] = builder;

    public static GameObject Prefab(string name, GameObject parent = null)
    {
        var g = new GameObject(name, true, typeof(Transform));
        if (parent != null) g.transform.Link(parent.transform);
        return g;
    }

    public static void LoadScene(int index)
    {
        foreach (var g in objects.Where(g => g.transform.parent == null).ToArray()) Kill(g);
        PhysicsWorld.Clear();
        CurrentScene = index;
        building = true;
        try
        {
            if (builders.TryGetValue(index, out var builder)) builder();
            else Debug.LogError("No scene registered for index " + index);
        }
        catch (Exception e) { Debug.LogException(e); }
        finally { building = false; }
        Sync(objects.SelectMany(g => g.components).ToArray());
        DestroyDue();
    }

    internal static void RequestScene(int index) => pendingScene = index;

    public static void Step()
    {
        Time.Advance();
        Input.NextFrame();
        for (bool again = true; again;)
        {
            again = false;
            foreach (var mb in Scripts())
            {
                if (mb.awoken && !mb.started && Runs(mb))
                {
                    mb.started = again = true;
                    Send(mb, "Start");
                }
            }
        }
        // No FixedUpdate message is ever sent to scripts. Unity calls FixedUpdate, possibly
        // several times per frame, before Update.
        PhysicsWorld.Step(objects);
        foreach (var mb in Scripts()) if (mb.started && Runs(mb)) Send(mb, "Update");
        foreach (var co in coroutines.ToArray())
        {
            if (co.done) continue;
            if (co.owner == null || !co.owner.go.activeInHierarchy) co.done = true;
            else if (Time.frameCount > co.frame && Time.now >= co.until && !Advance(co)) co.done = true;
        }
        coroutines.RemoveAll(co => co.done);
        foreach (var mb in Scripts()) if (mb.started && Runs(mb)) Send(mb, "LateUpdate");
        DestroyDue();
        if (pendingScene is int scene)
        {
            pendingScene = null;
            LoadScene(scene);
        }
    }

    public static void Quit()
    {
        foreach (var mb in Scripts()) if (mb.awoken) Send(mb, "OnApplicationQuit");
    }

    internal static MonoBehaviour[] Scripts() => objects.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray();
    internal static bool Runs(Behaviour b) => !b.destroyed && b.go.live && b.isOn && b.go.activeInHierarchy;
    internal static IEnumerable<Component> Find(Type type) =>
        objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

    internal static void Register(GameObject g)
    {
        g.live = true;
        objects.Add(g);
    }

    internal static void Unlive(GameObject g)
    {
        foreach (var x in g.transform.Tree())
        {
            x.live = false;
            x.prefab = true;
            objects.Remove(x);
        }
    }

    // Awake for components whose object is first active in hierarchy, then OnEnable/OnDisable where the state changed.
    internal static void Sync(List<GameObject> tree) => Sync(tree.SelectMany(g => g.components).ToArray());
    internal static void Sync(Component[] list)
    {
        if (building) return;
        foreach (var c in list)
        {
            if (!c.awoken && !c.destroyed && c.go.live && c.go.activeInHierarchy)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
        }
        foreach (var c in list)
        {
            bool on = c.awoken && !c.destroyed && c.go.live && c.go.activeInHierarchy && (!(c is Behaviour b) || b.isOn);
            if (on != c.onEnabled)
            {
                c.onEnabled = on;
                Send(c, on ? "OnEnable" : "OnDisable");
            }
        }
    }

    internal static MethodInfo Method(Type type, string name)
    {
        if (!methods.TryGetValue((type, name), out var m))
        {
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            methods[(type, name)] = m;
        }
        return m;
    }

    internal static void Send(Component c, string name, object arg = null)
    {
        var m = c is MonoBehaviour ? Method(c.GetType(), name) : null;
        if (m == null) return;
        try
        {
            var args = m.GetParameters().Length == 0 ? null : new[] { arg };
            if (m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null) is IEnumerator routine)
                ((MonoBehaviour)c).StartCoroutine(routine);
        }
        catch (Exception e) { Debug.LogException(e); }
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        var co = new Coroutine { owner = owner, routine = routine };
        if (Advance(co)) coroutines.Add(co);
        return co;
    }

    static bool Advance(Coroutine co)
    {
        try
        {
            if (!co.routine.MoveNext()) return false;
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            return false;
        }
        co.frame = Time.frameCount;
        // Only WaitForSeconds delays the routine. Any other yielded value, including a nested
        // IEnumerator or a Coroutine, just resumes it on the next frame. Unity waits for a yielded
        // coroutine to finish.
        co.until = co.routine.Current is WaitForSeconds w ? Time.now + w.seconds : 0;
        return true;
    }

    internal static void StopCoroutines(MonoBehaviour owner)
    {
        foreach (var co in coroutines) if (ReferenceEquals(co.owner, owner)) co.done = true;
    }

    internal static void Destroy(Object obj, float t)
    {
        if (obj != null) doomed.Add((obj, Time.now + t));
    }

    static void DestroyDue()
    {
        var due = doomed.Where(d => d.due <= Time.now).ToArray();
        doomed.RemoveAll(d => d.due <= Time.now);
        foreach (var d in due) Kill(d.obj);
    }

    static void Kill(Object obj)
    {
        if (obj == null) return;
        // Destroying a Transform falls through to destroying its whole GameObject here. Unity
        // refuses to destroy a Transform component and logs an error instead.
        if (obj is GameObject g)
        {
            var tree = g.transform.Tree();
            Teardown(tree.SelectMany(x => x.components).ToArray());
            g.transform.Link(null);
            foreach (var x in tree)
            {
                x.destroyed = true;
                x.live = false;
                foreach (var c in x.components) c.destroyed = true;
            }
            objects.RemoveAll(x => x.destroyed);
        }
        else if (obj is Transform t) Kill(t.go);
        else if (obj is Component c)
        {
            Teardown(new[] { c });
            c.go.components.Remove(c);
            c.destroyed = true;
        }
        else obj.destroyed = true;
    }

    static void Teardown(Component[] list)
    {
        foreach (var c in list)
        {
            if (c is MonoBehaviour mb) StopCoroutines(mb);
            if (c.onEnabled)
            {
                c.onEnabled = false;
                Send(c, "OnDisable");
            }
        }
        foreach (var c in list) if (c.awoken) Send(c, "OnDestroy");
    }

    internal static Component AddComponent(GameObject g, Type type, bool wake)
    {
        foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            if (g.GetComponent(r.type) == null) AddComponent(g, r.type, wake);
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = g;
        if (c is Transform t)
        {
            var old = g.transform;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.Link(old.parent);
            old.Link(null);
            foreach (var child in old.children.ToArray()) child.Link(t);
            old.destroyed = true;
            g.components[0] = g.transform = t;
        }
        else g.components.Add(c);
        if (wake) Sync(new[] { c });
        return c;
    }

    internal static T Instantiate<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
    {
        var source = original as GameObject ?? ((Component)(Object)original).go;
        var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        var copy = Copy(source, map);
        foreach (var pair in map)
            if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
        copy.name = source.name + "(Clone)";
        if (parent != null) copy.transform.Link(parent);
        else if (placed)
        {
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
        }
        else
        {
            copy.transform.localPosition = source.transform.position;
            copy.transform.localRotation = source.transform.rotation;
        }
        Sync(copy.transform.Tree());
        return (T)map[original];
    }

    static GameObject Copy(GameObject g, Dictionary<Object, Object> map)
    {
        var n = new GameObject(g.name, false, g.transform.GetType()) { tag = g.tag, active = g.active };
        n.transform.localPosition = g.transform.localPosition;
        n.transform.localRotation = g.transform.localRotation;
        n.transform.localScale = g.transform.localScale;
        map[g] = n;
        map[g.transform] = n.transform;
        foreach (var c in g.components.Skip(1))
        {
            var k = (Component)Activator.CreateInstance(c.GetType(), true);
            k.go = n;
            if (c is Behaviour b) ((Behaviour)k).isOn = b.isOn;
            n.components.Add(k);
            map[c] = k;
        }
        foreach (var child in g.transform.children) Copy(child.go, map).transform.Link(n.transform);
        return n;
    }

    // Fields of the component's own classes (not of Transform/Behaviour/Component), with references into the copy remapped.
    static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
    {
        const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        // Every declared field is copied, private and non-serialized ones included. Class-typed
        // values other than arrays and Lists are shared, not cloned. Unity's Instantiate copies
        // only serialized fields and gives the clone its own copies of [Serializable] class
        // values.
        for (var t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Transform); t = t.BaseType)
            foreach (var f in t.GetFields(flags)) f.SetValue(to, Remap(f.GetValue(from), map));
    }

    static object Remap(object value, Dictionary<Object, Object> map)
    {
        if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
        if (value is Array a && a.Rank == 1)
        {
            var clone = (Array)a.Clone();
            if (!a.GetType().GetElementType().IsValueType)
                for (int i = 0; i < clone.Length; i++) clone.SetValue(Remap(clone.GetValue(i), map), i);
            return clone;
        }
        if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
        {
            var clone = (IList)Activator.CreateInstance(value.GetType());
            foreach (var x in list) clone.Add(Remap(x, map));
            return clone;
        }
        return value;
    }
}
