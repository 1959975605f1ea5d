// The host's part: the console screen and input of the player (show, click (at an optional screen point), call, type, toggle, slide (a Slider or a Dropdown), hold, back, pause, wait, quit).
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
    /// <summary>
    /// Each Run call splits a line, resolves its second word to an object with Find, and drives
    /// that object through UI components or reflection. Checked problems come back as text, while a
    /// missing component, word or number throws to the caller.
    /// </summary>
    public static class ConsoleCommands
    {
        /// <summary>Runs one command line; returns a text to print (may be empty).</summary>
        public static string Run(string line)
        {
            // Quotes group words and are dropped, so `type Form/Name "two words"` yields three
            // words: type, Form/Name and two words.
            var words = Split(line);
            if (words.Count == 0)
            {
                return "";
            }
            var command = words[0];
            var target = words.Count > 1 ? Find(words[1]) : null;
            // The second word is always tried as a path, but wait and pause take a number there,
            // so only they skip the not-found check.
            if (words.Count > 1 && target == null && command != "wait" && command != "pause")
            {
                return "no such object: " + words[1];
            }
            switch (command)
            {
                case "show":
                    return Show();
                case "click":
                    var button = target.GetComponents<Button>().FirstOrDefault();
                    // A Button is itself an IPointerClickHandler, so when one exists only it is
                    // clicked; collecting both would click it twice.
                    var clicked = button != null ? new IPointerClickHandler[0] : target.GetComponents<IPointerClickHandler>();
                    if (button == null && clicked.Length == 0)
                    {
                        return "no button: " + words[1];
                    }
                    // The optional "x,y" third word goes to EngineHost.PointAt before the handlers
                    // run, and zero is handed back after them.
                    EngineHost.PointAt(words.Count > 2 ? Vector(words[2]) : Vector2.zero);
                    if (button != null)
                    {
                        button.OnPointerClick(new PointerEventData(EventSystem.current));
                    }
                    foreach (var handler in clicked)
                    {
                        handler.OnPointerClick(new PointerEventData(EventSystem.current));
                    }
                    EngineHost.PointAt(Vector2.zero);
                    return "";
                case "call":
                    // The third word names the method and is required; an optional fourth is its
                    // single argument.
                    return Call(target, words[2], words.Count > 3 ? words[3] : null);
                case "type":
                    var input = target.GetComponent<InputField>();
                    input.text = words.Count > 2 ? words[2] : "";
                    // Setting text from code raises no onEndEdit, so end-of-typing listeners are
                    // invoked by hand; with no third word the field is cleared.
                    input.onEndEdit.Invoke(input.text);
                    return "";
                case "toggle":
                    // Any third word other than on turns the toggle off.
                    target.GetComponent<Toggle>().isOn = words[2] == "on";
                    return "";
                case "slide":
                    var dropdown = target.GetComponents<Dropdown>().FirstOrDefault();
                    // A Dropdown is tried first and takes an option index, so slide Picker 2
                    // selects the third option; otherwise a Slider takes a float such as 0.5.
                    if (dropdown != null)
                    {
                        dropdown.value = int.Parse(words[2], CultureInfo.InvariantCulture);
                        return "";
                    }
                    target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    return "";
                case "hold":
                    var data = new PointerEventData(EventSystem.current);
                    foreach (var handler in target.GetComponents<IPointerDownHandler>())
                    {
                        handler.OnPointerDown(data);
                    }
                    // Down and up share one event, with the engine run for the third word's
                    // seconds in between, so hold Pad 1.5 presses for 1.5 s of engine time.
                    EngineHost.RunFor(double.Parse(words[2], CultureInfo.InvariantCulture));
                    foreach (var handler in target.GetComponents<IPointerUpHandler>())
                    {
                        handler.OnPointerUp(data);
                    }
                    return "";
                case "pause":
                    Pause(double.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                case "back":
                    EngineHost.PressKey(KeyCode.Escape);
                    return "";
                case "wait":
                    // wait reads its seconds from the second word, since it has no target.
                    EngineHost.RunFor(double.Parse(words[1], CultureInfo.InvariantCulture));
                    return "";
                default:
                    return "unknown command: " + command;
            }
        }

        /// <summary>
        /// Finds an active object by its hierarchy path ("Root/Child/Child") in the loaded scenes, as `show` lists it;
        /// a step may take an index among the active objects of that name ("Item(Clone)[2]", counted from 1).
        /// </summary>
        public static GameObject Find(string path)
        {
            var steps = path.Split('/');
            var found = Pick(Roots(), steps[0]);
            // Each later step is matched among the direct children of the previous match; a miss
            // leaves found null, which ends the walk.
            for (int i = 1; i < steps.Length && found != null; i++)
            {
                var children = Enumerable.Range(0, found.transform.childCount).Select(c => found.transform.GetChild(c).gameObject);
                found = Pick(children, steps[i]);
            }
            return found;
        }

        static GameObject Pick(IEnumerable<GameObject> objects, string step)
        {
            var index = 1;
            var open = step.LastIndexOf('[');
            // For Item(Clone)[2] the bracket is at 11, the digits parse to 2 and the name becomes
            // Item(Clone); open > 0 keeps a bare [2] as a name.
            if (open > 0 && step.EndsWith("]", StringComparison.Ordinal)
                && int.TryParse(step.Substring(open + 1, step.Length - open - 2), out index))
            {
                step = step.Substring(0, open);
            }
            else
            {
                // A failed TryParse leaves 0, so the default is set again and a step like A[x] is
                // matched whole.
                index = 1;
            }
            // Only active objects count, as in Show; an index of 0 or below skips nothing and
            // picks the first match.
            return objects.Where(o => o.activeInHierarchy && o.name == step).Skip(index - 1).FirstOrDefault();
        }

        static IEnumerable<GameObject> Roots()
        {
            var roots = new List<GameObject>();
            // Scene roots come first, in scene order; FindObjectsOfType then adds only active
            // parentless objects.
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
            // Repeated sibling names print as identical paths, which Find tells apart only by a
            // [n] suffix in this listed order.
            foreach (var root in Roots())
            {
                Show(root.transform, root.name, text);
            }
            return text.ToString();
        }

        static void Show(Transform transform, string path, StringBuilder text)
        {
            // An inactive object is skipped with all its children, which Find cannot reach either.
            if (!transform.gameObject.activeInHierarchy)
            {
                return;
            }
            var line = new StringBuilder(path);
            // Each component adds at most one tag to the object's single line, such as text="OK",
            // toggle=on, slider=0.5 or [button].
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
                    // Components from the assembly holding Lorderix.AppApplication list the names
                    // call accepts; Distinct merges overloads, and a component with none adds
                    // nothing.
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
            // Methods inherited from engine base classes are left out; IsSpecialName drops
            // property and event accessors.
            return type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Where(m => m.DeclaringType.Assembly == type.Assembly && !m.IsSpecialName && !m.ContainsGenericParameters)
                .Where(m => m.GetParameters().Length == 0
                    || (m.GetParameters().Length == 1 && IsSimple(m.GetParameters()[0].ParameterType)));
        }

        static bool IsSimple(Type type)
        {
            return type == typeof(string) || type == typeof(bool) || type == typeof(int) || type == typeof(long)
                || type == typeof(float) || type == typeof(double) || type == typeof(Vector2);
        }

        static string Call(GameObject target, string name, string argument)
        {
            foreach (var component in target.GetComponents<Component>())
            {
                // The first component, in GetComponents order, with a method of that name and of
                // zero or one parameter, as an argument was given or not, is invoked.
                var method = component == null ? null : Callable(component.GetType())
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
                if (method != null)
                {
                    var type = argument == null ? null : method.GetParameters()[0].ParameterType;
                    // Vector2 parses as "x,y"; other types use Convert.ChangeType with the
                    // invariant culture, so "3" becomes 3 for an int parameter.
                    var args = argument == null ? new object[0]
                        : type == typeof(Vector2) ? new object[] { Vector(argument) }
                        : new[] { Convert.ChangeType(argument, type, CultureInfo.InvariantCulture) };
                    method.Invoke(component, args);
                    return "";
                }
            }
            return "no method " + name + " on " + target.name;
        }

        /// <summary>
        /// The app goes to the background for that time, as on the device: OnApplicationPause(true), the clock moved on,
        /// OnApplicationPause(false). The device's clock (DateTime.Now) can't be moved from here; the moment the
        /// application took from it at the pause is set back by that time instead, which is what it compares at resume.
        /// </summary>
        static void Pause(double seconds)
        {
            // For a stored moment T and 3600 seconds the field becomes T minus one hour, so
            // resuming measures an hour more than really passed; moments left unset are skipped.
            EngineHost.Pause(true);
            var pausedTime = typeof(Lorderix.AppApplication).GetField("_pausedTime", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var application in UnityEngine.Object.FindObjectsOfType<Lorderix.AppApplication>())
            {
                var at = (DateTime?)pausedTime.GetValue(application);
                if (at.HasValue)
                {
                    pausedTime.SetValue(application, at.Value.AddSeconds(-seconds));
                }
            }
            EngineHost.Pause(false);
        }

        // "x,y"
        static Vector2 Vector(string text)
        {
            var parts = text.Split(',');
            // The invariant culture makes 1.5,2 give (1.5, 2) on any locale; anything after a
            // second comma is ignored.
            return new Vector2(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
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
                    // any drops runs of spaces, so doubled spaces yield no empty words, while a
                    // quoted "" still counts as one word.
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
