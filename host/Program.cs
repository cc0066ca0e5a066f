// Plays Unity's part: loads the scene named by the first argument (default StartScene), runs the
// frames at about 60 a second on the real clock, and carries out the commands read from stdin
// between frames, one after another (see README, "Start").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

/// <summary>
/// Owns the frame loop and the command state; only sInput is shared with the reader thread,
/// everything else is used on the main thread.
/// </summary>
internal static class Program
{
    /// <summary>
    /// One frame is 1/60 s, about 0.0167 s; wait turns seconds into frames with it.
    /// </summary>
    private const float FrameTime = 1f / 60f;

    // Lines from stdin; null marks the end of input.
    private static readonly ConcurrentQueue<string> sInput = new ConcurrentQueue<string>();
    // Live behaviours with the order they were first seen in, to pick the most recently created.
    private static Dictionary<MonoBehaviour, long> sSeen = new Dictionary<MonoBehaviour, long>();
    /// <summary>
    /// Next order number for a behaviour not seen before; it only grows, so numbers stay unique
    /// across frames.
    /// </summary>
    private static long sSeenCount;
    /// <summary>
    /// Frames left before RunCommands reads another line; set by wait and frames, counted down once
    /// per stepped frame.
    /// </summary>
    private static long sWaitFrames;
    /// <summary>
    /// Where the last down happened, passed as pressPosition on every later drag and up.
    /// </summary>
    private static Vector2 sPressPosition;
    /// <summary>
    /// Position of the previous pointer event, so each event's delta is the move since the one
    /// before.
    /// </summary>
    private static Vector2 sLastPosition;

