/*
 * Runs the game without a window and drives it from text commands. Start registers the scene
 * builders, loads "Menu" and steps two frames. Main then sends each line of standard input to Run
 * until input ends. Run turns a command into frames, a reflective method call or field write on a
 * named active object, a key press, or a printout of what is visible. A press or key command is
 * followed by one 1/30 s frame so that its effect is seen.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: loads "Menu", then reads commands from standard input, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Echo the command only when input comes from a file or pipe, so the output reads as a
            // transcript.
            if (Console.IsInputRedirected)
            {
                Console.WriteLine("> " + line);
            }
            Run(line);
        }
    }

    /// <summary>Registers the scenes, loads "Menu" and runs its first frame.</summary>
    public static void Start()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // Host.Step performs a queued scene load only at the end of a frame, so a second step is
        // needed for the loaded scene to run. A zero delta keeps timers from advancing.
        Host.Step(0f);
        Host.Step(0f);
    }

    /// <summary>Runs frames of 1/30 s for that many seconds of game time.</summary>
    public static void Wait(float seconds)
    {
        // For example, 1.5 s gives Math.Round(45) = 45 frames, and 0.01 s rounds 0.3 down to no
        // frames at all.
        for (int i = 0; i < Math.Round(seconds * 30f); i++)
        {
            Host.Step(1f / 30f);
        }
    }

    /// <summary>wait S, press NAME.Method [arg], key K, set NAME.field value, show.</summary>
    public static void Run(string line)
    {
        // A limit of three words leaves spaces inside the last word, so "set Name.text hello
        // world" sets "hello world".
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        try
        {
            if (words.Length == 0)
            {
                return;
            }
            else if (words[0] == "wait" && words.Length == 2)
            {
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            }
            else if (words[0] == "press" && words.Length >= 2)
            {
                Press(words[1], words.Length == 3 ? words[2] : null);
                Host.Step(1f / 30f);
            }
            else if (words[0] == "key" && words.Length == 2)
            {
                // Enum.Parse is case-sensitive, and an unknown key name throws; the catch below
                // reports it.
                Host.PressKey(Enum.Parse<KeyCode>(words[1]));
                Host.Step(1f / 30f);
            }
            else if (words[0] == "set" && words.Length == 3)
            {
                Set(words[1], words[2]);
            }
            else if (words[0] == "show" && words.Length == 1)
            {
                Show();
            }
            else
            {
                Console.WriteLine("unknown command: " + line.Trim());
            }
        }
        catch (Exception e)
        {
            // Catches exceptions from game code too, since Press invokes it with
            // DoNotWrapExceptions.
            Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
        }
    }

    /// <summary>
    /// Components are searched in order. The first public instance method with the given name and 0
    /// or 1 parameters wins. A target without a dot throws IndexOutOfRange.
    /// </summary>
    static void Press(string target, string arg)
    {
        string[] parts = target.Split('.');
        foreach (Component c in Find(parts[0]).GetComponents<Component>())
        {
            foreach (MethodInfo method in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
            {
                ParameterInfo[] parameters = method.GetParameters();
                if (method.Name == parts[1] && parameters.Length == (arg == null ? 0 : 1))
                {
                    // For example, "2" becomes 2 for an int parameter. Invariant culture means
                    // "0.5" parses the same everywhere.
                    object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, parameters[0].ParameterType, CultureInfo.InvariantCulture) };
                    method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
                    return;
                }
            }
        }
        Console.WriteLine("no method " + target + (arg == null ? " without an argument" : " with one argument"));
    }

    /// <summary>
    /// Only public instance fields are searched, not properties. The first component that declares
    /// the field gets the value.
    /// </summary>
    static void Set(string target, string value)
    {
        string[] parts = target.Split('.');
        foreach (Component c in Find(parts[0]).GetComponents<Component>())
        {
            FieldInfo field = c.GetType().GetField(parts[1], BindingFlags.Instance | BindingFlags.Public);
            if (field != null)
            {
                field.SetValue(c, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
        }
        Console.WriteLine("no field " + target);
    }

    /// <summary>
    /// Inactive objects, such as deactivated templates, are skipped. Among active objects with the
    /// same name, the oldest wins.
    /// </summary>
    static GameObject Find(string name)
    {
        foreach (GameObject go in Host.Objects)
        {
            if (go.name == name && go.activeInHierarchy)
            {
                return go;
            }
        }
        throw new ArgumentException("no active object named " + name);
    }

    /// <summary>The scene's name, then a line for each active object that shows something.</summary>
    static void Show()
    {
        Console.WriteLine("scene " + Host.sceneName);
        foreach (GameObject go in Host.Objects)
        {
            if (!go.activeInHierarchy)
            {
                continue;
            }
            // An object is printed only if at least one of its components adds an entry.
            List<string> shown = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                // Because of the else-if chain, each component adds at most one entry.
                if (c is Text text)
                {
                    shown.Add("text \"" + text.text.Replace("\n", "\\n") + "\"");
                }
                else if (c is TextMeshPro tmp)
                {
                    shown.Add("text \"" + tmp.text + "\" alpha " + Number(tmp.color.a));
                }
                else if (c is Image image)
                {
                    shown.Add("image " + image.sprite?.name + " fill " + Number(image.fillAmount) + (image.enabled ? "" : " off"));
                }
                else if (c is SpriteRenderer sprite)
                {
                    shown.Add("sprite " + sprite.sprite?.name + (sprite.enabled ? "" : " off"));
                }
                else if (c is Animator animator && animator.state != null)
                {
                    shown.Add("anim " + animator.state);
                }
                else if (c is AudioSource audio)
                {
                    List<string> clips = new List<string>();
                    // Lists at most the five newest clips; with 7 clips, indices 2 to 6.
                    for (int i = Math.Max(0, audio.clips.Count - 5); i < audio.clips.Count; i++)
                    {
                        clips.Add(audio.clips[i].name);
                    }
                    shown.Add("last clips [" + string.Join(", ", clips) + "] volume " + Number(audio.volume));
                }
            }
            if (shown.Count > 0)
            {
                Vector3 p = go.transform.position;
                Console.WriteLine("  " + go.name + ": " + string.Join(", ", shown) + " at (" + Number(p.x) + ", " + Number(p.y) + ")");
            }
        }
    }

    /// <summary>
    /// Prints at most two decimals with no trailing zeros: 2 gives "2", 0.5 gives "0.5", 1.006
    /// gives "1.01".
    /// </summary>
    static string Number(float value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }
}
