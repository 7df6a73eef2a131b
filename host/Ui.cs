using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Small helpers for the scene builders: plain child objects and the UI objects a Unity scene holds, made from the
/// stand-in's real components. Events are wired with AddPersistentListener, as the inspector
/// wires them, so that copies keep them.
/// </summary>
public static class Ui
{
    /// <summary> A screen-overlay canvas whose world units are screen pixels, and the scene's EventSystem. </summary>
    public static GameObject Canvas(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.AddComponent<Canvas>();
        var rt = go.GetComponent<RectTransform>();
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        if (EventSystem.current == null)
            new GameObject("EventSystem").AddComponent<EventSystem>();
        return go;
    }

    /// <summary> A plain (non-UI) child object at a local position. </summary>
    public static GameObject Child(GameObject parent, string name, Vector3 localPosition = default(Vector3))
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static GameObject Node(GameObject parent, string name, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Node(parent, name).AddComponent<T>();
    }

    public static TextMeshProUGUI Tmp(GameObject parent, string name, string text = "")
    {
        var t = Add<TextMeshProUGUI>(parent, name);
        t.text = text;
        return t;
    }

    public static Text Text(GameObject parent, string name, string text = "")
    {
        var t = Add<Text>(parent, name);
        t.text = text;
        return t;
    }

    public static Image Image(GameObject parent, string name)
    {
        return Add<Image>(parent, name);
    }

    public static Button Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick = null, string label = null)
    {
        var go = Node(parent, name);
        go.AddComponent<Image>();
        var b = go.AddComponent<Button>();
        if (onClick != null)
            b.onClick.AddPersistentListener(onClick);
        if (label != null)
            Tmp(go, "Text", label);
        return b;
    }

    public static Slider Slider(GameObject parent, string name, float min = 0, float max = 1, float value = 0, bool wholeNumbers = false)
    {
        var go = Node(parent, name);
        var s = go.AddComponent<Slider>();
        s.minValue = min;
        s.maxValue = max;
        s.wholeNumbers = wholeNumbers;
        s.value = value;
        var handle = Node(go, "Handle");
        handle.AddComponent<Image>();
        s.handleRect = handle.GetComponent<RectTransform>();
        return s;
    }

    public static Toggle Toggle(GameObject parent, string name, bool isOn = false, UnityEngine.Events.UnityAction<bool> onChange = null)
    {
        var go = Node(parent, name);
        go.AddComponent<Image>();
        var t = go.AddComponent<Toggle>();
        t.isOn = isOn;
        if (onChange != null)
            t.onValueChanged.AddPersistentListener(onChange);
        return t;
    }
}