    private static void Main(string[] args)
    {
        // The scene builders are registered before the first scene is loaded by name.
        Scenes.Register();
        EngineLoop.LoadSceneNow(args.Length > 0 ? args[0] : "StartScene");
        EngineLoop.RunRuntimeInitializers(typeof(StartScene).Assembly);
        // Reading stdin on its own thread keeps frames running while no line has arrived; as a
        // background thread it does not hold the process open after Main returns.
        new Thread(ReadInput) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        // Commands run before each frame's step; the loop ends when RunCommands returns false, on
        // quit or at the end of input.
        for (long frame = 1; RunCommands(); frame++)
        {
            EngineLoop.Step(FrameTime);
            // Tracking after each step numbers new behaviours in the frame they appear, so Find
            // can tell which came last.
            Track();
            if (sWaitFrames > 0)
            {
                sWaitFrames--;
            }
            // Paced against the start of the clock, not the previous frame: frame 60 is due at 1.0
            // s, so finishing at 0.98 s sleeps 0.02 s, while a late frame does not sleep and later
            // frames catch up.
            double ahead = frame * FrameTime - clock.Elapsed.TotalSeconds;
            if (ahead > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(ahead));
            }
        }
    }

    /// <summary>
    /// Queues each line in order, then null once stdin closes so RunCommands can stop.
    /// </summary>
    private static void ReadInput()
    {
        using (var reader = new StreamReader(Console.OpenStandardInput()))
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                sInput.Enqueue(line);
            }
        }
        sInput.Enqueue(null);
    }

    // Runs the queued commands until one waits; false to quit.
    private static bool RunCommands()
    {
        // While a wait counts down no line is taken, so later commands stay queued in order until
        // the frames have passed.
        while (sWaitFrames == 0 && sInput.TryDequeue(out string line))
        {
            if (line == null)
            {
                return false;
            }
            // At most four words, so a click's argument keeps any spaces after the third word;
            // runs of spaces and tabs act as one, and a blank line is skipped.
            string[] w = line.Split(new[] { ' ', '\t' }, 4, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                continue;
            }
            // Echoes the command with the game time to two decimals.
            Console.WriteLine("> " + string.Join(" ", w) + "  (t " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ")");
            try
            {
                switch (w[0])
                {
                    case "wait":
                        // wait takes seconds: wait 1.5 gives Math.Round(1.5 / FrameTime) = 90
                        // frames; anything under half a frame rounds to 0 and does not wait.
                        sWaitFrames = (long)Math.Round(Number(w[1]) / FrameTime);
                        break;
                    case "frames":
                        sWaitFrames = long.Parse(w[1], CultureInfo.InvariantCulture);
                        break;
                    case "click":
                        // A missing word throws IndexOutOfRangeException, reported below as bad
                        // arguments.
                        Click(w[1], w[2], w.Length > 3 ? w[3] : null);
                        break;
                    case "down":
                    case "drag":
                    case "up":
                        Pointer(w[0], new Vector2(Number(w[1]), Number(w[2])));
                        break;
                    case "focus":
                        // Any word other than "gained" counts as focus lost.
                        EngineLoop.ApplicationFocus(w[1] == "gained");
                        break;
                    case "screen":
                        PrintScreen();
                        break;
                    case "quit":
                        return false;
                    default:
                        Console.WriteLine("! unknown command; use wait, frames, click, down, drag, up, focus, screen, quit");
                        break;
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is InvalidCastException)
            {
                // Missing words, unparsable numbers and a click argument that cannot become the
                // parameter type are reported, and the next line is read.
                Console.WriteLine("! bad arguments: " + e.Message);
            }
        }
        return true;
    }

    private static float Number(string s)
    {
        // Invariant culture, so "0.5" parses the same on every locale.
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static void Track()
    {
        // Rebuilt from the live objects each time so destroyed behaviours drop out; known ones
        // keep their number and new ones get the next.
        var seen = new Dictionary<MonoBehaviour, long>();
        foreach (MonoBehaviour mb in EngineLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)))
        {
            seen[mb] = sSeen.TryGetValue(mb, out long order) ? order : sSeenCount++;
        }
        sSeen = seen;
    }

    // The live, active behaviour of that type name created last.
    private static MonoBehaviour Find(string typeName)
    {
        Track();
        // Among live, active behaviours whose class name without namespace matches, takes the one
        // with the highest order number, the last to appear.
        MonoBehaviour found = sSeen.Where(kv => kv.Key.GetType().Name == typeName && kv.Key.gameObject.activeInHierarchy)
            .OrderBy(kv => kv.Value).Select(kv => kv.Key).LastOrDefault();
        if (found == null)
        {
            Console.WriteLine("! no live active " + typeName);
        }
        return found;
    }

    // As a Unity Button's OnClick calls a method set in the inspector, with its one static argument.
    private static void Click(string typeName, string methodName, string arg)
    {
        MonoBehaviour target = Find(typeName);
        if (target == null)
        {
            return;
        }
        // A method of none or one parameter, the one that fits the argument given first. Without an
        // argument a parameter gets its default ("" for a string), as an empty inspector field does.
        MethodInfo method = null;
        // Walks from the runtime type up through its base types and stops at the first type
        // declaring a match, so a derived method hides a base one of the same name.
        for (Type t = target.GetType(); method == null && t != null; t = t.BaseType)
        {
            // With an argument a one-parameter overload sorts first, without one a parameterless
            // overload does.
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .Where(m => m.Name == methodName && m.GetParameters().Length <= 1)
                .OrderBy(m => m.GetParameters().Length == (arg == null ? 0 : 1) ? 0 : 1).FirstOrDefault();
        }
        if (method == null)
        {
            Console.WriteLine("! " + typeName + " has no method " + methodName + " of none or one parameter");
            return;
        }
        ParameterInfo p = method.GetParameters().FirstOrDefault();
        // A given argument is converted to the parameter type ("3" becomes int 3); without one the
        // parameter's declared default is used, else "" for a string, which
        // Activator.CreateInstance cannot build, else the type's zero value.
        object[] args = p == null ? new object[0]
            : arg != null ? new[] { Convert.ChangeType(arg, p.ParameterType, CultureInfo.InvariantCulture) }
            : new[] { p.HasDefaultValue ? p.DefaultValue : p.ParameterType == typeof(string) ? "" : Activator.CreateInstance(p.ParameterType) };
        try
        {
            method.Invoke(target, args);
        }
        catch (TargetInvocationException e)
        {
            // An exception thrown by the called method arrives wrapped; its inner exception is
            // logged so the frame loop carries on.
            Debug.LogException(e.InnerException);
        }
    }

    /// <summary>
    /// Feeds the last-created JoystickController the pointer calls a touch would make.
    /// </summary>
    private static void Pointer(string kind, Vector2 position)
    {
        MonoBehaviour joystick = Find("JoystickController");
        if (joystick == null)
        {
            return;
        }
        if (kind == "down")
        {
            // A down starts a new gesture: press and last positions reset, so its delta is zero.
            sPressPosition = sLastPosition = position;
        }
        // Delta traced: down at (100, 100) then drag to (130, 90) gives (30, -10).
        var data = new PointerEventData { position = position, pressPosition = sPressPosition, delta = position - sLastPosition };
        sLastPosition = position;
        try
        {
            if (kind == "down")
            {
                ((IPointerDownHandler)joystick).OnPointerDown(data);
            }
            else if (kind == "drag")
            {
                ((IDragHandler)joystick).OnDrag(data);
            }
            else
            {
                ((IPointerUpHandler)joystick).OnPointerUp(data);
            }
        }
        catch (Exception e)
        {
            // Any exception from the cast or the handler is logged, keeping the frame loop alive.
            Debug.LogException(e);
        }
    }

    // What a player sees: dialogs, HUD, loading screen, texts and partial fills, each line indented
    // under the nearest shown ancestor.
    private static void PrintScreen()
    {
        Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        // The DOTween root is left out.
        foreach (GameObject root in EngineLoop.RootObjects.Where(r => r.name != "[DOTween]"))
        {
            Print(root.transform, 1);
        }
        // The units in the field (a removed one is hidden), and the player's power (the HUD does not show it).
        foreach (SydaVan.UnitViewBase unit in EngineLoop.RootObjects.Select(r => r.GetComponent<SydaVan.UnitViewBase>()).Where(u => u != null && u.mUnitEntity != null && u.gameObject.activeSelf))
        {
            Vector3 p = unit.transform.position;
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  unit {0} ({1:0.00}, {2:0.00}) hp {3}/{4}", unit.name, p.x, p.y, unit.mHp, unit.mMaxHp));
        }
        // Bullets and effects in the field (under the battle root, or on a unit), with their shown parts.
        GameObject battle = EngineLoop.RootObjects.FirstOrDefault(r => r.GetComponent<SydaVan.BattleContext>() != null);
        if (battle != null)
        {
            // The battle root's direct children plus every effect's transform under any root;
            // Distinct drops an effect already under the battle root.
            IEnumerable<Transform> field = battle.transform.Cast<Transform>()
                .Concat(EngineLoop.RootObjects.SelectMany(r => r.GetComponentsInChildren<SydaVan.EffectBase>()).Select(e => e.transform));
            foreach (Transform t in field.Distinct().Where(t => t.gameObject.activeInHierarchy))
            {
                // Active children grouped by name, so three children named Hit print as "Hit x3".
                IEnumerable<string> parts = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).GroupBy(c => c.name)
                    .Select(g => g.Count() > 1 ? g.Key + " x" + g.Count() : g.Key);
                Vector3 p = t.position;
                Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "  field {0} ({1:0.00}, {2:0.00}) {3}", t.name, p.x, p.y, string.Join(", ", parts)));
            }
        }
        // The first SelfPlayerController under any root; the power line is left out when there is
        // none.
        SelfPlayerController player = EngineLoop.RootObjects.Select(r => r.GetComponentInChildren<SelfPlayerController>()).FirstOrDefault(c => c != null);
        if (player != null)
        {
            Console.WriteLine("  power " + player.Power);
        }
    }

    /// <summary>
    /// An inactive node hides its whole subtree; a node that prints nothing passes its depth on, so
    /// indentation follows only printed ancestors.
    /// </summary>
    private static void Print(Transform t, int depth)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string line = "";
        // A dialog or the HUD marks a panel; BaseDialog is named when both are present.
        Component panel = (Component)t.GetComponent<BaseDialog>() ?? t.GetComponent<GameUiController>();
        LoadingComponent loading = t.GetComponent<LoadingComponent>();
        // The loading screen is named only while its root node is active in the hierarchy.
        if (panel != null || (loading != null && loading.mRootNode.activeInHierarchy))
        {
            line += " [" + (panel ?? loading).GetType().Name + "]";
        }
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
        {
            line += " \"" + text.text.Replace("\n", "\\n") + "\"";
        }
        Image image = t.GetComponent<Image>();
        // Only partial fills show: a full image at 1 prints nothing, a ring at 0.75 prints "fill
        // 0.75".
        if (image != null && image.enabled && image.fillAmount < 1f)
        {
            line += " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture);
        }
        if (line != "")
        {
            // Two spaces per depth, so a root's line starts with two spaces.
            Console.WriteLine(new string(' ', 2 * depth) + t.name + ":" + line);
        }
        foreach (Transform child in t)
        {
            Print(child, line == "" ? depth : depth + 1);
        }
    }
}
