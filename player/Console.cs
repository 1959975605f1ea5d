// The host's part: the console screen and input of the player (show, click, call, type, toggle, slide, hold, back, wait, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Player
{
    public static class ConsoleCommands
    {
        /// <summary>Runs one command line; returns a text to print (may be empty).</summary>
        public static string Run(string line)
        {
            var words = Split(line);
            if (words.Count == 0)
            {
                return "";
            }
            var command = words[0];
            var target = words.Count > 1 ? Find(words[1]) : null;
            if (words.Count > 1 && target == null && command != "wait")
            {
                return "no such object: " + words[1];
            }
            switch (command)
            {
                case "show":
                    return Show();
                case "click":
                    var button = target.GetComponent<Button>();
                    if (button == null)
                    {
                        return "no button: " + words[1];
                    }
                    button.OnPointerClick(new PointerEventData(EventSystem.current));
                    return "";
                case "call":
                    return Call(target, words[2], words.Count > 3 ? words[3] : null);
                case "type":
                    var input = target.GetComponent<InputField>();
                    input.text = words.Count > 2 ? words[2] : "";
                    input.onEndEdit.Invoke(input.text);
                    return "";
                case "toggle":
                    target.GetComponent<Toggle>().isOn = words[2] == "on";
                    return "";
                case "slide":
                    target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    return "";
                case "hold":
                    var data = new PointerEventData(EventSystem.current);
                    foreach (var handler in target.GetComponents<IPointerDownHandler>())
                    {
                        handler.OnPointerDown(data);
                    }
                    EngineHost.RunFor(double.Parse(words[2], CultureInfo.InvariantCulture));
                    foreach (var handler in target.GetComponents<IPointerUpHandler>())
                    {
                        handler.OnPointerUp(data);
                    }
                    return "";
                case "back":
                    EngineHost.PressKey(KeyCode.Escape);
                    return "";
                case "wait":
                    EngineHost.RunFor(double.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                default:
                    return "unknown command: " + command;
            }
        }

        /// <summary>Finds an active object by its hierarchy path ("Root/Child/Child") in the loaded scenes.</summary>
        public static GameObject Find(string path)
        {
            foreach (var root in Roots())
            {
                if (path == root.name)
                {
                    return root;
                }
                if (path.StartsWith(root.name + "/", StringComparison.Ordinal))
                {
                    var child = root.transform.Find(path.Substring(root.name.Length + 1));
                    if (child != null)
                    {
                        return child.gameObject;
                    }
                }
            }
            return null;
        }

        static IEnumerable<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                roots.AddRange(SceneManager.GetSceneAt(i).GetRootGameObjects());
            }
            // Objects kept with DontDestroyOnLoad are in no listed scene.
            roots.AddRange(UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.parent == null && !roots.Contains(t.gameObject)).Select(t => t.gameObject));
            return roots;
        }

        static string Show()
        {
            var text = new StringBuilder();
            foreach (var root in Roots())
            {
                Show(root.transform, root.name, text);
            }
            return text.ToString();
        }

        static void Show(Transform transform, string path, StringBuilder text)
        {
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            var line = new StringBuilder(path);
            foreach (var component in transform.GetComponents<Component>())
            {
                if (component is Text label)
                {
                    line.Append(" text=\"").Append(label.text).Append('"');
                }
                else if (component is InputField input)
                {
                    line.Append(" input=\"").Append(input.text).Append('"');
                }
                else if (component is Toggle toggle)
                {
                    line.Append(toggle.isOn ? " toggle=on" : " toggle=off");
                }
                else if (component is Slider slider)
                {
                    line.Append(" slider=").Append(slider.value.ToString(CultureInfo.InvariantCulture));
                }
                else if (component is Button)
                {
                    line.Append(" [button]");
                }
                else if (component != null && component.GetType().Assembly == typeof(Lorderix.AppApplication).Assembly)
                {
                    var methods = Callable(component.GetType()).Select(m => m.Name).Distinct().ToList();
                    if (methods.Count > 0)
                    {
                        line.Append(' ').Append(component.GetType().Name).Append('(').Append(string.Join(",", methods)).Append(')');
                    }
                }
            }
            text.AppendLine(line.ToString());
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                Show(child, path + "/" + child.name, text);
            }
        }

        static IEnumerable<MethodInfo> Callable(Type type)
        {
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.DeclaringType.Assembly == type.Assembly && !m.IsSpecialName && !m.ContainsGenericParameters)
                .Where(m => m.GetParameters().Length == 0
                    || (m.GetParameters().Length == 1 && IsSimple(m.GetParameters()[0].ParameterType)));
        }

        static bool IsSimple(Type type)
        {
            return type == typeof(string) || type == typeof(bool) || type == typeof(int) || type == typeof(long)
                || type == typeof(float) || type == typeof(double);
        }

        static string Call(GameObject target, string name, string argument)
        {
            foreach (var component in target.GetComponents<Component>())
            {
                var method = component == null ? null : Callable(component.GetType())
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (method != null)
                {
                    var args = argument == null ? new object[0]
                        : new[] { Convert.ChangeType(argument, method.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                    method.Invoke(component, args);
                    return "";
                }
            }
            return "no method " + name + " on " + target.name;
        }

        static List<string> Split(string line)
        {
            var words = new List<string>();
            var word = new StringBuilder();
            bool quoted = false, any = false;
            foreach (var c in line.Trim())
            {
                if (c == '"')
                {
                    quoted = !quoted;
                    any = true;
                }
                else if (c == ' ' && !quoted)
                {
                    if (any)
                    {
                        words.Add(word.ToString());
                    }
                    word.Clear();
                    any = false;
                }
                else
                {
                    word.Append(c);
                    any = true;
                }
            }
            if (any)
            {
                words.Add(word.ToString());
            }
            return words;
        }
    }
}
