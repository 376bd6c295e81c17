using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: boots the scenes and runs the player's commands, one a line. Tests call it the same way.
/// </summary>
public static class Start
{
    /// <summary>
    /// Fresh engine state, the version from this build, the assets made, both scenes registered and
    /// scene 0 loaded; then the first second of frames: scene 0 passes to scene 1 in its first frame
    /// and the hero list has faded in.
    /// </summary>
    public static void Boot()
    {
        EngineLoop.Reset();
        LeanTween.Reset();
        Application.version = typeof(Start).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
        Directory.CreateDirectory(Application.persistentDataPath);
        Scenes.Register();
        EngineLoop.LoadScene(0);
        EngineLoop.Run(1f);
    }

    /// <summary>Reads commands until "quit" or the end of input, then quits as the engine does.</summary>
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            if (!Execute(line, output))
            {
                return;
            }
        }
        EngineLoop.Quit();
    }

    /// <summary>
    /// Runs one command: click, drag, key, set, wait, show or quit. Click, drag, key and set are followed
    /// by one frame. Returns false on quit (after OnApplicationQuit has run).
    /// </summary>
    public static bool Execute(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        string command = words.Length == 0 ? "" : words[0];
        string rest = words.Length > 1 ? words[1].Trim() : "";
        string[] parts = command == "click" || command == "show" ? new[] { rest } : rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        GameObject[] targets = parts.Select(Find).ToArray();
        KeyCode[] keys = parts.Select(p => Enum.TryParse(p, true, out KeyCode key) ? key : KeyCode.None).ToArray();
        switch (command)
        {
            case "":
                return true;
            case "quit":
                EngineLoop.Quit();
                return false;
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                EngineLoop.Run(seconds);
                return true;
            case "show" when rest == "" || targets[0] != null:
                foreach (GameObject go in rest == "" ? EngineLoop.Roots : targets)
                {
                    Show(go, 0, output);
                }
                foreach (string label in rest == "" ? GUI.labels : new List<string>())
                {
                    output.WriteLine("OnGUI \"" + label + "\"");
                }
                return true;
            case "click" or "drag" when targets.FirstOrDefault() is GameObject target && Cover(target) is GameObject cover:
                output.WriteLine("cannot do: " + line + " (covered by " + cover.transform.parent?.name + "/" + cover.name + ")");
                return true;
            case "click" when targets[0] != null:
                EngineLoop.Click(targets[0]);
                EngineLoop.Frame();
                return true;
            case "drag" when targets.Length == 2 && !targets.Contains(null):
                EngineLoop.Drag(targets[0], targets[1]);
                EngineLoop.Frame();
                return true;
            case "set" when targets.Length == 2 && targets[0] != null && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value) && Move(targets[0], value):
                EngineLoop.Frame();
                return true;
            case "key" when keys.Length > 0 && !keys.Contains(KeyCode.None):
                foreach (KeyCode key in keys)
                {
                    EngineLoop.PressKey(key);
                }
                EngineLoop.Frame();
                return true;
            default:
                output.WriteLine("cannot do: " + line + " (unknown command, object or key)");
                return true;
        }
    }

    /// <summary>
    /// The first active scene object, depth-first, whose name (or else whose text) is the path's
    /// first part, or the n-th one for a part ending in "#n"; each further '/' part is looked up the
    /// same way below the one before.
    /// </summary>
    public static GameObject Find(string path)
    {
        if (path == "")
        {
            return null;
        }
        IEnumerable<GameObject> scope = EngineLoop.Roots;
        GameObject found = null;
        foreach (string part in path.Split('/'))
        {
            int at = part.LastIndexOf('#');
            int n = 0;
            string name = at > 0 && int.TryParse(part.Substring(at + 1), out n) && n > 0 ? part.Substring(0, at) : part;
            int index = name == part ? 0 : n - 1;
            List<GameObject> all = scope.SelectMany(Active).ToList();
            found = all.Where(go => go.name == name).ElementAtOrDefault(index) ?? all.Where(go => go.GetComponent<TMP_Text>()?.text == name).ElementAtOrDefault(index);
            if (found == null)
            {
                return null;
            }
            scope = found.transform.Cast<Transform>().Select(t => t.gameObject);
        }
        return found;
    }

    /// <summary>Moves the object's control as the player would: a Toggle to 0/1, a Slider to a number, a dropdown to an index.</summary>
    static bool Move(GameObject go, float value)
    {
        Toggle toggle = go.GetComponent<Toggle>();
        Slider slider = go.GetComponent<Slider>();
        TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
        if (toggle != null)
        {
            toggle.isOn = value != 0;
        }
        else if (slider != null)
        {
            slider.value = value;
        }
        else if (dropdown != null)
        {
            dropdown.value = (int)value;
        }
        return toggle != null || slider != null || dropdown != null;
    }

    /// <summary>
    /// The topmost open full-screen panel (an Image as large as the screen) drawn after the object
    /// and over its position, which the pointer meets first; null when there is none.
    /// </summary>
    static GameObject Cover(GameObject target)
    {
        List<GameObject> drawn = EngineLoop.ActiveObjects();
        Vector3 at = target.transform.position;
        return drawn.Skip(drawn.IndexOf(target) + 1).LastOrDefault(go => go.GetComponent<Image>() != null && go.transform is RectTransform rect
            && rect.sizeDelta.x >= 1920 && rect.sizeDelta.y >= 1080 && Math.Abs(at.x - rect.position.x) * 2 <= rect.sizeDelta.x && Math.Abs(at.y - rect.position.y) * 2 <= rect.sizeDelta.y);
    }

    static IEnumerable<GameObject> Active(GameObject go)
    {
        return go.activeSelf ? new[] { go }.Concat(go.transform.Cast<Transform>().SelectMany(t => Active(t.gameObject))) : Enumerable.Empty<GameObject>();
    }

    /// <summary>
    /// The screen: one line an active object, with its text, sprite, button state, control value, sound
    /// (clip and volume, for the speakers) and transparency.
    /// </summary>
    static void Show(GameObject go, int depth, TextWriter output)
    {
        if (!go.activeSelf)
        {
            return;
        }
        string line = new string(' ', depth * 2) + go.name;
        TMP_Text text = go.GetComponent<TMP_Text>();
        Image image = go.GetComponent<Image>();
        Button button = go.GetComponent<Button>();
        if (!string.IsNullOrEmpty(text?.text))
        {
            line += " \"" + text.text + "\"";
        }
        if (image?.sprite != null)
        {
            line += " <" + image.sprite.name + ">";
        }
        if (button != null)
        {
            line += button.interactable ? " [button]" : " [button, off]";
        }
        Slider slider = go.GetComponent<Slider>();
        Toggle toggle = go.GetComponent<Toggle>();
        TMP_Dropdown dropdown = go.GetComponent<TMP_Dropdown>();
        AudioSource audio = go.GetComponent<AudioSource>();
        if (slider != null)
        {
            line += " [slider " + Number(slider.value) + "]";
        }
        if (toggle != null)
        {
            line += " [toggle " + (toggle.isOn ? 1 : 0) + "]";
        }
        if (dropdown != null)
        {
            line += " [dropdown " + dropdown.value + "]";
        }
        if (audio != null)
        {
            line += (audio.clip != null ? " <" + audio.clip.name + ">" : "") + " volume " + Number(audio.volume);
        }
        if (go.GetComponent<CanvasGroup>()?.alpha == 0)
        {
            line += " (transparent)";
        }
        output.WriteLine(line);
        foreach (Transform child in go.transform)
        {
            Show(child.gameObject, depth + 1, output);
        }
    }

    static string Number(float value)
    {
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
