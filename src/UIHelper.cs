using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;
using UnityEngine;
using System.Text.RegularExpressions;

public class UIHelper : MonoBehaviour
{

    /// <summary>
    /// Update saves the style's current size before applying its own, and Backup puts it back, so
    /// Update must come first.
    /// </summary>
    public class NewFontSize : ILabelParameter
    {
        int fontSize;
        int backupFontSize;

        public NewFontSize(int _fontSize)
        {
            this.fontSize = _fontSize;
        }

        public void Backup(GUIStyle style)
        {
            style.fontSize = this.backupFontSize;
        }

        public void Update(GUIStyle style)
        {
            this.backupFontSize = style.fontSize;
            style.fontSize = this.fontSize;
        }
    }











    /******************************************
    /// Begin stuff for scrolling the GUILayout
    ******************************************/
    protected Vector2 scrollPosition = Vector2.zero;
    protected int buttonHeight = 60;
    /// <summary>
    /// Read once when the component is created, so later screen size changes are not followed.
    /// </summary>
    protected int mainWindowWidth = Screen.width - 30;
    protected int mainWindowFullWidth = Screen.width;

    protected Dictionary<string, bool> toggleStates = new Dictionary<string, bool>();


    /******************************************
    /// Utility stuff for making GUILayout easier to work with
    /// for sample project purposes
    ******************************************/
    protected Dictionary<string, string> buttonNames = new Dictionary<string, string>();

    /// <summary>
    /// Get the value of the MemberExpression specified, overcome
    /// C# nullable object silliness by just return words on a string
    /// </summary>
    /// <param name="member"></param>
    /// <returns></returns>
    object GetValue(Expression member)
    {
        // Boxing to object lets one Func<object> getter read arguments of any type.
        var objectMember = Expression.Convert(member, typeof(object));
        var getterLambda = Expression.Lambda<Func<object>>(objectMember);
        var getter = getterLambda.Compile();
        object value = getter() ?? "null";

        // Overcome the action bug
        if ("Action`1" == value.GetType().Name)
        {
            value = "Action<callback>";
        }

        return value;
    }


    /// <summary>
    /// Make sure string s is an maximum of limit length
    /// </summary>
    string MaxLen(string s, int limit)
    {
        if (limit >= s.Length)
        {
            return s;
        }

        return s.Substring(0, limit);
    }

    /// <summary>
    /// A simple button which automatically creates a name based off of 
    /// the method call and parameters that are passed in
    /// </summary>
    protected void SmartButton(Expression<Action> expr)
    {
        // Names are cached by expression text, so the argument values shown are those of the first
        // draw until ClearButtonNames.
        string key = expr.Body.ToString();
        string name = null;
        buttonNames.TryGetValue(key, out name);
        if (name == null)
        {
            // The body must be a method call, or this cast throws.
            var methodCallExpression = (MethodCallExpression)expr.Body;
            string args = null;
            try
            {
                // For () => SayHi("abc", 5) the label is "Say Hi (abc, 5)". Each value is cut to
                // 20 characters.
                args = string.Join(", ", methodCallExpression.Arguments.Select(arg => MaxLen(string.Empty + GetValue(arg), 20)).ToArray<string>());
            }
            catch (Exception e)
            {
                // On failure the button still shows, with empty parentheses.
                Debug.LogException(e);
            }
            string val = SplitString(methodCallExpression.Method.Name) + " (" + (args ?? string.Empty) + ")";
            buttonNames[key] = val;
            name = val;
        }

        GUIStyle butt = new GUIStyle(GUI.skin.button);
        butt.fontSize = 20;

        bool pressed = GUILayout.Button(name, butt, GUILayout.MaxWidth(mainWindowWidth));
        if (pressed)
        {
            var res = Expression.Lambda(expr.Body, new ParameterExpression[0]);
            res.Compile().DynamicInvoke(new object[0]);
        }
    }

    /// <summary>
    /// Clear the list of cached button names
    /// </summary>
    protected void ClearButtonNames()
    {
        buttonNames.Clear();
    }

    protected bool Toggle(string key, string label = null)
    {
        GUILayout.Space(10);

        label = label ?? key;
        // Including the label keeps separate states for the same key used with different labels.
        key = string.Format("{0}::{1}", key, label);

        bool state;
        // An unknown key yields false, so a new toggle starts off.
        toggleStates.TryGetValue(key, out state);

        GUIStyle toggle = new GUIStyle(GUI.skin.button);
        toggle.fontSize = 20;

        GUILayout.BeginHorizontal();
        GUILayout.FlexibleSpace();
        state = GUILayout.Toggle(state, label, toggle);
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();


        toggleStates[key] = state;

        return state;
    }

    /// <summary>
    /// Splits a string into words based on the capitalization: e.g. SayHi -> Say Hi
    /// </summary>
    protected string SplitString(string s)
    {
        // Breaks at the end of a capital run before a capitalised word (HTMLPage -> HTML Page),
        // before a capital after any other character, and after a letter followed by a non-letter
        // (Level2 -> Level 2).
        Regex upperCaseRegex = new Regex(@"
            (?<=[A-Z])(?=[A-Z][a-z]) |
            (?<=[^A-Z])(?=[A-Z]) |
            (?<=[A-Za-z])(?=[^A-Za-z])", RegexOptions.IgnorePatternWhitespace);
        return upperCaseRegex.Replace(s, " ");
    }

    /// <summary>
    /// The basic setup for GUI code, will cause a horrible bug if
    /// not called!
    /// </summary>
    protected void BeforeGUI()
    {
        GUILayout.Space(10);

        GUILayout.BeginVertical();

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
            }
        }
        // The Begin calls here are closed by AfterGUI in reverse order. Without AfterGUI the
        // layout groups stay open.
        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(mainWindowFullWidth));
    }

    protected virtual void OnGUI()
    {
        // Derived classes draw in SMOnGUI. An override of OnGUI itself must keep both wrapper
        // calls.
        this.BeforeGUI();
        SMOnGUI();
        this.AfterGUI();
    }
    protected virtual void SMOnGUI()
    {

    }
    /// <summary>
    /// Make sure to call this at the end of the derived class
    /// </summary>
    protected void AfterGUI()
    {
        GUILayout.EndScrollView();
        GUILayout.EndVertical();
    }
    /******************************************
    /// End scroll stuff
    ******************************************/

    public interface ILabelParameter
    {
        void Backup(GUIStyle style);
        void Update(GUIStyle style);
    }
}
