// The player's part: registers the scenes, runs one frame for each command of the user, and finds
// objects by name or by the text on an active button or toggle.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Setup(string server, string persistentData)
    {
        // Set before any scene is built, because StartScene.Build reads this field when its
        // builder runs.
        StartScene.server = server;
        // A null folder leaves Application.persistentDataPath as it was.
        if (persistentData != null) Application.persistentDataPath = persistentData;
        SceneManager.builders["Start"] = StartScene.Build;
        SceneManager.builders["Main"] = MainScene.Build;
    }

    /// <summary>Runs one command: `wait SECONDS` runs frames for that much game time, any other runs in one frame.</summary>
    public static void Run(string line)
    {
        // Split drops empty entries, so runs of spaces count as one: `type Value  3   4` sets the
        // text "3 4".
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame at all.
        if (words.Length == 0) return;
        // The seconds are parsed with the invariant culture, so `wait 0.5` means half a second
        // whatever the machine's locale.
        if (words[0] == "wait") Player.Run(Number(words[1]));
        else if (words[0] == "show") Player.Frame(() => Console.Write(Show()));
        else Player.Frame(() =>
        {
            // A failing command is logged here, so its exception does not leave the frame's
            // action.
            try { Execute(words); }
            catch (Exception e) { Debug.LogError(e); }
        });
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>
    /// Joins the words from index `from`, leaving out the last `drop`: for `select Language 2`,
    /// Rest(words, 1, 1) takes 3 - 1 - 1 = 1 word, "Language", and the 2 is left for the value.
    /// </summary>
    static string Rest(string[] words, int from, int drop = 0) => string.Join(' ', words.Skip(from).Take(words.Length - from - drop));

    static void Execute(string[] words)
    {
        switch (words[0])
        {
            case "click":
                // The whole rest of the line is the name, so `click Slot 3` finds the button whose
                // label shows "Slot 3" (its object is named Slot3).
                var clicked = Find(Rest(words, 1));
                var button = clicked?.GetComponent<Button>();
                // A button that is not interactable takes the click silently; only an object
                // without a Button gets OnMouseUp, sent to each of its components.
                if (button != null) { if (button.interactable) button.onClick.Invoke(); }
                else if (clicked != null) Send(clicked, "OnMouseUp");
                break;
            case "toggle":
                var toggle = Find(Rest(words, 1))?.GetComponent<Toggle>();
                if (toggle != null && toggle.interactable) toggle.isOn = !toggle.isOn;
                break;
            case "type":
                // The field's name is one word; everything after it is the text.
                var input = Find(words[1])?.GetComponent<TMP_InputField>();
                if (input == null || !input.interactable) break;
                input.text = Rest(words, 2);
                // onEndEdit is invoked with the new text, so listeners added through Ui.Input run
                // as when a user finishes typing.
                input.onEndEdit.Invoke(input.text);
                break;
            case "select":
                var dropdown = Find(Rest(words, 1, 1))?.GetComponent<TMP_Dropdown>();
                if (dropdown != null) dropdown.value = int.Parse(words[^1]);
                break;
            case "drag":
                // The last two words are mouse deltas: `drag Shape 10 -5` finds "Shape", sets
                // Mouse X to 10 and Mouse Y to -5, then sends OnMouseDrag; the axes are set even
                // when no object is found.
                var dragged = Find(Rest(words, 1, 2));
                Input.SetAxis("Mouse X", Number(words[^2]));
                Input.SetAxis("Mouse Y", Number(words[^1]));
                if (dragged != null) Send(dragged, "OnMouseDrag");
                break;
            default:
                Console.WriteLine("Unknown command: " + string.Join(' ', words));
                return;
        }
    }

    static void Send(GameObject target, string message)
    {
        foreach (var component in target.GetComponents<Component>()) Player.Call(component, message);
    }

    /// <summary>An active object by its name, else the active button or toggle whose label shows that text;
    /// NAME#N picks the N-th of them (from 1, in the order that `show` lists them), NAME the first.</summary>
    public static GameObject Find(string name)
    {
        // Only a '#' after the first character splits the name: "Slot#2" looks for the second
        // "Slot", while "#2", "Slot#0" or "Slot#x" is searched as written, since NumberStyles.None
        // rejects signs and spaces and n must be above 0.
        int nth = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name[(hash + 1)..], NumberStyles.None, CultureInfo.InvariantCulture, out var n) && n > 0) (name, nth) = (name[..hash], n);
        // One snapshot of the active objects serves both searches, so N counts in the order that
        // Show lists.
        var active = Player.SceneObjects().Where(o => o.activeInHierarchy).ToList();
        var found = active.Where(o => o.name == name).ToList();
        // Label text is tried only when no object has the name, so a name match hides a label
        // match; only direct children's TMP_Text count.
        if (found.Count == 0) found = active.Where(o =>
            (o.GetComponent<Button>() != null || o.GetComponent<Toggle>() != null) &&
            Enumerable.Range(0, o.transform.childCount).Any(i => o.transform.GetChild(i).GetComponent<TMP_Text>()?.text == name)).ToList();
        // Fewer than N matches gives null, which each command's ?. turns into doing nothing.
        return found.ElementAtOrDefault(nth - 1);
    }

    /// <summary>Each active object, indented by depth, with its text or its toggle's state.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (var o in Player.SceneObjects().Where(o => o.activeInHierarchy))
        {
            int depth = 0;
            // Depth is the number of ancestors: Canvas/SizePanel/Insert has 2, so it is indented 4
            // spaces.
            for (var p = o.transform.parent; p != null; p = p.parent) depth++;
            sb.Append(' ', depth * 2).Append(o.name);
            // A TMP_Text's text wins over an input field's on the same object; an empty text shows
            // the name alone.
            var text = o.GetComponent<TMP_Text>()?.text ?? o.GetComponent<TMP_InputField>()?.text;
            if (!string.IsNullOrEmpty(text)) sb.Append(": ").Append(text);
            var toggle = o.GetComponent<Toggle>();
            if (toggle != null) sb.Append(toggle.isOn ? " [x]" : " [ ]");
            var dropdown = o.GetComponent<TMP_Dropdown>();
            // A dropdown shows its option texts and then its selected index, as in " <a | b> 1".
            if (dropdown != null) sb.Append(" <").Append(string.Join(" | ", dropdown.options.Select(d => d.text))).Append("> ").Append(dropdown.value);
            // Button, Toggle, TMP_InputField and TMP_Dropdown are all Selectable in Unity UI, so
            // any of them that is not interactable is marked.
            if (o.GetComponent<Selectable>() is Selectable s && !s.interactable) sb.Append(" (disabled)");
            sb.AppendLine();
        }
        return sb.ToString();
    }
}
