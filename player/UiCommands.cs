// The start's UI commands: what a person does with mouse and keyboard on the widgets
// (click, type, select, toggle), the widget text that `tree` shows beside an object, and the
// object paths both use. A path names active objects from a root; among active siblings of
// the same name, [i] picks the i-th (from 0) and the bare name the first.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class UiCommands
{
    /// <summary>Runs a UI command; false when the verb is not one. Refusals throw.</summary>
    public static bool TryExecute(string verb, string rest)
    {
        switch (verb)
        {
            case "click": Click(rest); return true;
            case "type": Type(rest); return true;
            case "select": Select(rest); return true;
            case "toggle": SetToggle(rest); return true;
            default: return false;
        }
    }

    /// <summary>A Button's onClick, or a Toggle switched over.</summary>
    private static void Click(string path)
    {
        var go = Find(path);
        if (go.GetComponent<Button>() is Button button)
        {
            Usable(button, path);
            Act(button.onClick.Invoke);
        }
        else if (go.GetComponent<Toggle>() is Toggle toggle)
        {
            Usable(toggle, path);
            Act(() => toggle.isOn = !toggle.isOn);
        }
        else throw new ArgumentException($"no button or toggle at {path}");
    }

    /// <summary>Sets an input field's text (onValueChanged when it changes), then ends the edit
    /// as Enter does (onSubmit, then onEndEdit). The path is the shortest start of the
    /// argument that names an active input field; the text is what follows it.</summary>
    private static void Type(string rest)
    {
        for (int cut = rest.IndexOf(' '); ; cut = rest.IndexOf(' ', cut + 1))
        {
            var path = cut < 0 ? rest : rest.Substring(0, cut);
            if (TryFind(path)?.GetComponent<TMP_InputField>() is TMP_InputField field)
            {
                Usable(field, path);
                var text = cut < 0 ? "" : rest.Substring(cut + 1);
                Act(() =>
                {
                    field.text = text;
                    field.onSubmit.Invoke(field.text);
                    field.onEndEdit.Invoke(field.text);
                });
                return;
            }
            if (cut < 0) throw new ArgumentException($"no active input field at {rest}");
        }
    }

    /// <summary>Picks a dropdown option by its index (the dropdown's value).</summary>
    private static void Select(string rest)
    {
        var (path, arg) = SplitLast(rest);
        var dropdown = Find(path).GetComponent<TMP_Dropdown>() ?? throw new ArgumentException($"no dropdown at {path}");
        Usable(dropdown, path);
        if (!int.TryParse(arg, NumberStyles.Integer, CultureInfo.InvariantCulture, out int index) || index < 0 || index >= dropdown.options.Count)
            throw new ArgumentException($"{path} has no option {arg}");
        Act(() => dropdown.value = index);
    }

    private static void SetToggle(string rest)
    {
        var (path, arg) = SplitLast(rest);
        if (arg != "on" && arg != "off") throw new ArgumentException("usage: toggle PATH on|off");
        var toggle = Find(path).GetComponent<Toggle>() ?? throw new ArgumentException($"no toggle at {path}");
        Usable(toggle, path);
        Act(() => toggle.isOn = arg == "on");
    }

    private static (string, string) SplitLast(string rest)
    {
        int cut = rest.LastIndexOf(' ');
        if (cut < 0) throw new ArgumentException("missing argument");
        return (rest.Substring(0, cut), rest.Substring(cut + 1));
    }

    private static void Usable(Selectable widget, string path)
    {
        if (!widget.isActiveAndEnabled) throw new ArgumentException($"{path} is disabled");
        if (!widget.interactable) throw new ArgumentException($"{path} is not interactable");
    }

    /// <summary>As Unity's event system does, an exception in a listener is logged.</summary>
    private static void Act(Action action)
    {
        try { action(); }
        catch (Exception e) { Debug.LogException(e); }
    }

    /// <summary>The widget text of an object for `tree`: texts, buttons, toggles, dropdowns,
    /// inputs and sliders of its enabled components, its camera's viewport, horizontal field
    /// of view and yaw, and its renderer's property block values per material slot; empty when it
    /// has none.</summary>
    public static string Describe(GameObject go)
    {
        var parts = new List<string>();
        foreach (var c in go.GetComponents<MonoBehaviour>())
        {
            if (!c.enabled) continue;
            switch (c)
            {
                case TMP_Text label: parts.Add(Quote(label.text)); break;
                case Text label: parts.Add(Quote(label.text)); break;
                case Button _: parts.Add("[button]"); break;
                case Toggle toggle: parts.Add(toggle.isOn ? "[toggle on]" : "[toggle off]"); break;
                case TMP_InputField field: parts.Add($"[input {Quote(field.text)}]"); break;
                case TMP_Dropdown dropdown:
                    var options = dropdown.options.Select((o, i) => $"{i} {Quote(o.text)}").DefaultIfEmpty("none");
                    parts.Add($"[dropdown value={dropdown.value} options: {string.Join(", ", options)}]");
                    break;
                case Slider slider:
                    parts.Add(string.Format(CultureInfo.InvariantCulture, "[slider {0:0.##} in {1:0.##}..{2:0.##}]", slider.value, slider.minValue, slider.maxValue));
                    break;
            }
            if (c is Selectable widget && !widget.interactable) parts.Add("[interactable=false]");
        }
        foreach (var camera in go.GetComponents<Camera>().Where(c => c.enabled))
            parts.Add(string.Format(CultureInfo.InvariantCulture, "[camera x={0:0.###} width={1:0.###} hfov={2:0.#} yaw={3:0.#}]", camera.rect.x, camera.rect.width,
                Camera.VerticalToHorizontalFieldOfView(camera.fieldOfView, camera.aspect), Mathf.DeltaAngle(0, camera.transform.localEulerAngles.y)));
        var block = new MaterialPropertyBlock();
        foreach (var renderer in go.GetComponents<Renderer>())
            for (int slot = 0; slot < renderer.sharedMaterials.Length; slot++)
            {
                renderer.GetPropertyBlock(block, slot);
                if (!block.isEmpty) parts.Add($"[slot {slot} {block}]");
            }
        return parts.Count == 0 ? "" : " " + string.Join(" ", parts);
    }

    private static string Quote(string text) => "\"" + (text ?? "").Replace("\n", "\\n") + "\"";

    /// <summary>The active object at path, or an error naming the path.</summary>
    public static GameObject Find(string path) => TryFind(path) ?? throw new ArgumentException($"no active object at {path}");

    private static GameObject TryFind(string path)
    {
        var level = ActiveRoots();
        Transform current = null;
        foreach (var part in path.Split('/'))
        {
            current = Pick(level, part);
            if (current == null) return null;
            level = ActiveChildren(current);
        }
        return current?.gameObject;
    }

    private static Transform Pick(List<Transform> level, string part)
    {
        var exact = level.FirstOrDefault(t => t.name == part);
        if (exact != null) return exact;
        var indexed = Regex.Match(part, @"^(.*)\[(\d+)\]$");
        if (!indexed.Success) return null;
        return level.Where(t => t.name == indexed.Groups[1].Value).ElementAtOrDefault(int.Parse(indexed.Groups[2].Value));
    }

    /// <summary>The path of an active object, as Find takes it.</summary>
    public static string Path(Transform t)
    {
        var siblings = t.parent != null ? ActiveChildren(t.parent) : ActiveRoots();
        var same = siblings.Where(s => s.name == t.name).ToList();
        var segment = same.Count > 1 ? $"{t.name}[{same.IndexOf(t)}]" : t.name;
        return t.parent == null ? segment : Path(t.parent) + "/" + segment;
    }

    private static List<Transform> ActiveRoots()
        => Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();

    private static List<Transform> ActiveChildren(Transform t)
        => t.Cast<Transform>().Where(c => c.gameObject.activeInHierarchy).ToList();
}
