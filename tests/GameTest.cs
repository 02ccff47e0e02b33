using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test: a fresh temporary saved-data folder, the static fields of a new process, a fresh engine and the
/// example's scenes, driven through the host's commands; what the game logs is kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath;
    readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected GameTest()
    {
        DataPath = Directory.CreateTempSubdirectory("colorball").FullName;
        Environment.SetEnvironmentVariable("COLORBALL_DATA", DataPath);
        Console.SetOut(log);
        Restart();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(DataPath, true);
    }

    protected string Log => log.ToString();

    /// <summary>
    /// The program starts again over the same saved data, as a new process would.
    /// </summary>
    protected void Restart()
    {
        foreach (Type type in typeof(GameManager).Assembly.GetTypes().Concat(typeof(ZPlayerPrefs).Assembly.GetTypes()))
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral && !field.IsInitOnly && !type.ContainsGenericParameters)
                {
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
                }
            }
        }
        Unity.Notifications.Android.AndroidNotificationCenter.CancelAllNotifications();
        Host.Start(1);
    }

    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
        }
    }

    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    protected static T[] FindAll<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    protected static GameObject Panel(string name) => Scenes.Panels[name];

    protected static float BallZ => PlayerController.instance.transform.position.z;

    /// <summary>
    /// How often a state flips over that many frames.
    /// </summary>
    protected static int Toggles(Func<bool> state, int frames)
    {
        int toggles = 0;
        for (int i = 0; i < frames; i++)
        {
            bool was = state();
            Host.Frames(1);
            toggles += was == state() ? 0 : 1;
        }
        return toggles;
    }

    /// <summary>
    /// Scene 1 with the level built; another level is typed into the level test tool.
    /// </summary>
    protected void ToGame(int level = 0)
    {
        Run("wait 2.2", "wait 0.1");
        if (level != 0)
        {
            Run("set LevelTestScript.levelNum " + level, "click LevelTestScript.OnUpdateNewLevel", "wait 0.1");
        }
    }

    /// <summary>
    /// The start button, then the first sideways swipe.
    /// </summary>
    protected void StartRun(int level = 0)
    {
        ToGame(level);
        Run("click MainMenu.GameStarted", "swipe 2");
    }

    /// <summary>
    /// The first wall that the ball hasn't passed.
    /// </summary>
    protected static WallController NextWall()
    {
        float z = BallZ;
        return FindAll<WallController>().Where(w => w.transform.position.z > z - 0.8f).OrderBy(w => w.transform.position.z).FirstOrDefault();
    }

    /// <summary>
    /// Swipes so that the piece turns to the top of the tube, under the ball.
    /// </summary>
    protected void SteerTo(GameObject piece)
    {
        Vector3 p = piece.transform.position;
        float angle = (float)(Math.Atan2(p.x, p.y) * 180 / Math.PI);
        int level = DataBase.LoadDataBase.Level;
        float degreesPerPixel = TouchInPut.instance.rotationSpeed * (0.5f + (level < 50 ? 0.04f * level : 2));
        if (Math.Abs(angle) > 1)
        {
            Run("swipe " + (-angle / degreesPerPixel).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Steers the ball's own colour, or another, of the next wall under the ball and runs three frames; so many
    /// times or until the run stops.
    /// </summary>
    protected void Steer(bool own, int times = 1)
    {
        for (int i = 0; i < times && GameManager.instance.touchState; i++)
        {
            WallController wall = NextWall();
            if (wall != null)
            {
                SteerTo(own ? wall.gameObject : wall.slices[0]);
            }
            Host.Frames(3);
        }
    }

    /// <summary>
    /// Steers each wall's own colour under the ball until the run ends, the ball reaches untilZ or the time is up.
    /// </summary>
    protected void Autopilot(float seconds, float untilZ = float.MaxValue)
    {
        for (int frames = 0; frames < seconds * 60 && BallZ < untilZ; frames += 3)
        {
            Steer(true);
        }
    }

    /// <summary>
    /// Steers pieces of another colour under the ball once the two unhittable seconds are over.
    /// </summary>
    protected void Crash()
    {
        Run("wait 2");
        Steer(false, 100);
    }
}
