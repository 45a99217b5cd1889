// Stand-in for the Unity player's input: runs frames and plays the commands a user would (click, type, tap...).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCommands
{
    public const float FrameTime = 1f / 30f;

    private readonly TextWriter output;
    private readonly float speed;

    /// <summary>Paused, the game is in the background: it runs no frames, only the device clock moves on.</summary>
    private bool paused;

    /// <summary>speed: game time runs that many times real time; 0 runs it without sleeping.</summary>
    public PlayerCommands(TextWriter output, float speed)
    {
        this.output = output;
        this.speed = speed;
    }

    /// <summary>Runs frames until nothing is pending, at most maxSeconds of game time.</summary>
    public void Settle(float maxSeconds = 1f)
    {
        float elapsed = 0f;
        do
        {
            Frame();
            elapsed += FrameTime;
        }
        while (Engine.Pending && elapsed < maxSeconds);
    }

    /// <summary>
    /// Runs game time in frames of 1/30 s. While the code waits in real time (Task.Delay), game time
    /// does not run ahead of real time, so such waits that fall within these seconds finish, at any
    /// speed. Paused, no frames run: the seconds pass on the device clock alone (seconds / speed of
    /// real time).
    /// </summary>
    public void Wait(float seconds)
    {
        if (paused)
        {
            Thread.Sleep(speed > 0f ? (int)(seconds * 1000f / speed) : 0);
            return;
        }
        // From the frame a real-time wait starts, game time keeps pace with real time.
        Stopwatch real = null;
        double since = 0d;
        for (double t = FrameTime; t <= seconds + FrameTime / 2f; t += FrameTime)
        {
            Frame();
            if (Timer.ActiveCount == 0)
            {
                real = null;
                continue;
            }
            if (real == null)
            {
                real = Stopwatch.StartNew();
                since = t;
            }
            int ahead = (int)((t - since - real.Elapsed.TotalSeconds) * 1000);
            if (ahead > 0)
            {
                Thread.Sleep(ahead);
            }
        }
    }

    /// <summary>
    /// A web request that is out gets its answer before the next frame (at most 2 s of real time), so
    /// the game meets the answer at the same game time at any speed.
    /// </summary>
    private void Frame()
    {
        Stopwatch answer = Stopwatch.StartNew();
        while (Engine.WebRequestsOut && answer.ElapsedMilliseconds < 2000)
        {
            Thread.Sleep(1);
        }
        Engine.Tick(FrameTime);
        if (speed > 0f)
        {
            Thread.Sleep((int)(FrameTime * 1000f / speed));
        }
    }

    /// <summary>Plays one command line, then settles; false after "quit".</summary>
    public bool Execute(string line)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return true;
        }
        // click and tap take the rest of the line, so a path may hold spaces ("Scroll View").
        string path = line.Trim().Substring(words[0].Length).Trim();
        try
        {
            switch (words[0])
            {
                case "click":
                    Button button = Find(path).GetComponent<Button>();
                    if (button == null || !button.IsInteractable())
                    {
                        throw new InvalidOperationException("no interactable Button at " + path);
                    }
                    button.onClick.Invoke();
                    break;
                case "toggle":
                    Require<Toggle>(words[1]).isOn = words[2] == "on";
                    break;
                case "type":
                    InputField input = Require<InputField>(words[1]);
                    input.text = string.Join(" ", words, 2, words.Length - 2);
                    input.onEndEdit.Invoke(input.text);
                    break;
                case "tap":
                    Vector2 tapAt = ScreenPoint(Find(path));
                    Engine.PointerDown(Find(path), tapAt);
                    Engine.Tick(FrameTime);
                    Engine.PointerUp(tapAt);
                    break;
                case "drag":
                    Drag(Find(words[1]), new Vector2(Number(words[2]), Number(words[3])));
                    break;
                case "pinch":
                    Pinch(Find(words[1]), Number(words[2]));
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "screen":
                    output.Write(Screen());
                    break;
                case "search":
                    // As the chapter cell's (hidden) search button does.
                    GameManager.Instance.ControllerManager.GetController<OperaController>().StartSearchGame(int.Parse(words[1]));
                    break;
                case "pause":
                    Engine.ApplicationPause(true);
                    paused = true;
                    break;
                case "resume":
                    paused = false;
                    Engine.ApplicationPause(false);
                    break;
                case "net":
                    Engine.NetworkReachable = words[1] == "on";
                    break;
                case "quit":
                    // As a phone closes a game: to the background first, then quit.
                    if (!paused) Engine.ApplicationPause(true);
                    Engine.ApplicationQuit();
                    return false;
                default:
                    throw new InvalidOperationException("unknown command");
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is IndexOutOfRangeException || e is FormatException)
        {
            output.WriteLine("! " + line.Trim() + ": " + e.Message);
        }
        if (!paused)
        {
            Settle();
        }
        return true;
    }

    /// <summary>
    /// Every active object under the canvas roots that has a Text, Button, Toggle, InputField or
    /// Image, with its text, state or sprite name. Siblings of one name are told apart as name#2, name#3.
    /// </summary>
    public string Screen()
    {
        StringBuilder sb = new StringBuilder();
        GameManager game = GameManager.Instance;
        foreach (Transform root in new Transform[] { game.UIRoot, game.PopupRoot, game.CutScenesRoot })
        {
            Print(root, root.name, sb);
        }
        return sb.ToString();
    }

    private static void Print(Transform t, string path, StringBuilder sb)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        List<string> parts = new List<string>();
        Text text = t.GetComponent<Text>();
        if (text != null) parts.Add("Text \"" + text.text + "\"");
        InputField input = t.GetComponent<InputField>();
        if (input != null) parts.Add("InputField \"" + input.text + "\"");
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null) parts.Add("Toggle " + (toggle.isOn ? "on" : "off"));
        Button button = t.GetComponent<Button>();
        if (button != null) parts.Add(button.IsInteractable() ? "Button" : "Button (disabled)");
        Image image = t.GetComponent<Image>();
        if (image != null) parts.Add("Image " + (image.sprite != null ? image.sprite.name : "-"));
        if (parts.Count > 0)
        {
            sb.Append(path).Append("  ").Append(string.Join("  ", parts)).Append('\n');
        }
        Dictionary<string, int> seen = new Dictionary<string, int>();
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            seen.TryGetValue(child.name, out int n);
            seen[child.name] = ++n;
            Print(child, path + "/" + child.name + (n > 1 ? "#" + n : ""), sb);
        }
    }

    /// <summary>Resolves a path as Screen prints it, from a canvas root.</summary>
    public GameObject Find(string path)
    {
        GameManager game = GameManager.Instance;
        string[] names = path.Split('/');
        Transform current = null;
        foreach (Transform root in new Transform[] { game.UIRoot, game.PopupRoot, game.CutScenesRoot })
        {
            if (root.name == names[0]) current = root;
        }
        for (int i = 1; i < names.Length && current != null; i++)
        {
            string[] nameAndIndex = names[i].Split('#');
            int wanted = nameAndIndex.Length > 1 ? int.Parse(nameAndIndex[1]) : 1;
            Transform next = null;
            for (int c = 0; c < current.childCount && next == null; c++)
            {
                if (current.GetChild(c).name == nameAndIndex[0] && --wanted == 0) next = current.GetChild(c);
            }
            current = next;
        }
        if (current == null || !current.gameObject.activeInHierarchy)
        {
            throw new InvalidOperationException("no active object at " + path);
        }
        return current.gameObject;
    }

    private T Require<T>(string path) where T : Component
    {
        T component = Find(path).GetComponent<T>();
        if (component == null)
        {
            throw new InvalidOperationException("no " + typeof(T).Name + " at " + path);
        }
        return component;
    }

    private static Vector2 ScreenPoint(GameObject target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.transform.position);
        return new Vector2(p.x, p.y);
    }

    private static float Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Drag(GameObject target, Vector2 delta)
    {
        Vector2 from = ScreenPoint(target);
        Engine.PointerDown(target, from);
        for (int step = 1; step <= 5; step++)
        {
            Engine.Tick(FrameTime);
            Engine.PointerMove(from + delta * (step / 5f));
        }
        Engine.Tick(FrameTime);
        Engine.PointerUp(from + delta);
    }

    /// <summary>Two touches that move apart by d pixels.</summary>
    private static void Pinch(GameObject target, float d)
    {
        Vector2 center = ScreenPoint(target);
        Vector2 half = new Vector2(20f, 0f);
        Engine.PointerDown(target, center - half, 0);
        Engine.PointerDown(target, center + half, 1);
        Vector2 apart = new Vector2(d / 2f, 0f);
        for (int step = 1; step <= 5; step++)
        {
            Engine.Tick(FrameTime);
            Engine.PointerMove(center - half - apart * (step / 5f), 0);
            Engine.PointerMove(center + half + apart * (step / 5f), 1);
        }
        Engine.Tick(FrameTime);
        Engine.PointerUp(center - half - apart, 0);
        Engine.PointerUp(center + half + apart, 1);
    }
}
