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
    /// Scene 1 with the level built and started.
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
    /// The first wall piece ahead of the ball: its main (breakable) piece, or one of its other-coloured slices.
    /// </summary>
    protected static GameObject NextPiece(bool main)
    {
        float z = PlayerHitController.instance.transform.position.z;
        WallController wall = FindAll<WallController>().Where(w => w.transform.position.z > z + 1.6f)
            .OrderBy(w => w.transform.position.z).FirstOrDefault();
        return wall == null ? null : main ? wall.gameObject : wall.slices[0];
    }

    /// <summary>
    /// Swipes so that the piece turns to the top of the tube, under the ball.
    /// </summary>
    protected void SteerTo(GameObject piece)
    {
        Vector3 p = piece.transform.position;
        float angle = (float)(Math.Atan2(p.x, p.y) * 180 / Math.PI);
        float degreesPerPixel = TouchInPut.instance.rotationSpeed * (0.5f + 0.04f * DataBase.LoadDataBase.Level);
        if (Math.Abs(angle) > 1)
        {
            Run("swipe " + (-angle / degreesPerPixel).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// Steers each wall's own colour under the ball until the run ends or the time is up.
    /// </summary>
    protected void Autopilot(float seconds, float untilZ = float.MaxValue)
    {
        for (int frames = 0; frames < seconds * 60 && GameManager.instance.touchState && BallZ < untilZ; frames += 3)
        {
            GameObject piece = NextPiece(true);
            if (piece != null)
            {
                SteerTo(piece);
            }
            Host.Frames(3);
        }
    }

    /// <summary>
    /// Steers a piece of another colour under the ball once the two unhittable seconds are over.
    /// </summary>
    protected void Crash()
    {
        Run("wait 2");
        GameObject piece = NextPiece(false);
        SteerTo(piece);
        for (int frames = 0; frames < 300 && !Panel("chance").activeSelf; frames++)
        {
            Host.Frames(1);
        }
    }
}
