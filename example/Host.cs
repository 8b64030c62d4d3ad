// The host: does the Unity scene's part. It loads a scene, then runs the engine loop on typed
// commands, one a line, and prints what a user would see.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Host
{
    public static void Main(string[] args)
    {
        Load(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Only FormatException, from a number that does not parse, and
            // IndexOutOfRangeException, from a missing word, are caught; the line is reported and
            // reading goes on. Any other exception ends the program.
            try
            {
                if (!Execute(line))
                {
                    return;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
    }

    // Loads the scene the arguments name, on the screen size that may follow: width, then height.
    public static void Load(params string[] args)
    {
        // A leading DeleteData argument picks the data-deletion scene and is skipped before the
        // size is read. For example, "DeleteData 480 800" loads that scene at 480 by 800.
        var deleteData = args.Length > 0 && args[0] == "DeleteData";
        var size = args.Skip(deleteData ? 1 : 0).Select(int.Parse).ToArray();
        // Only exactly two numbers set the size; none, one or three fall back to 720 by 1280. A
        // word that is not an integer throws FormatException from int.Parse.
        var width = size.Length == 2 ? size[0] : 720;
        var height = size.Length == 2 ? size[1] : 1280;
        if (deleteData)
        {
            Scene.LoadDeleteData(width, height);
        }
        else
        {
            Scene.LoadMain(width, height);
        }
    }

    // Runs one command; false when it is quit.
    public static bool Execute(string line)
    {
        // Empty entries are dropped, so repeated spaces make no empty words and a blank line gives
        // no words and is ignored.
        var word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (word.Length == 0)
        {
            return true;
        }
        // The lambda parses lazily, so a missing word throws only when number(i) is called, e.g.
        // "tap 10" fails at number(2). The invariant culture means the decimal separator is always
        // a point.
        Func<int, float> number = i => float.Parse(word[i], CultureInfo.InvariantCulture);
        switch (word[0])
        {
            case "quit":
                return false;
            // wait, show and pref return before the Engine.Step at the end, so they add no frame
            // of their own; wait hands its seconds to Engine.Run instead.
            case "wait":
                Engine.Run(number(1));
                return true;
            case "show":
                Console.Write(Show());
                return true;
            case "pref":
                PlayerPrefs.SetString(word[1], word[2]);
                return true;
            case "tap":
                var point = new Vector2(number(1), number(2));
                // The same point goes first to the tap gesture's subscribers, then to Engine.Tap.
                Gesture.onShortTapE?.Invoke(point);
                Engine.Tap(point);
                break;
            case "swipe":
                Gesture.onSwipeE?.Invoke(new SwipeInfo { direction = new Vector2(number(1), number(2)) });
                break;
            case "pinch":
                Gesture.onPinchE?.Invoke(new PinchInfo { magnitude = number(1) });
                break;
            case "drag":
                // A drag is sent as a start at the first point, then one dragging event and the
                // end, both at the second point, so listeners see a single jump with no steps
                // between.
                Gesture.onDraggingStartE?.Invoke(new DragInfo { pos = new Vector2(number(1), number(2)) });
                Gesture.onDraggingE?.Invoke(new DragInfo { pos = new Vector2(number(3), number(4)) });
                Gesture.onDraggingEndE?.Invoke(new DragInfo { pos = new Vector2(number(3), number(4)) });
                break;
            case "click":
                Click(word[1]);
                break;
            case "send":
                var target = Scene.Find(word[1]);
                if (target == null)
                {
                    Console.WriteLine("no object " + word[1]);
                    return true;
                }
                // A fourth word is parsed as a bool argument, e.g. "send SideBar OnActivateScaleUI
                // true"; otherwise the message carries null. The default options require a
                // receiver, so an unhandled message is logged.
                target.SendMessage(word[2], word.Length > 3 ? (object)bool.Parse(word[3]) : null);
                break;
            default:
                Console.WriteLine("unknown command " + word[0]);
                return true;
        }
        // Commands that break out of the switch (tap, swipe, pinch, drag, click, send) get exactly
        // one engine step here; those that return early do not.
        Engine.Step();
        return true;
    }

    // OnClick to that object, as NGUI's camera sends it: only to an active object whose collider is on.
    private static void Click(string name)
    {
        // The null check on target comes first, so GetComponent is never called on a missing
        // object; only the object's first BoxCollider is checked.
        var target = Scene.Find(name);
        var collider = target == null ? null : target.GetComponent<BoxCollider>();
        if (target == null || !target.activeInHierarchy || collider == null || !collider.enabled)
        {
            Console.WriteLine(name + " takes no click");
            return;
        }
        // DontRequireReceiver keeps an object with a collider but no OnClick handler from logging
        // a missing receiver.
        target.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Builds the text the show command prints: labels and sprites first, then a fixed report on
    /// the main scene's state.
    /// </summary>
    public static string Show()
    {
        var text = new StringBuilder();
        // Each active object with a UILabel prints "name: text", and one with a UISprite prints
        // its name, sprite name and fill to two decimals, e.g. "TimeGage: gage_time 0.50"; an
        // object with both prints two lines, in the order Engine.Objects gives.
        foreach (var go in Engine.Objects().Where(g => g.activeInHierarchy))
        {
            var label = go.GetComponent<UILabel>();
            var sprite = go.GetComponent<UISprite>();
            if (label != null)
            {
                text.AppendLine(go.name + ": " + label.text);
            }
            if (sprite != null)
            {
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}: {1} {2:0.00}", go.name, sprite.spriteName, sprite.fillAmount));
            }
        }
        // The state report runs only when a BG object exists, as in the main scene; the DeleteData
        // scene has none, so there show lists only labels and sprites. Every Find below expects an
        // object built by Scene.BuildMain.
        var bg = Scene.Find("BG");
        if (bg != null)
        {
            var analog = Scene.Find("AnalogClock");
            text.AppendLine("background: " + VisibleTexture(bg.GetComponent<Renderer>().material).name);
            // The 0.## format drops trailing zeros: -0.5 prints as -0.5 and 0 as 0.
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "background x: {0:0.##}", bg.transform.localPosition.x));
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "main UI x: {0:0.##}", Scene.Find("MainUI").transform.localPosition.x));
            // The text window is built with y scale 0 and textWin@show grows it to 1, so any
            // positive scale counts as open, even part way through the animation.
            text.AppendLine("text window: " + (Scene.Find("TextWindow").transform.localScale.y > 0 ? "open" : "closed"));
            if (analog.activeInHierarchy)
            {
                // Each hand's angle is its local z Euler angle, printed with default float
                // formatting under the invariant culture.
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "clock hands: hour {0} minute {1} second {2}", Angle("Hour"), Angle("Minute"), Angle("Second")));
            }
            text.AppendLine("camera: " + Scene.Find("MainCamera").transform.localPosition);
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "orthographic size: {0:0.00}", Scene.Find("MainCamera").GetComponent<Camera>().orthographicSize));
            var root = Scene.Find("UIRoot").GetComponent<UIRoot>();
            text.AppendLine("UI root: " + root.scalingStyle + ", manualHeight " + root.manualHeight);
            text.AppendLine("character scale: " + Scene.Find("BoundaryAxis").transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture));
            text.AppendLine("settings panel: " + Scene.Find("UIConfig").transform.localPosition);
            text.AppendLine("ui open: " + Scene.Find("App").GetComponent<App>().UIActive);
        }
        return text.ToString();
    }

    // The texture a material shows: the main one, or _Texture2 once _Blend has crossed half way.
    public static Texture VisibleTexture(Material material)
    {
        // For example, _Blend 0.4 shows mainTexture and 0.5 shows _Texture2; since bg@crossFade
        // drives _Blend from 0 to 1 over one second, the visible texture switches at half a
        // second.
        return material.GetFloat("_Blend") < 0.5f ? material.mainTexture : material.GetTexture("_Texture2");
    }

    private static float Angle(string hand)
    {
        // The hand must exist, since Find gives null for an unknown name.
        return Scene.Find(hand).transform.localRotation.eulerAngles.z;
    }
}
