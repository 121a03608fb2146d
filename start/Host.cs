using System;
using System.Globalization;
using System.IO;
using System.Linq;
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
            // A press lasts one frame, then the key or button is let go for a frame, as a finger lifts.
            case "key": Engine.PressKey(Key(arg)); Engine.Frame(); Engine.Frame(); break;
            case "click": Engine.Click(Seconds(arg), Seconds(words[2])); Engine.Frame(); Engine.Frame(); break;
            case "hold":
                Engine.SetKey(Key(arg), true);
                Engine.Run(Seconds(words[2]));
                Engine.SetKey(Key(arg), false);
                Engine.Frame();
                break;
            case "drag": Drag(arg == "end"); Engine.Frame(); break;
            // The app going to the background and coming back.
            case "pause": Engine.ApplicationPause(true); break;
            case "resume": Engine.ApplicationPause(false); Engine.Frame(); break;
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
    /// Taps a button of the top screen as a finger does: the Button or Toggle shown whose GameObject is NAME, else one
    /// whose click calls the handler NAME (a prefab's inspector-set call, MenuButtonCall). ARG picks the button that
    /// passes that argument, or with a number the ARG-th of those shown, from 0 (rows made from one prefab). Only an
    /// offered button takes the tap: shown, enabled and interactable, on the screen with focus.
    /// </summary>
    public static void Tap(string name, string arg = null)
    {
        Selectable[] shown = TopScreen().GetComponentsInChildren<Selectable>().Where(s => s is Button || s is Toggle).ToArray();
        Selectable[] found = shown.Where(s => s.gameObject.name == name).ToArray();
        if (found.Length == 0)
        {
            found = shown.Where(s => s.GetComponents<MenuButtonCall>().Any(c => c._Method == name)).ToArray();
        }
        int index;
        Selectable[] passing = found.Where(s => s.GetComponents<MenuButtonCall>().Any(c => c._Method == name && string.Equals(c._Arg, arg, StringComparison.OrdinalIgnoreCase))).ToArray();
        if (arg != null && passing.Length > 0)
        {
            found = passing;
        }
        else if (int.TryParse(arg, NumberStyles.None, CultureInfo.InvariantCulture, out index))
        {
            found = found.Skip(index).Take(1).ToArray();
        }
        else if (arg != null)
        {
            found = new Selectable[0];
        }
        if (found.Length == 0)
        {
            throw new ArgumentException("nothing to tap: " + name);
        }
        Selectable offered = found.FirstOrDefault(s => s.isActiveAndEnabled && s.IsInteractable());
        if (offered == null)
        {
            throw new ArgumentException("nothing to tap: " + name + " (its button is not offered)");
        }
        ((IPointerClickHandler)offered).OnPointerClick(new PointerEventData(EventSystem.current));
    }

    /// <summary>
    /// Drags the top screen's list (its first shown vertical scroll view) to its end, or to its start, and lets go:
    /// the scroll view and the prefab's end-drag call (ListEndDragCall) get the drag's events.
    /// </summary>
    public static void Drag(bool toEnd)
    {
        ScrollRect list = TopScreen().GetComponentsInChildren<ScrollRect>().FirstOrDefault(s => s.vertical && s.isActiveAndEnabled);
        if (list == null)
        {
            throw new ArgumentException("nothing to drag");
        }
        PointerEventData drag = new PointerEventData(EventSystem.current);
        float hidden = Math.Max(0f, list.content.rect.height - ((RectTransform)list.transform).rect.height);
        // Content moved up by d lowers the normalized position by d / hidden: to 0 at the end, to 1 at the start.
        drag.delta = new Vector2(0f, (list.verticalNormalizedPosition - (toEnd ? 0f : 1f)) * hidden);
        foreach (IBeginDragHandler handler in list.GetComponents<IBeginDragHandler>())
        {
            handler.OnBeginDrag(drag);
        }
        foreach (IDragHandler handler in list.GetComponents<IDragHandler>())
        {
            handler.OnDrag(drag);
        }
        foreach (IEndDragHandler handler in list.GetComponents<IEndDragHandler>())
        {
            handler.OnEndDrag(drag);
        }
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
