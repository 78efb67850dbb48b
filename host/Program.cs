// The start: Unity's part and no more. Unity's build settings (the scene table and the components
// that scripts fetch from their own object), then a console player on the stand-in's player loop:
// it opens a scene and reads one command a line from stdin, running a frame after each.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Kender.uGUI;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>False in tests: `wait` runs its frames without sleeping.</summary>
    public static bool RealTime = true;

    /// <summary>
    /// One frame's step in seconds; wait multiplies its seconds by 60 to match, so "wait 0.5" runs
    /// 30 frames.
    /// </summary>
    const float FrameTime = 1f / 60;
    /// <summary>
    /// Matches Type, Type[i], Type.Member or Type[i].Member: "TitleController[0].StartButton"
    /// yields TitleController, 0 and StartButton, and the index and member groups are optional.
    /// </summary>
    static readonly Regex Target = new Regex(@"^(\w+)(?:\[(\d+)\])?(?:\.(\w+))?$");

    /// <summary>
    /// A fault in the command itself, printed by Execute to the output as "error: ..." rather than
    /// to stderr.
    /// </summary>
    sealed class Problem : Exception
    {
        public Problem(string message) : base(message) { }
    }

    /// <summary>
    /// The first argument names the opening scene, Title without one; at end of input the player is
    /// paused, then quit, and the exit code is 0.
    /// </summary>
    public static int Main(string[] args)
    {
        Boot(args.Length > 0 ? args[0] : "Title");
        string line;
        while ((line = Console.In.ReadLine()) != null) Execute(line, Console.Out);
        Player.Pause(true);
        Player.Quit();
        return 0;
    }

    static IList<KeyValuePair<string, Type>> Scene(params Type[] types)
    {
        // The four managers come first in every scene, followed by the scene's own types, each
        // keyed by its type name.
        return new[] { typeof(SceneManager), typeof(AudioManager), typeof(DialogManager), typeof(AdstirManager) }
            .Concat(types).Select(t => new KeyValuePair<string, Type>(t.Name, t)).ToList();
    }

    public static void Boot(string scene)
    {
        var town = new[] { typeof(JobController), typeof(TopMenu), typeof(BottomMenu) };
        var job = Scene(typeof(JobController), typeof(TopMenu), typeof(JobMenu), typeof(BottomMenu), typeof(SocialController), typeof(appCAdsView));
        var battle = Scene(typeof(BattleController), typeof(BattlerStatusBoard));
        // Two entries keyed by a name that is no type name carry a Rigidbody2D in the battle
        // scene.
        battle.Add(new KeyValuePair<string, Type>("ClearMessage", typeof(Rigidbody2D)));
        battle.Add(new KeyValuePair<string, Type>("FailedMessage", typeof(Rigidbody2D)));
        // Job and Main share one list; each town scene is the three town types plus its own menu.
        var scenes = new Dictionary<string, IList<KeyValuePair<string, Type>>>
        {
            ["Title"] = Scene(typeof(TitleController)),
            ["Job"] = job,
            ["Main"] = job,
            ["Build"] = Scene(town.Append(typeof(BuildMenu)).ToArray()),
            ["Technology"] = Scene(town.Append(typeof(TechnologyMenu)).ToArray()),
            ["Barracks"] = Scene(town.Append(typeof(BarracksMenu)).ToArray()),
            ["EnemySelect"] = Scene(town.Append(typeof(EnemySelectMenu)).ToArray()),
            ["Shop"] = Scene(town.Append(typeof(ShopMenu)).ToArray()),
            ["Battle"] = battle,
            ["BattleResult"] = Scene(typeof(BattleResultController), typeof(BattlerExpMenu)),
            ["StageSelect"] = Scene(typeof(StageSelectController)),
        };
        // Keys are script types, values the components listed beside them.
        var extras = new Dictionary<Type, Type[]>
        {
            [typeof(SceneManager)] = new[] { typeof(Image) },
            [typeof(DamageTextController)] = new[] { typeof(Rigidbody2D) },
            [typeof(StageListNode)] = new[] { typeof(Button) },
            [typeof(ResultNode)] = new[] { typeof(Image) },
            [typeof(SortingLayerSetter)] = new[] { typeof(SpriteRenderer) },
        };
        // Labels placed in the scenes by a designer: a LocalizedText on these Texts.
        var labels = new Dictionary<string, Action<GameObject>>
        {
            ["TitleController.StartButton"] = g => g.AddComponent<LocalizedText>().localizedKey = "Title.Start",
            ["TitleController.SettingButton"] = g => g.AddComponent<LocalizedText>().localizedKey = "Title.Setting",
        };
        Player.Configure(scenes, extras, new[] { typeof(BaseDialog) }, labels);
        Player.Open(scene);
    }

    /// <summary>One command, then one frame (or the frames of `wait`).</summary>
    public static void Execute(string line, TextWriter output)
    {
        // Split on any whitespace with empties dropped, so a blank line runs neither a command nor
        // a frame.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Every command but wait runs one frame afterwards, even when it failed.
        int frames = 1;
        try
        {
            switch (words[0])
            {
                case "show": Show(output); break;
                case "click": Click(Argument(words, 1), output); break;
                case "call": Call(Argument(words, 1), words.Skip(2).ToArray(), output); break;
                case "set": Set(Argument(words, 1), Argument(words, 2)); break;
                // Seconds times 60, rounded: "wait 1.5" gives 90 frames and "wait 0" none; a bad
                // number throws FormatException, reported as an error.
                case "wait": frames = (int)Math.Round(double.Parse(Argument(words, 1), CultureInfo.InvariantCulture) * 60); break;
                case "pause": Player.Pause(true); break;
                case "resume": Player.Pause(false); break;
                case "load": Player.Open(Argument(words, 1)); break;
                default: throw new Problem("unknown command '" + words[0] + "' (show, click, call, set, wait, pause, resume, load)");
            }
        }
        catch (Problem e) { output.WriteLine("error: " + e.Message); }
        catch (FormatException e) { output.WriteLine("error: " + e.Message); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
        catch (Exception e) { Console.Error.WriteLine(e); }
        // Flushed before the frames run, so the reply is out before the game moves on.
        output.Flush();
        Run(frames);
    }

    static void Run(int frames)
    {
        Stopwatch clock = Stopwatch.StartNew();
        for (int i = 1; i <= frames; i++)
        {
            // A failing frame is logged to stderr and the next one still runs.
            try { Player.Frame(FrameTime); }
            catch (Exception e) { Console.Error.WriteLine(e); }
            // Paced from the start of the run, not from the last frame: frame i is due at i/60 s,
            // so a slow frame is made up by sleeping less later, and a run behind schedule does
            // not sleep at all.
            TimeSpan ahead = TimeSpan.FromSeconds(i * FrameTime) - clock.Elapsed;
            if (RealTime && ahead > TimeSpan.Zero) Thread.Sleep(ahead);
        }
    }

    static string Argument(string[] words, int index)
    {
        if (index < words.Length) return words[index];
        // Index 1 is always the target; any later index is a value.
        throw new Problem("'" + words[0] + "' needs " + (index == 1 ? "a target" : "a value"));
    }

    /// <summary>
    /// Components from the assembly of SceneManager; show lists fields of these only.
    /// </summary>
    static bool IsGame(Component c) { return c.GetType().Assembly == typeof(SceneManager).Assembly; }

    static void Show(TextWriter output)
    {
        // i, read before the increment, is the component's index among the live components of its
        // type, the index that Resolve takes; counting happens before the game filter.
        var counts = new Dictionary<Type, int>();
        foreach (Component c in Player.LiveComponents)
        {
            counts.TryGetValue(c.GetType(), out int i);
            counts[c.GetType()] = i + 1;
            if (!IsGame(c)) continue;
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string label = c.GetType().Name + "[" + i + "]." + f.Name;
                object value = f.GetValue(c);
                // Only enabled Texts and enabled, interactable Buttons on active objects print,
                // with newlines escaped so each stays on one line; the != null checks use Unity's
                // equality, which also treats destroyed objects as null.
                if (value is Text text && text != null && text.enabled && text.gameObject.activeInHierarchy)
                    output.WriteLine(label + ": " + (text.text ?? "").Replace("\n", "\\n"));
                else if (value is Button button && button != null && button.enabled && button.interactable && button.gameObject.activeInHierarchy)
                    output.WriteLine("[" + label + "]");
            }
        }
    }

    /// <summary>The live component named by Type[i] (the newest without [i]) and the member after the dot.</summary>
    static Component Resolve(string spec, out string member)
    {
        Match m = Target.Match(spec);
        if (!m.Success) throw new Problem("bad target '" + spec + "' (Type[i].Member)");
        // Matched by short type name, kept in LiveComponents order.
        List<Component> all = Player.LiveComponents.Where(c => c.GetType().Name == m.Groups[1].Value).ToList();
        // Without an index, the last one, the newest; with none live this gives -1, which the
        // check below reports.
        int index = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : all.Count - 1;
        if (index < 0 || index >= all.Count) throw new Problem("no live " + m.Groups[1].Value + (m.Groups[2].Success ? "[" + index + "]" : ""));
        // null when no .Member was given.
        member = m.Groups[3].Success ? m.Groups[3].Value : null;
        return all[index];
    }

    static object FieldValue(string spec)
    {
        Component c = Resolve(spec, out string member);
        // Without a member no lookup is made, and the null field leads to the Problem.
        FieldInfo f = member == null ? null : c.GetType().GetField(member, BindingFlags.Public | BindingFlags.Instance);
        if (f == null) throw new Problem(spec + ": no public field " + (member ?? "given"));
        return f.GetValue(c);
    }

    static void Click(string spec, TextWriter output)
    {
        // With a dot, the named field must hold a Button; without one, the Button on the
        // component's own object is used.
        Button button = spec.Contains('.') ? FieldValue(spec) as Button : Resolve(spec, out _).GetComponent<Button>();
        if (button == null) throw new Problem(spec + ": no Button there");
        // An inactive or non-interactable button is reported and not clicked, without being an
        // error.
        if (!button.gameObject.activeInHierarchy || !button.enabled) output.WriteLine(spec + ": not active");
        else if (!button.interactable) output.WriteLine(spec + ": not interactable");
        else button.onClick.Invoke();
    }

    static void Call(string spec, string[] args, TextWriter output)
    {
        Component c = Resolve(spec, out string member);
        // The first public instance method with that name whose argument count lies between its
        // required and total parameter counts; among overloads matching that count, the first
        // found wins.
        MethodInfo method = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(x => x.Name == member
            && args.Length <= x.GetParameters().Length && args.Length >= x.GetParameters().Count(p => !p.IsOptional));
        if (method == null) throw new Problem(spec + ": no public method taking " + args.Length + " argument(s)");
        // Missing trailing arguments take the parameter's default; enums parse by name, and other
        // types convert with the invariant culture, so "1.5" becomes a float 1.5.
        object[] values = method.GetParameters().Select((p, i) => i >= args.Length ? p.DefaultValue
            : p.ParameterType.IsEnum ? Enum.Parse(p.ParameterType, args[i])
            : Convert.ChangeType(args[i], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        // Exceptions thrown inside the method arrive wrapped in TargetInvocationException, and
        // Execute writes the inner one to stderr.
        object result = method.Invoke(c, values);
        // Any non-void result is written, a null one as an empty line.
        if (method.ReturnType != typeof(void)) output.WriteLine(result);
    }

    static void Set(string spec, string value)
    {
        // Only these three controls take a value; setting SelectedIndex also fires the combo box's
        // OnItemSelected.
        switch (FieldValue(spec))
        {
            case Slider slider: slider.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Toggle toggle: toggle.isOn = bool.Parse(value); break;
            case ComboBox box: box.SelectedIndex = int.Parse(value); break;
            default: throw new Problem(spec + ": not a Slider, Toggle or ComboBox");
        }
    }
}
