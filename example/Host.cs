using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Opencoding.CommandHandlerSystem;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Runs the game as the engine would and turns input lines into presses, drags, waits and console
/// commands. After each line it runs frames until the game settles, then prints each visible label
/// whose content changed.
/// </summary>
public static class Host
{
    private const float QuietSeconds = 2f, MaxSeconds = 180f;
    private static readonly CountingWriter output = new CountingWriter(Console.Out);
    private static readonly Dictionary<Text, string> shown = new Dictionary<Text, string>();

    public static void Start(string scene = "Boot", int seed = 1)
    {
        Console.SetOut(output);
        UnityEngine.Random.InitState(seed);
        Scenes.Register();
        Application.LoadLevel(scene);
        Settle();
    }

    public static void Run(string line)
    {
        var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        Console.WriteLine("> " + line.Trim());
        switch (words[0])
        {
            case "tap": Tap(words[1]); break;
            case "drag": Drag(words[1], words[2]); break;
            case "wait":
                for (float t = float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture); t > 0; t -= Engine.FrameTime) Frame();
                break;
            default: CommandHandlers.Execute(line); break;
        }
        Settle();
    }

    /// <summary>Runs frames until nothing is printed or relabelled for a while.</summary>
    public static void Settle()
    {
        float quiet = 0, total = 0;
        while (quiet < QuietSeconds && total < MaxSeconds && !Application.QuitRequested)
        {
            long before = output.Count;
            Frame();
            quiet = output.Count != before ? 0 : quiet + Engine.FrameTime;
            total += Engine.FrameTime;
        }
    }

    private static void Frame()
    {
        Engine.Step();
        PrintTexts();
        PrintBoard();
    }

    /// <summary>Prints each label that appeared, changed or went away, as [parent/name] text.</summary>
    private static void PrintTexts()
    {
        var visible = UnityEngine.Object.FindObjectsOfType<Text>().Where(Visible).ToList();
        foreach (var text in visible)
        {
            if (shown.TryGetValue(text, out var last) && last == text.text) continue;
            shown[text] = text.text;
            // A label that grew by lines (a log) shows only its new lines.
            string content = last != null && text.text.StartsWith(last + "\n") ? text.text.Substring(last.Length + 1) : text.text;
            foreach (var line in content.Split('\n'))
                Console.WriteLine(string.Format("[{0}] {1}{2}", Path(text), line, text.color.Equals(Color.white) ? "" : " in " + text.color));
        }
        foreach (var text in shown.Keys.Where(t => !visible.Contains(t)).ToList())
        {
            if (text != null) Console.WriteLine(string.Format("[{0}] (gone)", Path(text)));
            shown.Remove(text);
        }
    }

    private static string highlights = "", buffs = "";

    /// <summary>The board's highlights, by kind, and the buff bar, when they change.</summary>
    private static void PrintBoard()
    {
        var now = string.Join("; ", UnityEngine.Object.FindObjectsOfType<HighlightTileView>().Where(h => h.gameObject.activeInHierarchy)
            .GroupBy(h => h.TileType).Select(g => g.Key + " " + string.Join(" ", g.Select(h => h.name))));
        if (now != highlights) Console.WriteLine("Highlights: " + (now == "" ? "none" : now));
        highlights = now;
        now = string.Join(" ", UnityEngine.Object.FindObjectsOfType<DraggableBuff>().Select(b => b.name + (b.GetComponent<Button>().interactable ? "" : "(off)")));
        if (now != buffs) Console.WriteLine("Buffs: " + (now == "" ? "none" : now));
        buffs = now;
    }

    private static string Path(Text text)
    {
        var parent = text.transform.parent;
        return parent == null ? text.name : parent.name + "/" + text.name;
    }

    private static bool Visible(Text text)
    {
        if (!text.gameObject.activeInHierarchy || text.text == "") return false;
        var canvas = text.GetComponentInParent<Canvas>();
        return canvas == null || canvas.enabled;
    }

    private static List<GameObject> Named(string name)
    {
        var found = GameObject.SceneObjectsNamed(name);
        if (found.Count == 0) Debug.LogError("Nothing named " + name);
        return found;
    }

    /// <summary>
    /// A press on a button drawn by OnGUI, else on a button, else on the topmost object of that name
    /// that a touch can hit (one without a collider, or with an enabled one).
    /// </summary>
    private static void Tap(string name)
    {
        if (GUILayout.Tap(name)) return;
        var found = Named(name);
        var button = found.Select(go => go.GetComponent<Button>()).FirstOrDefault(b => b != null);
        if (button != null)
        {
            button.Press();
            return;
        }
        var target = found.LastOrDefault(go => go.GetComponent<Collider2D>() == null || go.GetComponent<Collider2D>().enabled);
        if (target == null) return;
        Input.mousePosition = target.transform.position;
        target.SendMessage("OnMouseDown");
        target.SendMessage("OnMouseUp");
    }

    private static void Drag(string from, string to)
    {
        var source = Named(from).FirstOrDefault();
        var target = Named(to).FirstOrDefault();
        if (source == null || target == null) return;
        Input.mousePosition = source.transform.position;
        if (source.GetComponent<IBeginDragHandler>() == null)
        {
            source.SendMessage("OnMouseDown");
            Engine.Step();
            Input.mousePosition = target.transform.position;
            source.SendMessage("OnMouseUp");
            return;
        }
        var data = new PointerEventData { position = source.transform.position };
        foreach (var h in source.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
        foreach (var h in source.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
        Input.mousePosition = target.transform.position;
        data.position = target.transform.position;
        foreach (var h in source.GetComponents<IDragHandler>()) h.OnDrag(data);
        foreach (var h in source.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
        foreach (var h in source.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
    }

    private class CountingWriter : System.IO.TextWriter
    {
        private readonly System.IO.TextWriter inner;
        public long Count;
        public CountingWriter(System.IO.TextWriter inner) { this.inner = inner; }
        public override Encoding Encoding { get { return inner.Encoding; } }
        public override void Write(char value) { Count++; inner.Write(value); }
        public override void Write(string value) { Count++; inner.Write(value); }
        public override void WriteLine(string value) { Count++; inner.WriteLine(value); }
        public override void Flush() { inner.Flush(); }
    }
}
