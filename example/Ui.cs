// Builds scene objects in code, wired as Unity's inspector would: serialized fields are set by
// name, and events hold calls on the scene's components.
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

static class Ui
{
    public static GameObject Node(string name, Transform parent = null, bool active = true)
    {
        var node = new GameObject(name);
        node.transform.SetParent(parent);
        node.SetActive(active);
        return node;
    }

    /// <summary>Sets a component's serialized fields, private ones included, as the inspector does.</summary>
    public static T Wire<T>(this T component, params (string field, object value)[] fields) where T : Component
    {
        foreach (var (field, value) in fields)
            typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
        return component;
    }

    public static TextMeshProUGUI Text(string name, Transform parent, string text = "")
    {
        var label = Node(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    /// <summary>A text whose content a `language` component takes from the language file by id;
    /// the id is set before the label wakes, as a scene's saved fields are.</summary>
    public static language Label(string name, Transform parent, string id)
    {
        var text = Text(name, parent, id).gameObject;
        text.SetActive(false);
        var label = text.AddComponent<language>();
        label.id = id;
        text.SetActive(true);
        return label;
    }

    public static Button Button(string name, Transform parent, string text, UnityAction onClick = null)
    {
        var button = Node(name, parent).AddComponent<Button>();
        Text("Label", button.transform, text);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    public static Toggle Toggle(string name, Transform parent, string text, bool on, params UnityAction<bool>[] onChange)
    {
        var toggle = Node(name, parent).AddComponent<Toggle>();
        Text("Label", toggle.transform, text);
        toggle.isOn = on;
        foreach (var call in onChange) toggle.onValueChanged.AddListener(call);
        return toggle;
    }

    public static TMP_InputField Input(string name, Transform parent, string text, UnityAction<string> onEndEdit = null)
    {
        var input = Node(name, parent).AddComponent<TMP_InputField>();
        input.text = text;
        if (onEndEdit != null) input.onEndEdit.AddListener(onEndEdit);
        return input;
    }

    public static Image Image(string name, Transform parent) => Node(name, parent).AddComponent<Image>();
}
