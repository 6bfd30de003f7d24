/*
 * Drives a scripted run of the game one text command at a time and writes everything worth seeing
 * to a single TextWriter. The constructor resets the host, registers the scenes and routes host
 * log lines and kernel-published events into Write. Time moves only through Frames, which steps
 * the host by the fixed Step and stops as soon as the host reports a quit request. Execute turns
 * each command into pointer, key or UI input followed by frames, or into a report line. Resolve
 * finds objects for every command, and Show and Describe render objects and events as single lines
 * with invariant-culture numbers.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays Unity's part: registers the scenes, runs frames at 1/30 s and carries out the typed commands.
    /// Every line it prints goes through Write, so a test can read what a player would see.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// Thirty frames make one simulated second, and Wait converts seconds to frames with this
        /// value.
        /// </summary>
        public const float Step = 1f / 30f;

        /// <summary>
        /// Receives host log lines, event descriptions and command reports alike.
        /// </summary>
        readonly TextWriter output;

        /// <summary>
        /// The host is reset before scenes are registered and the hooks are installed. Both hooks
        /// are static, so the most recently constructed Player receives all host and event output.
        /// </summary>
        public Player(TextWriter output)
        {
            this.output = output;
            Host.Reset();
            Scenes.Register();
            Host.Log = Write;
            uFrame.Kernel.uFrameKernel.EventPublished = e => Write(Describe(e));
        }

        public void Write(string line)
        {
            output.WriteLine(line);
        }

        public void Start(string scene)
        {
            // The scene then gets a single frame before the first command is read.
            Application.LoadLevel(scene);
            Frames(1);
        }

        public void Frames(int count)
        {
            // A count of zero or less runs nothing, and once QuitRequested is set no further frame
            // runs.
            for (int i = 0; i < count && !Host.QuitRequested; i++)
                Host.Frame(Step);
        }

        public void Wait(float seconds)
        {
            // Rounds to the nearest whole frame with a minimum of one: 0.1 s is 3 frames, and 0.01
            // s gives 0.3, which rounds to 0 and is raised to 1.
            Frames(Mathf.Max(1, Mathf.RoundToInt(seconds / Step)));
        }

        /// <summary>Carries out one typed command; false once the program should end.</summary>
        public bool Execute(string line)
        {
            // Splits only at the first space after leading whitespace, so "type field two words"
            // gives the verb "type" and the remainder "field two words". A blank line gives the
            // verb "", which does nothing.
            var parts = line.TrimStart().Split(new[] { ' ' }, 2);
            var verb = parts[0];
            var typed = parts.Length > 1 ? parts[1] : string.Empty;
            // Most commands use this trimmed argument; "type" reads the untrimmed remainder so
            // trailing spaces in its text survive.
            var arg = typed.Trim();
            switch (verb)
            {
                case "":
                    break;
                case "wait":
                    // The seconds are parsed in invariant culture; a malformed number throws out
                    // of Execute.
                    Wait(float.Parse(arg, CultureInfo.InvariantCulture));
                    break;
                case "click":
                case "rclick":
                case "hover":
                    // As a mouse does: the pointer reaches the object first, then the button goes down and up.
                    if (!PointAt(arg))
                        break;
                    // For hover the command ends here: the pointer has moved, but no button is
                    // pressed.
                    Frames(1);
                    if (verb != "hover")
                    {
                        // Button 0 is used for click and 1 for rclick.
                        Host.MouseDown(verb == "click" ? 0 : 1);
                        Frames(2);
                    }
                    break;
                case "press":
                    var target = Resolve(arg);
                    if (target == null)
                        Write("no object " + arg);
                    else if (EventSystem.current == null)
                        Write("no event system");
                    else
                    {
                        // Unlike click, press needs no collider or screen position; it acts on the
                        // resolved object through the current EventSystem.
                        EventSystem.current.Press(target);
                        Frames(1);
                    }
                    break;
                case "type":
                    // The remainder splits once more: the first word is the object path and the
                    // rest is the text. A path therefore cannot contain spaces, but the text can.
                    var typeParts = typed.Split(new[] { ' ' }, 2);
                    var field = Resolve(typeParts[0]);
                    var text = typeParts.Length > 1 ? typeParts[1] : string.Empty;
                    // A Slider takes precedence over an InputField; its text is parsed as an
                    // invariant float and assigned to value. Otherwise an InputField's text is
                    // replaced whole, and if neither exists a report line is written.
                    if (field != null && field.GetComponent<Slider>() != null)
                        field.GetComponent<Slider>().value = float.Parse(text, CultureInfo.InvariantCulture);
                    else if (field == null || field.GetComponent<InputField>() == null)
                        Write("no input field " + typeParts[0]);
                    else
                        field.GetComponent<InputField>().text = text;
                    break;
                case "key":
                    // Key names match KeyCode members case-insensitively, so "escape" gives
                    // Escape; an unknown name throws from Enum.Parse.
                    Host.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Frames(1);
                    break;
                case "show":
                    Show(arg);
                    break;
                case "load":
                    Application.LoadLevel(arg);
                    Frames(1);
                    break;
                case "quit":
                    // quit ends the loop at once, without running a frame.
                    return false;
                default:
                    Write("unknown command " + verb);
                    break;
            }
            // Any other command also ends the program when a frame it ran requested a quit.
            return !Host.QuitRequested;
        }

        bool PointAt(string arg)
        {
            // An argument of exactly two invariant floats, such as "320 200", is used directly as
            // the mouse position; anything else is resolved as an object path.
            var xy = arg.Split(' ');
            float x, y;
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                Host.SetMousePosition(new Vector3(x, y, 0));
                return true;
            }
            var target = Resolve(arg);
            if (target == null)
            {
                Write("no object " + arg);
                return false;
            }
            var collider = target.GetComponentInChildren<Collider2D>();
            // An object is aimed at the bounds centre of the first Collider2D on it or its
            // children, and at its transform position when it has none.
            Host.SetMousePosition(collider != null ? collider.bounds.center : target.transform.position);
            return true;
        }

        /// <summary>An object by path from a root ("Kernel/UICanvas/x") or by name, inactive ones included.</summary>
        public static GameObject Resolve(string path)
        {
            // First pass: roots named like the first segment, active ones before inactive ones,
            // with the rest of the path found by Transform.Find under each root. The first hit
            // wins.
            var parts = path.Split(new[] { '/' }, 2);
            foreach (var root in Host.Roots.Where(r => r.name == parts[0]).OrderBy(r => r.activeInHierarchy ? 0 : 1))
            {
                var found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null)
                    return found.gameObject;
            }
            // Second pass: any transform under any root, inactive ones included, named like the
            // whole path, or, for a path containing a slash, whose full path ends with "/" plus
            // that path. An active match returns at once; otherwise the first inactive match is
            // kept. When nothing matches the result is null.
            GameObject inactive = null;
            foreach (var root in Host.Roots)
                foreach (var t in root.GetComponentsInChildren<Transform>(true))
                    if (t.name == path || (path.Contains("/") && PathOf(t).EndsWith("/" + path)))
                    {
                        if (t.gameObject.activeInHierarchy)
                            return t.gameObject;
                        inactive = inactive ?? t.gameObject;
                    }
            return inactive;
        }

        static string PathOf(Transform t)
        {
            // Builds the root-to-leaf path recursively, for example "Kernel/UICanvas/ui-frame".
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }

        /// <summary>What the screen shows of an object: its active state and its visible values.</summary>
        public void Show(string path)
        {
            var go = Resolve(path);
            if (go == null)
            {
                Write("show " + path + ": no object");
                return;
            }
            // The line starts with the active state, then each component present appends its
            // values in a fixed order: Text, Image, Toggle, Slider, InputField, CanvasGroup,
            // SpriteRenderer.
            var line = "show " + path + ": " + (go.activeInHierarchy ? "active" : "inactive");
            var text = go.GetComponent<Text>();
            if (text != null)
                line += " text=\"" + text.text + "\"";
            var image = go.GetComponent<Image>();
            if (image != null)
                line += " image=" + (image.sprite != null ? image.sprite.name : "none") + " fill=" + F(image.fillAmount) + " color=" + F(image.color.r) + "," + F(image.color.g) + "," + F(image.color.b) + "," + F(image.color.a) + (image.enabled ? string.Empty : " disabled");
            var toggle = go.GetComponent<Toggle>();
            if (toggle != null)
                line += " on=" + toggle.isOn;
            var slider = go.GetComponent<Slider>();
            if (slider != null)
                line += " value=" + F(slider.value);
            var input = go.GetComponent<InputField>();
            if (input != null)
                line += " input=\"" + input.text + "\"";
            var group = go.GetComponent<CanvasGroup>();
            if (group != null)
                line += " alpha=" + F(group.alpha);
            var sprite = go.GetComponent<SpriteRenderer>();
            if (sprite != null)
                line += " sprite=" + (sprite.sprite != null ? sprite.sprite.name : "none") + " layer=" + sprite.sortingLayerName + (sprite.enabled ? string.Empty : " hidden");
            Write(line);
        }

        static string F(float value)
        {
            // Prints at most two decimals and drops trailing zeros: 0.5 gives "0.5", 1 gives "1",
            // 0.333 gives "0.33".
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        /// <summary>One line per published event: its type and its public fields.</summary>
        public static string Describe(object e)
        {
            var line = "event " + e.GetType().Name;
            // Public instance fields are listed first, then public properties, each value
            // formatted by Value.
            foreach (var f in e.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                line += " " + f.Name + "=" + Value(f.GetValue(e));
            // Indexers are excluded because GetValue with null index arguments cannot read them.
            foreach (var p in e.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0))
                line += " " + p.Name + "=" + Value(p.GetValue(e, null));
            return line;
        }

        static string Value(object value)
        {
            // A destroyed Unity object compares equal to null only through UnityEngine.Object's
            // overloaded ==, hence the cast; such an object prints as "null".
            if (value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null))
                return "null";
            if (value is UnityEngine.Object)
                return ((UnityEngine.Object)value).name;
            if (value is float)
                return F((float)value);
            // The string check must come before IEnumerable, or a string would print as a list of
            // its characters.
            if (value is string)
                return "\"" + value + "\"";
            if (value is IEnumerable)
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Value)) + "]";
            var type = value.GetType();
            // Class instances from outside the core library, except delegates, print their public
            // fields one level deep with plain invariant ToString and no recursion, as "{a=1
            // b=x}". Structs and core types fall through to the last line.
            if (type.IsClass && type.Assembly != typeof(object).Assembly && !(value is Delegate))
                return "{" + string.Join(" ", type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Convert.ToString(f.GetValue(value), CultureInfo.InvariantCulture))) + "}";
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
