// Plain stand-in for the Unity engine (misc): Time, Input, Debug, Application, Handheld, attributes and value-only components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine;

public static class Time
{
    internal static double now;

    public static float time => (float)now;
    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; private set; }

    internal static void Advance()
    {
        frameCount++;
        unscaledDeltaTime = Engine.FrameTime;
        deltaTime = Engine.FrameTime * timeScale;
        now += deltaTime;
    }

    internal static void Reset()
    {
        now = 0;
        deltaTime = unscaledDeltaTime = 0f;
        timeScale = 1f;
        frameCount = 0;
    }
}

public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
public enum KeyCode { None = 0, Return = 13, Escape = 27, Space = 32 }

public struct Touch
{
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public TouchPhase phase { get; set; }
    public int fingerId { get; set; }
}

public static partial class Input
{
    static Touch[] touches = new Touch[0];
    static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);

    public static void SetTouches(params Touch[] touches) => Input.touches = (Touch[])touches.Clone();
    public static void SetKeys(params KeyCode[] keys) => held = new HashSet<KeyCode>(keys);

    internal static void NextFrame()
    {
        down = new HashSet<KeyCode>(held.Except(last));
        last = new HashSet<KeyCode>(held);
    }

    internal static void Reset()
    {
        touches = new Touch[0];
        held = new HashSet<KeyCode>();
        last = new HashSet<KeyCode>();
        down = new HashSet<KeyCode>();
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine("[Log] " + message);
    public static void LogWarning(object message) => Console.WriteLine("[Warning] " + message);
    public static void LogError(object message) => Console.WriteLine("[Error] " + message);
    public static void LogException(Exception exception)
    {
        var site = exception.TargetSite;
        Console.WriteLine("[Exception] " + exception.GetType().Name + ": " + exception.Message
            + (site == null ? "" : " (at " + site.DeclaringType?.Name + "." + site.Name + ")"));
    }
}

public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

public static class Application
{
    /// <summary>
    /// This always reports LinuxPlayer whatever the host, whereas Unity reports the platform it
    /// runs on.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

    public static string persistentDataPath
    {
        // The path comes from the COLORBALL_DATA environment variable, or else a saved folder
        // beside the program, and is created on each read; Unity instead gives a fixed folder for
        // each application.
        get
        {
            var path = Environment.GetEnvironmentVariable("COLORBALL_DATA");
            if (string.IsNullOrEmpty(path)) path = Path.Combine(AppContext.BaseDirectory, "saved");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static void Quit()
    {
        // This only logs and raises Engine.QuitRequested, where Unity closes the player.
        Debug.Log("Application.Quit");
        Engine.QuitRequested = true;
    }

    /// <summary>
    /// This logs the address instead of opening it as Unity does.
    /// </summary>
    public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
}

public static class Handheld
{
    public static void Vibrate() => Debug.Log("Vibrate");
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute { }

[AttributeUsage(AttributeTargets.Field)]
public sealed class HeaderAttribute : Attribute
{
    public HeaderAttribute(string header) { }
}

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    public readonly Type type;
    public RequireComponent(Type type) { this.type = type; }
}

public class Material : Object
{
    public Color color { get; set; } = Color.white;
    public Material(string name) { this.name = name; }
    public Material(Material source)
    {
        name = source.name;
        color = source.color;
    }
}

public class Sprite : Object
{
    public Sprite(string name) { this.name = name; }
}
public class Texture : Object { }

public class AudioClip : Object
{
    public AudioClip(string name) { this.name = name; }
}

public class Renderer : Component
{
    public Material material { get; set; }
    /// <summary>
    /// This shares one object with material, whereas Unity's material getter hands out a copy for
    /// each renderer.
    /// </summary>
    public Material sharedMaterial { get => material; set => material = value; }
    public bool enabled { get; set; } = true;
}

public class MeshRenderer : Renderer { }
public class TrailRenderer : Renderer { }
public class ParticleSystemRenderer : Renderer { }

public class TextMesh : Component
{
    public string text { get; set; } = "";
}

public class Light : Behaviour
{
    public Color color { get; set; } = Color.white;
    public float intensity { get; set; } = 1f;
}

public class Animator : Behaviour { }
public class AudioListener : Behaviour { }

public class AudioSource : Behaviour
{
    public AudioClip clip { get; set; }
    public float volume { get; set; } = 1f;
    public bool loop { get; set; }
    public bool isPlaying { get; private set; }
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public class ParticleSystem : Component
{
    float simulationSpeed = 1f, forceX, forceY, forceZ;

    public bool isPlaying { get; private set; }
    public MainModule main => new MainModule(this);
    public ForceOverLifetimeModule forceOverLifetime => new ForceOverLifetimeModule(this);
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
    /// <summary>
    /// This always reports zero particles and fills nothing, unlike Unity, which copies the live
    /// ones.
    /// </summary>
    public int GetParticles(Particle[] particles) => 0;

    public struct Particle { }

    public struct MainModule
    {
        readonly ParticleSystem system;
        internal MainModule(ParticleSystem system) { this.system = system; }
        public float simulationSpeed { get => system.simulationSpeed; set => system.simulationSpeed = value; }
    }

    public struct ForceOverLifetimeModule
    {
        readonly ParticleSystem system;
        internal ForceOverLifetimeModule(ParticleSystem system) { this.system = system; }
        public float xMultiplier { get => system.forceX; set => system.forceX = value; }
        public float yMultiplier { get => system.forceY; set => system.forceY = value; }
        public float zMultiplier { get => system.forceZ; set => system.forceZ = value; }
    }
}
