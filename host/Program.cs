/*
 * Session hooks sceneLoaded so that each load builds the level, prints a header and snapshots the
 * scene. Commands then set the stub's input action values and advance fixed 1/60 s frames. After
 * every command, Changes compares objects, texts and audio start counts with the last snapshot,
 * prints the differences and takes a new snapshot. Program feeds standard input lines to one
 * session until quit is set or input ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: loads a level, then plays it from typed commands, one a line, printing what changed after
/// each.
/// </summary>
public class Session
{
    /// <summary>
    /// The static Loaded and Quit handlers reach the latest session through this; a new session
    /// replaces it.
    /// </summary>
    static Session current;
    readonly List<string> output = new List<string>();
    Dictionary<GameObject, bool> shown = new Dictionary<GameObject, bool>();
    Dictionary<TextMeshProUGUI, string> texts = new Dictionary<TextMeshProUGUI, string>();
    Dictionary<AudioSource, int> sounds = new Dictionary<AudioSource, int>();
    public bool quit;

    /// <summary>Loads the level and runs its first frame; Output holds what that printed.</summary>
    public Session(string level = "Level1")
    {
        current = this;
        // Removing before adding keeps a later session from stacking a second handler, and
        // removing one not attached does nothing.
        SceneManager.sceneLoaded -= Loaded;
        SceneManager.sceneLoaded += Loaded;
        Application.quitting -= Quit;
        Application.quitting += Quit;
        // Time and the input actions are static, so state left by an earlier session is reset
        // here.
        Time.timeScale = 1;
        Input("Move").value = Vector2.zero;
        foreach (var name in new[] { "Jump", "Dash", "Interact", "Pause", "Meow" }) { Input(name).value = 0f; }
        SceneManager.LoadScene(level);
        // Loaded has already taken a snapshot of the built scene, so Changes reports only what
        // this first frame changed.
        Frames(1);
        Changes();
    }

    public IReadOnlyList<string> Output => output;

    static void Loaded(Scene scene, LoadSceneMode mode)
    {
        Levels.Build(scene, mode);
        current.output.Add("== " + scene.name);
        // Snapshotting right after building keeps every new object from printing as shown.
        current.Remember();
    }

    static void Quit() => current.quit = true;

    static InputAction Input(string name) => InputSystem.actions.FindAction(name);

    public static GameObject[] Named(string name) => Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.name == name).ToArray();

    /// <summary>Runs one command and returns what it printed.</summary>
    public IReadOnlyList<string> Do(string line)
    {
        // Output is reused, so the list Do returns holds only until the next call.
        output.Clear();
        // An empty line gives the command "", which falls to the unknown-command message.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            Run(w.Length == 0 ? "" : w[0], w.Skip(1).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            // Missing arguments raise IndexOutOfRangeException, bad numbers FormatException, and
            // unknown actions or objects ArgumentException. All three print as an error line and
            // the session goes on.
            output.Add("error: " + e.Message);
        }
        // Changes runs even after an error, so partial effects still print.
        Changes();
        return output;
    }

    void Run(string command, string[] a)
    {
        GameObject player = Named("Player").FirstOrDefault();
        switch (command)
        {
            case "move":
                // Unlike press, Move keeps this value after the frame until another move sets it.
                Input("Move").value = new Vector2(Number(a[0]), Number(a[1]));
                Frames(1);
                break;
            case "press":
                InputAction action = Input(a[0]) ?? throw new ArgumentException("no action " + a[0]);
                // The button is held for exactly one frame, so the stub sees one change to 1 and
                // sends one message.
                action.value = 1f;
                Frames(1);
                action.value = 0f;
                break;
            case "wait":
                int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
                // Each frame is 1/60 s; at the default 60 fps, "wait 0.5" runs 30 frames.
                Frames((int)Math.Round(Number(a[0]) * fps));
                break;
            case "goto":
                // "goto 3 4" moves to x = 3, z = 4. When the first word is not a number, the words
                // join into an object name. Either way the cat keeps its height.
                Vector3 to = a.Length == 2 && float.TryParse(a[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    ? new Vector3(x, 0, Number(a[1])) : Find(string.Join(" ", a)).transform.position;
                player.transform.position = new Vector3(to.x, player.transform.position.y, to.z);
                Frames(1);
                break;
            case "turn":
                player.transform.rotation = Quaternion.Euler(0, Number(a[0]), 0);
                Frames(1);
                break;
            case "send":
                // The third word is tried as a bool, then as a float, else kept as text: "true"
                // gives true and "2.5" gives 2.5f. Without it the argument is null, and only the
                // first object with the name receives it.
                object arg = a.Length < 3 ? null : bool.TryParse(a[2], out bool b) ? b : float.TryParse(a[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : a[2];
                Find(a[0]).SendMessage(a[1], arg);
                Frames(1);
                break;
            case "show":
                // Show runs no frame and lists every object sharing the name.
                foreach (GameObject go in Found(string.Join(" ", a))) { Show(go); }
                break;
            case "quit":
                quit = true;
                break;
            default:
                output.Add($"error: unknown command '{command}' (move, press, wait, goto, turn, send, show, quit)");
                break;
        }
    }

    /// <summary>
    /// The invariant culture makes "1.5" parse the same in any locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static GameObject[] Found(string name) => Named(name) is { Length: > 0 } found ? found : throw new ArgumentException($"no object named '{name}'");

    static GameObject Find(string name) => Found(name)[0];

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) { PlayerLoop.RunFrame(1f / 60); }
    }

    static readonly Type[] Bases = { typeof(UnityEngine.Object), typeof(Component), typeof(Behaviour), typeof(Transform) };

    void Show(GameObject go)
    {
        output.Add($"{go.name} at {go.transform.position} facing {go.transform.eulerAngles} {(go.activeInHierarchy ? "active" : "inactive")}");
        // Plain Transforms are skipped because the header line already prints position and
        // rotation; RectTransform derives from Transform, so it needs this exception.
        foreach (Component c in go.GetComponents<Component>().Where(c => c is not Transform || c is RectTransform))
        {
            var members = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => (f.Name, f.GetValue(c)))
                .Concat(c.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0 && !Bases.Contains(p.DeclaringType))
                    .Select(p => (p.Name, p.GetValue(c))))
                .Select(m => $"{m.Item1}={Format(m.Item2)}").ToList();
            // Only a ToString declared by the component's own class is added, such as the
            // Animator's parameter list.
            if (c.GetType().GetMethod("ToString").DeclaringType == c.GetType()) { members.Add(c.ToString()); }
            output.Add($"  {c.GetType().Name}: {string.Join(", ", members)}");
        }
    }

    /// <summary>
    /// The string case comes before IEnumerable so that text is not split into characters. Floats
    /// keep at most two decimals, so 2.499 prints as 2.5 and 3 as 3.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        string s => s,
        float f => f.ToString("0.##", CultureInfo.InvariantCulture),
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => value.ToString(),
    };

    /// <summary>Prints the objects shown or hidden, texts changed and sounds started since Remember.</summary>
    void Changes()
    {
        GameObject[] all = Resources.FindObjectsOfTypeAll<GameObject>();
        // An object prints + or - when activeSelf differs from the snapshot. An object that is new
        // and active prints +, and one that is new and inactive prints nothing.
        foreach (var go in all.Where(g => shown.TryGetValue(g, out bool was) ? was != g.activeSelf : g.activeSelf)) { output.Add((go.activeSelf ? "+" : "-") + go.name); }
        // A destroyed object compares as false, so one that was active at the snapshot prints -.
        foreach (var go in shown.Keys.Where(g => !g && shown[g])) { output.Add("-" + go.name); }
        // Only texts present at the snapshot are compared, so a text created since then prints
        // nothing.
        foreach (var text in Resources.FindObjectsOfTypeAll<TextMeshProUGUI>().Where(t => texts.TryGetValue(t, out string was) && was != t.text)) { output.Add($"{text.name}: {text.text}"); }
        // New sources count from 0, and several starts in one command print once, with the last
        // clip.
        foreach (var source in Resources.FindObjectsOfTypeAll<AudioSource>().Where(s => s.starts > sounds.GetValueOrDefault(s))) { output.Add($"♪ {source.name}: {source.lastStarted?.name}"); }
        Remember();
    }

    void Remember()
    {
        shown = Resources.FindObjectsOfTypeAll<GameObject>().ToDictionary(g => g, g => g.activeSelf);
        texts = Resources.FindObjectsOfTypeAll<TextMeshProUGUI>().ToDictionary(t => t, t => t.text);
        sounds = Resources.FindObjectsOfTypeAll<AudioSource>().ToDictionary(s => s, s => s.starts);
    }
}

public static class Program
{
    public static void Main(string[] args)
    {
        // UTF-8 lets the ♪ marker print.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var session = new Session(args.Length > 0 ? args[0] : "Level1");
        foreach (string line in session.Output) { Console.WriteLine(line); }
        string command;
        // The loop ends at end of input, when ReadLine returns null, or once quit is set by the
        // command or Application.quitting.
        while (!session.quit && (command = Console.ReadLine()) != null)
        {
            foreach (string line in session.Do(command)) { Console.WriteLine(line); }
        }
    }
}
