// Host: the console program that plays Unity's part. It loads the first scene, runs the frame loop,
// takes the user's input as typed commands (see Help) and prints the screen as the active objects
// with their texts and values. As in the player, a script's exception is logged and play goes on.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using uCPf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
    public const string Help = @"commands (a target is an object's name or the end of its path, e.g. EnvList/Env3;
T#N is the Nth, from 1 in screen order, of the objects T matches, e.g. vidHolder(Clone)#2):
  click T            press a button, or flip a toggle (T may be its label or picture)
  slider T V         set a slider to V
  toggle T on|off    set a toggle
  dropdown T N       pick option N (from 0) of a dropdown
  text T WORDS       type WORDS into an input field
  colour R G B       pick a colour (0-255) on the colour picker
  drag T DX          drag the mouse DX across the object T
  swipe T DX DY      press on T and release DX, DY pixels away
  joystick DX DY     hold the joystick DX, DY pixels from its centre; 'joystick release' lets go
  key escape         press the back key
  wait S             let S seconds pass
  show               print the screen
  quit
after a command, lines that start with * tell what the screen can't show: a shaken object, a sound
played once, the recorder's playback and share sheet";

    /// <summary>
    /// Runs until Engine.QuitRequested is set or standard input ends. The quit flag is checked
    /// before each read, so the reply to the last command is still printed.
    /// </summary>
    public static void Main(string[] args)
    {
        Start(null);
        Console.WriteLine(Help);
        Console.WriteLine(Screen());
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string output = Do(line);
            // A command that succeeded and caused nothing else returns an empty string, so no
            // blank line is printed for it.
            if (output.Length > 0)
                Console.WriteLine(output);
        }
    }

    /// <summary>Starts the app afresh with its data under dataRoot (null: the APP_DATA setting) and
    /// runs its first frames.</summary>
    public static void Start(string dataRoot)
    {
        Engine.Reset(dataRoot);
        Scenes.Register();
        Engine.LoadFirstScene("Startup");
        Engine.Run(0.04f);
    }

    /// <summary>Carries out one command, then lets half a second pass unless it was a wait; then tells,
    /// each on a line that starts with *, what happened that the screen can't show.</summary>
    public static string Do(string line)
    {
        // Words are split on single spaces and empty entries are dropped, so extra spaces between
        // words do nothing. Target rejoins words with one space, so a name like "Panel (3)" still
        // works but a name holding two spaces in a row can't be typed.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        string output = "";
        try
        {
            output = Command(words[0], words.Skip(1).ToArray());
        }
        catch (Exception e) when (!FromScripts(e) && (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException))
        {
            return e.Message;
        }
        catch (Exception e)
        {
            // Any other exception is logged and the command still lets its half second of frames
            // pass, as the player keeps going after a script fails.
            Debug.LogException(e);
        }
        // wait runs its own frames, and show and quit run none, so printing the screen never moves
        // play forward.
        if (words[0] != "wait" && words[0] != "show" && words[0] != "quit")
            Engine.Run(0.5f);
        // The command's reply comes first, then one "* " line per event from Engine.Happened; an
        // empty reply is dropped.
        List<string> lines = Engine.Happened.Select(h => "* " + h).Prepend(output).Where(s => s.Length > 0).ToList();
        // Cleared so the next command reports only what happened during it.
        Engine.Happened.Clear();
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Walks every frame of the exception's stack trace and checks whether its method's declaring
    /// type lives in the same assembly as RootHelper, the scripts' assembly. Frames without a
    /// method are skipped by the null checks.
    /// </summary>
    static bool FromScripts(Exception e) => new System.Diagnostics.StackTrace(e).GetFrames().Any(f => f.GetMethod()?.DeclaringType?.Assembly == typeof(RootHelper).Assembly);

    /// <summary>
    /// Invariant culture, so "0.5" parses the same on any machine locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The target: the words before the last few, which are values.</summary>
    static string Target(string[] a, int values) => string.Join(" ", a.Take(a.Length - values));

    static string Command(string verb, string[] a)
    {
        switch (verb)
        {
            case "click":
                // A Toggle is checked before a Button, so an object with both is flipped rather
                // than pressed. Find's label match returns the control itself, so its components
                // are found here.
                GameObject target = Find(Target(a, 0));
                // A control that isn't interactable is reported as not clickable rather than acted
                // on.
                if (target.GetComponent<Toggle>() is Toggle toggle && toggle.interactable)
                    toggle.isOn = !toggle.isOn;
                else if (target.GetComponent<Button>() is Button button && button.interactable)
                    button.onClick.Invoke();
                else
                    return Target(a, 0) + " can't be clicked";
                return "";
            case "slider":
                // The last word is the value and the words before it the target: "slider Voice
                // Slider 1.5" sets "Voice Slider" to 1.5.
                Get<Slider>(Target(a, 1)).value = Number(a[^1]);
                return "";
            case "toggle":
                // Any word other than "on" switches the toggle off.
                Get<Toggle>(Target(a, 1)).isOn = a[^1] == "on";
                return "";
            case "dropdown":
                Get<Dropdown>(Target(a, 1)).value = int.Parse(a[^1]);
                return "";
            case "text":
                // Only the first word is the target, so the field's name can't contain a space;
                // all later words become the text: "text WatermarkInput my name" types "my name".
                Get<InputField>(a[0]).text = string.Join(" ", a.Skip(1));
                return "";
            case "colour":
                // Alpha is always 255; the three numbers are truncated to bytes.
                Active<ColorPicker>().Pick(new Color32((byte)Number(a[0]), (byte)Number(a[1]), (byte)Number(a[2]), 255));
                return "";
            case "drag":
                // The axis is set before OnMouseDrag is sent, so a handler that reads "Mouse X"
                // sees DX.
                Input.SetAxis("Mouse X", Number(a[^1]));
                Find(Target(a, 1)).SendMessage("OnMouseDrag", null);
                return "";
            case "swipe":
                GameObject swiped = Find(Target(a, 2));
                // The press always starts at the screen centre, so release is exactly DX, DY away:
                // with a 1080-wide screen, "swipe Head 200 0" presses at x 540 and releases at x
                // 740.
                Input.mousePosition = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
                swiped.SendMessage("OnMouseDown", null);
                Input.mousePosition += new Vector3(Number(a[^2]), Number(a[^1]), 0);
                swiped.SendMessage("OnMouseUp", null);
                return "";
            case "joystick":
                // The joystick of the latest scene is used. The press lands at the background's
                // position plus DX, DY: with the background at (200,200), "joystick 50 0" presses
                // at (250,200).
                Joystick stick = Active<Joystick>();
                if (a[0] == "release")
                    stick.OnPointerUp(new PointerEventData());
                else
                    stick.OnPointerDown(new PointerEventData { position = (Vector2)stick.background.position + new Vector2(Number(a[0]), Number(a[1])) });
                return "";
            case "key":
                // Whatever word follows "key", the Escape key is pressed.
                Input.PressKey(KeyCode.Escape);
                return "";
            case "wait":
                // Runs exactly S seconds of frames; Do adds no half second after a wait.
                Engine.Run(Number(a[0]));
                return "";
            case "show":
                return Screen();
            case "quit":
                Application.Quit();
                return "";
            default:
                // An unknown verb returns the command list.
                return Help;
        }
    }

    /// <summary>
    /// Depth-first, parent before children, in transform order. An inactive object hides its whole
    /// subtree, which is why dialogs built inactive never show or match.
    /// </summary>
    static IEnumerable<GameObject> Active(GameObject go) =>
        go.activeInHierarchy ? new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Active(t.gameObject))) : Enumerable.Empty<GameObject>();

    /// <summary>The active object with the given path, else the control that shows it as its label or
    /// picture, else the object whose path ends with it; the latest scene's first. With #N after it,
    /// the Nth of those, from 1 in screen order.</summary>
    public static GameObject Find(string target)
    {
        // hash > 0 keeps a leading '#' as part of the name. If the text after the last '#' isn't a
        // number, nth stays 0 and the whole target, '#' included, is matched as a path.
        int hash = target.LastIndexOf('#');
        int nth = hash > 0 && int.TryParse(target.Substring(hash + 1), out int n) ? n : 0;
        string path = nth > 0 ? target.Substring(0, hash) : target;
        // Roots are reversed so objects from the latest loaded scene come first, and an unnumbered
        // target picks those over older scenes.
        List<GameObject> shown = Engine.Roots().Reverse().SelectMany(Active).ToList();
        // Three tests are tried in order: exact path, then a Button or Toggle whose child Text or
        // RawImage texture name equals the target, then a path ending in "/target". The first test
        // with any match wins, so an exact path beats every suffix match.
        List<GameObject> matches = new Func<GameObject, bool>[]
        {
            g => Engine.PathOf(g) == path,
            g => (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null)
                && (g.GetComponentInChildren<Text>()?.text == path || g.GetComponentInChildren<RawImage>()?.texture?.name == path),
            g => Engine.PathOf(g).EndsWith("/" + path),
        }.Select(test => shown.Where(test).ToList()).FirstOrDefault(m => m.Count > 0) ?? new List<GameObject>();
        // With #N the matches are re-sorted into printed screen order, oldest scene first. #1 is
        // the topmost in Screen's output, not the latest scene's. An N past the count yields null
        // and the exception below.
        GameObject found = nth > 0 ? matches.OrderBy(Engine.Roots().SelectMany(Active).ToList().IndexOf).ElementAtOrDefault(nth - 1) : matches.FirstOrDefault();
        return found ?? throw new ArgumentException("nothing active is called " + target);
    }

    /// <summary>
    /// A missing component is reported as an ArgumentException, which Do turns into the reply.
    /// </summary>
    public static T Get<T>(string path) => Find(path).GetComponent<T>() ?? throw new ArgumentException(path + " has no " + typeof(T).Name);

    /// <summary>
    /// The first component of type T found walking the latest scene first.
    /// </summary>
    static T Active<T>() => Engine.Roots().Reverse().SelectMany(Active).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null)
        ?? throw new ArgumentException("no " + typeof(T).Name + " on the screen");

    /// <summary>Every active object that shows something, with what it shows.</summary>
    public static string Screen()
    {
        // The header names every loaded scene, joined with " + ".
        StringBuilder screen = new StringBuilder("== " + string.Join(" + ", Engine.LoadedScenes) + " ==\n");
        // Walks oldest scene first, the same order Find uses for #N.
        foreach (GameObject go in Engine.Roots().SelectMany(Active))
        {
            // Components that describe as null are left out, and an object with nothing to show
            // gets no line.
            string shown = string.Join("  ", go.GetComponents<Component>().Select(Describe).Where(s => s != null));
            if (shown.Length > 0)
                screen.Append(Engine.PathOf(go)).Append(": ").Append(shown).Append('\n');
        }
        // TrimEnd drops the newline after the last object.
        return screen.ToString().TrimEnd();
    }

    /// <summary>Icon-font glyphs, which a terminal can't show, as \uXXXX.</summary>
    static string Printable(string text) => string.Concat(text.Select(ch => ch >= '\uE000' && ch <= '\uF8FF' ? "\\u" + ((int)ch).ToString("X4") : ch.ToString()));

    /// <summary>
    /// Arms are tried in order, so MeshRenderer must stay before Renderer to keep mesh renderers
    /// silent, and an Image without a sprite prints nothing. A RawImage whose texture is named
    /// "Hat" prints "image Hat 128x128"; TrimStart drops the space when the name is blank. Animator
    /// states are sorted by key so the line stays stable between prints.
    /// </summary>
    static string Describe(Component c) => c switch
    {
        Text t => "\"" + Printable(t.text) + "\"",
        Button b => b.interactable ? "[button]" : "[button, disabled]",
        Toggle t => t.isOn ? "[x]" : "[ ]",
        Slider s => "slider " + s.value.ToString("0.00", CultureInfo.InvariantCulture),
        Dropdown d => "dropdown " + (d.options.Count > 0 ? d.options[d.value].text : "-") + " of " + string.Join(",", d.options.Select(o => o.text)),
        InputField f => "input \"" + f.text + "\"",
        RawImage r => "image " + (r.texture == null ? "none" : (r.texture.name + " ").TrimStart() + r.texture.width + "x" + r.texture.height),
        Image i => i.sprite == null ? null : "sprite " + i.sprite.texture.width + "x" + i.sprite.texture.height + " at " + ((RectTransform)i.transform).anchoredPosition,
        TextMesh t => "text \"" + t.text + "\"",
        Animator a => "anim {" + string.Join(",", a.States.OrderBy(s => s.Key).Select(s => s.Key + ":" + s.Value)) + "} at " + a.transform.position
            + " facing " + a.transform.eulerAngles.y.ToString("0", CultureInfo.InvariantCulture) + " scale " + a.transform.localScale.x.ToString("0.00", CultureInfo.InvariantCulture),
        MeshRenderer _ => null,
        Renderer r => "colours " + string.Join(" ", r.materials.Select(m => m.color)),
        Camera cam => cam.isActiveAndEnabled ? "camera" : null,
        AudioSource s => s.isPlaying ? "playing " + s.clip.name : null,
        MicrophoneInput m => m.audioMixer.GetFloat("VoiceChanger", out float voice) ? "voice " + voice.ToString("0.00", CultureInfo.InvariantCulture) : null,
        UnityEngine.Video.VideoPlayer v => v.isPlaying ? "video playing " + v.url : "video " + (v.isPrepared ? "paused" : "not prepared"),
        _ => null,
    };
}
