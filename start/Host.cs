using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// The host's part: the first scene, the starting screens and the frame loop driven by typed
/// commands, the stand-in for the touch screen.
/// </summary>
public static class Host
{
    /// <summary>Loads the first scene and pushes the screens no class in src pushes.</summary>
    public static void Boot()
    {
        Scenes.Register();
        // The player settings of the build: the bundle identifier and version.
        System.Collections.Generic.Dictionary<string, string> settings = Scenes.Data<System.Collections.Generic.Dictionary<string, string>>("PlayerSettings.json");
        Application.identifier = settings["identifier"];
        Application.version = settings["version"];
        Engine.LoadScene(Scenes.FIRST_SCENE);
        ScreenManager.GetInstance().PushScreen(ScreenPrefabs.ID_PREGAME_BG);
        ScreenManager.GetInstance().PushScreen(ScreenPrefabs.ID_SPLASH_SCREEN);
    }

    public static void Run(TextReader input, TextWriter output)
    {
        Boot();
        string line;
        while (!Engine.QuitRequested && (line = input.ReadLine()) != null)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            if (words[0] == "quit")
            {
                break;
            }
            try
            {
                Command(words, output);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + (e.InnerException ?? e).Message);
            }
        }
        output.Flush();
    }

    public static void Command(string[] words, TextWriter output)
    {
        string arg = words.Length > 1 ? words[1] : null;
        switch (words[0])
        {
            case "tap": Tap(arg, words.Length > 2 ? words[2] : null); break;
            case "key": Engine.PressKey(Key(arg)); Engine.Frame(); break;
            case "click": Engine.Click(Seconds(arg), Seconds(words[2])); Engine.Frame(); break;
            case "hold":
                Engine.SetKey(Key(arg), true);
                Engine.Run(Seconds(words[2]));
                Engine.SetKey(Key(arg), false);
                Engine.Frame();
                break;
            case "wait": Engine.Run(Seconds(arg)); break;
            case "screens": output.WriteLine("screens: " + string.Join(" ", ScreenManager._ScreenStack.Select(s => s.getId()))); break;
            case "show": Show(output); break;
            default: throw new ArgumentException("unknown command " + words[0]);
        }
    }

    private static KeyCode Key(string name)
    {
        return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
    }

    private static float Seconds(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    private static SMScreen TopScreen()
    {
        if (ScreenManager._ScreenStack.Count == 0)
        {
            throw new InvalidOperationException("no screen");
        }
        return ScreenManager.GetInstance().GetCurrentScreen();
    }

    /// <summary>
    /// Clicks the active Button or Toggle named NAME on the top screen (with a number ARG, the
    /// ARG-th from 0, as in a list of rows made from one prefab), else calls the public method NAME
    /// of a component on it, as the prefab's button would.
    /// </summary>
    public static void Tap(string name, string arg = null)
    {
        GameObject screen = TopScreen().gameObject;
        int skip;
        int.TryParse(arg, NumberStyles.None, CultureInfo.InvariantCulture, out skip);
        foreach (Selectable selectable in screen.GetComponentsInChildren<Selectable>())
        {
            if (selectable.gameObject.name != name || !selectable.gameObject.activeInHierarchy)
            {
                continue;
            }
            if ((selectable is Button || selectable is Toggle) && skip-- == 0)
            {
                // As a touch does: a button that is not interactable, or on a screen without focus, ignores it.
                ((IPointerClickHandler)selectable).OnPointerClick(new PointerEventData(EventSystem.current));
                return;
            }
        }
        // A handler that a button of the screen calls is reached as that button is: not while every such button
        // is hidden or not interactable (a lock the screen shows by which buttons it offers).
        MenuButtonCall[] calls = screen.GetComponentsInChildren<MenuButtonCall>(true).Where(c => c._Method == name && (arg == null || c._Arg.ToString(CultureInfo.InvariantCulture) == arg)).ToArray();
        if (calls.Length > 0 && !calls.Any(c => c.gameObject.activeInHierarchy && c.GetComponent<Button>().interactable))
        {
            throw new ArgumentException("nothing to tap: " + name + " (its button is not offered)");
        }
        int count = arg == null ? 0 : 1;
        foreach (MonoBehaviour component in screen.GetComponentsInChildren<MonoBehaviour>())
        {
            MethodInfo method = component.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == count);
            if (method != null)
            {
                object[] args = count == 0 ? new object[0] : new[] { Parse(arg, method.GetParameters()[0].ParameterType) };
                method.Invoke(component, args);
                return;
            }
        }
        throw new ArgumentException("nothing to tap: " + name);
    }

    private static object Parse(string text, Type type)
    {
        if (type.IsEnum)
        {
            return Enum.Parse(type, text, true);
        }
        return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
    }

    /// <summary>Prints the top screen's texts, each as object-name: text.</summary>
    public static void Show(TextWriter output)
    {
        GameObject screen = TopScreen().gameObject;
        foreach (Component component in screen.GetComponentsInChildren<Component>())
        {
            string text = component is Text ? ((Text)component).text : component is TextMeshProUGUI ? ((TextMeshProUGUI)component).text : null;
            if (text != null)
            {
                output.WriteLine(component.gameObject.name + ": " + text);
            }
        }
    }
}
