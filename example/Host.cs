// The host's part of the engine: starts the scenes, turns typed commands into frames and input, and prints a
// status line after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Numbers in commands are parsed with the invariant culture, so "wait 1.5" means one and a
    /// half seconds whatever the machine's locale uses as a decimal mark.
    /// </summary>
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    public static void Start(int? seed)
    {
        Engine.Reset();
        if (seed.HasValue)
        {
            UnityEngine.Random.InitState(seed.Value);
        }
        Scenes.Register();
        Engine.LoadScene(0);
    }

    /// <summary>
    /// Runs one command; false once the game has quit.
    /// </summary>
    public static bool Execute(string line)
    {
        // At most three parts: the command, its target and the rest of the line, so a value keeps
        // its inner spaces ("set X.y two words" gives the value "two words"); a blank line gives
        // no parts and runs no frame.
        string[] parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        switch (parts[0])
        {
            case "wait":
                // Seconds become a whole number of frames, seconds / Engine.FrameTime rounded;
                // with a frame time of 0.02, "wait 1" runs 50 steps, and a wait under half a frame
                // runs none.
                Frames(Mathf.RoundToInt(float.Parse(parts[1], Invariant) / Engine.FrameTime));
                break;
            case "swipe":
                Swipe(float.Parse(parts[1], Invariant));
                break;
            case "key":
                // The key name is matched ignoring case; the key is held for exactly one step and
                // released by calling SetKeys with no keys.
                Input.SetKeys(Enum.Parse<KeyCode>(parts[1], true));
                Engine.Step();
                Input.SetKeys();
                break;
            case "click":
                // The third part is optional: without it Click gets null, which only matters if
                // the method takes parameters.
                Click(parts[1], parts.Length > 2 ? parts[2] : null);
                Engine.Step();
                break;
            case "set":
                // A missing value is passed on as an empty string.
                SetValue(parts[1], parts.Length > 2 ? parts[2] : "");
                Engine.Step();
                break;
            case "quit":
                // Quitting returns at once, so no status line is printed for it.
                Engine.Quit();
                return false;
            default:
                // An unknown command runs no frame and prints no status.
                Console.WriteLine("unknown command: " + parts[0]);
                return true;
        }
        Console.WriteLine(Status());
        // A script may ask to quit during the steps above; this is checked after the status line,
        // so the last state is still printed.
        if (Engine.QuitRequested)
        {
            Engine.Quit();
            return false;
        }
        return true;
    }

    public static void Frames(int count)
    {
        // A count of zero or less runs no step.
        for (int i = 0; i < count; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>
    /// A finger touches, moves dx pixels at most ten a frame, and lifts.
    /// </summary>
    static void Swipe(float dx)
    {
        Vector2 position = new Vector2(200, 400);
        Touch touch = new Touch();
        touch.position = position;
        touch.phase = TouchPhase.Began;
        Input.SetTouches(touch);
        Engine.Step();
        // Each pass moves by dx clamped to ±10, so the last step is exactly what remains and dx
        // reaches 0; dx = 25 moves 10, 10, 5 over three Moved frames, one Began frame before them
        // and one Ended frame after, five steps in all.
        while (dx != 0)
        {
            float step = Mathf.Clamp(dx, -10, 10);
            dx -= step;
            touch.deltaPosition = new Vector2(step, 0);
            touch.position += touch.deltaPosition;
            touch.phase = TouchPhase.Moved;
            Input.SetTouches(touch);
            Engine.Step();
        }
        touch.phase = TouchPhase.Ended;
        Input.SetTouches(touch);
        Engine.Step();
        // Touches are cleared after the Ended frame, so later frames see no finger.
        Input.SetTouches();
    }

    static MonoBehaviour Find(string typeName)
    {
        // Returns the first component whose short type name matches, searching in LiveObjects
        // order; objects inactive in the hierarchy are skipped, but a disabled component on an
        // active object still matches.
        foreach (GameObject go in Engine.LiveObjects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            foreach (MonoBehaviour script in go.GetComponents<MonoBehaviour>())
            {
                if (script.GetType().Name == typeName)
                {
                    return script;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// What a UI button bound to that method of the live component does; a button that can't be pressed does nothing.
    /// </summary>
    static void Click(string target, string argument)
    {
        string[] names = target.Split('.');
        Button button;
        // Only targets registered in Scenes.Buttons are checked; such a button refuses the click
        // when it is not interactable or its object is inactive in the hierarchy. Other targets
        // call the method directly.
        if (Scenes.Buttons.TryGetValue(target, out button) && button != null && !(button.interactable && button.gameObject.activeInHierarchy))
        {
            Console.WriteLine("click " + target + ": the button can't be pressed");
            return;
        }
        MonoBehaviour script = Find(names[0]);
        // Only public instance methods are found; a missing component or method gives the same
        // message.
        MethodInfo method = script == null ? null : script.GetType().GetMethod(names[1], BindingFlags.Instance | BindingFlags.Public);
        if (method == null)
        {
            Console.WriteLine("click " + target + ": no such active component or method");
            return;
        }
        List<object> arguments = new List<object>();
        // Every parameter gets the same argument text, converted to that parameter's type; a
        // method with no parameters ignores it, as in "click RatingAsk.Later".
        foreach (ParameterInfo parameter in method.GetParameters())
        {
            arguments.Add(Convert.ChangeType(argument, parameter.ParameterType, Invariant));
        }
        // An exception inside the called method is logged with its inner exception and does not
        // stop the host; Execute still runs its step afterwards.
        try
        {
            method.Invoke(script, arguments.ToArray());
        }
        catch (TargetInvocationException e)
        {
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// Typing into an InputField or moving a Slider that a field of the live component holds.
    /// </summary>
    static void SetValue(string target, string value)
    {
        string[] names = target.Split('.');
        MonoBehaviour script = Find(names[0]);
        // Non-public fields are searched as well, so a private field holding a control can be
        // driven, for example "set PlayerController.rotator 0.3".
        FieldInfo field = script == null ? null : script.GetType().GetField(names[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        object control = field == null ? null : field.GetValue(script);
        if (control is InputField)
        {
            ((InputField)control).text = value;
        }
        else if (control is Slider)
        {
            ((Slider)control).value = float.Parse(value, Invariant);
        }
        else
        {
            Console.WriteLine("set " + target + ": no such input field or slider");
        }
    }

    public static string Status()
    {
        // Each part is added only while its object exists, so the line grows as the game scene
        // comes up; for example "scene=1 level=3 score=0 ... panels=menu".
        string status = "scene=" + Engine.CurrentScene;
        if (MainMenu.instance != null)
        {
            status += " level=" + DataBase.LoadDataBase.Level + " score=" + MainMenu.instance.GameScore.text;
        }
        LevelMeter meter = (LevelMeter)Find("LevelMeter");
        if (meter != null)
        {
            status += " meter=" + meter.percent.text.Trim();
        }
        if (HeartsController.instance != null)
        {
            status += " hearts=" + HeartsController.instance.remainedHearts.text;
        }
        if (PlayerController.instance != null)
        {
            // Always two decimals with a dot, for example "z=12.50".
            status += " z=" + PlayerController.instance.transform.position.z.ToString("F2", Invariant);
        }
        // Lists the short names of registered panels that are active in the hierarchy; with none
        // open, the line ends in "panels=".
        List<string> panels = new List<string>();
        foreach (KeyValuePair<string, GameObject> panel in Scenes.Panels)
        {
            if (panel.Value != null && panel.Value.activeInHierarchy)
            {
                panels.Add(panel.Key);
            }
        }
        return status + " panels=" + string.Join(",", panels);
    }
}
