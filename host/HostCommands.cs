using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's typed commands (see README): the player's input and what the screen shows.
/// </summary>
public static class HostCommands
{
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public static string Run(string line)
    {
        string[] a = Split(line);
        try
        {
            switch (a[0])
            {
                case "wait":
                    EngineLoop.Run(float.Parse(a[1], Inv));
                    return "t=" + Time.time.ToString("0.00", Inv);
                case "key":
                    Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    EngineLoop.Step();
                    return "ok";
                case "axis":
                    Input.SetAxis(a[1], float.Parse(a[2], Inv));
                    return "ok";
                case "tilt":
                    Input.acceleration = new Vector3(float.Parse(a[1], Inv), float.Parse(a[2], Inv), float.Parse(a[3], Inv));
                    return "ok";
                case "click":
                    return Click(Find(a[1]));
                case "call":
                    return Call(Component(a[1], a[2]), a[3], a.Skip(4).ToArray());
                case "set":
                    return Set(Component(a[1], a[2]), a[3], a[4]);
                case "get":
                    return Format(Get(Component(a[1], a[2]), a[3]));
                case "texts":
                    return Texts();
                case "load":
                    EngineLoop.LoadScene(a[1]);
                    EngineLoop.Step();
                    return "scene " + EngineLoop.CurrentScene;
                case "prefs":
                    return Prefs(a);
                default:
                    return "unknown command: " + a[0];
            }
        }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary> Splits on spaces; "double quotes" keep a path or value with spaces together. </summary>
    static string[] Split(string line)
    {
        var parts = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            if (c == '"') { quoted = !quoted; continue; }
            if (c == ' ' && !quoted) { if (cur.Length > 0) { parts.Add(cur.ToString()); cur.Clear(); } continue; }
            cur.Append(c);
        }
        if (cur.Length > 0) parts.Add(cur.ToString());
        return parts.ToArray();
    }

    public static GameObject Find(string path)
    {
        GameObject go = EngineLoop.FindPath(path);
        if (go == null)
            throw new ArgumentException("no object at " + path);
        return go;
    }

    static object Component(string path, string typeName)
    {
        GameObject go = Find(path);
        if (typeName == "GameObject")
            return go;
        foreach (Component c in go.GetComponents<Component>())
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                if (t.Name == typeName)
                    return c;
        throw new ArgumentException("no " + typeName + " on " + path);
    }

    static string Click(GameObject go)
    {
        if (!go.activeInHierarchy)
            return "inactive: " + go.name;
        var button = go.GetComponent<Button>();
        var toggle = go.GetComponent<Toggle>();
        var handlers = go.GetComponents<MonoBehaviour>();
        var data = new PointerEventData(EventSystem.current) { position = Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) : Vector2.zero };
        bool done = false;
        foreach (var h in handlers.OfType<IPointerDownHandler>()) { h.OnPointerDown(data); done = true; }
        foreach (var h in handlers.OfType<IPointerUpHandler>()) { h.OnPointerUp(data); done = true; }
        foreach (var h in handlers.OfType<IPointerClickHandler>()) { h.OnPointerClick(data); done = true; }
        if (button != null)
        {
            if (!button.interactable || !button.enabled)
                return "not interactable: " + go.name;
            button.onClick.Invoke();
            done = true;
        }
        if (toggle != null && toggle.interactable)
        {
            toggle.isOn = !toggle.isOn;
            done = true;
        }
        EngineLoop.Step();
        return done ? "clicked " + go.name : "nothing to click on " + go.name;
    }

    static string Call(object target, string method, string[] args)
    {
        MethodInfo m = target.GetType().GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null)
            throw new ArgumentException("no method " + method + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        object result = m.Invoke(target, values);
        if (result is IEnumerator routine && target is MonoBehaviour mb)
            mb.StartCoroutine(routine);
        EngineLoop.Step();
        return m.ReturnType == typeof(void) ? "ok" : Format(result);
    }

    static string Set(object target, string member, string value)
    {
        int dot = member.LastIndexOf('.');
        if (dot > 0)
        {
            target = Get(target, member.Substring(0, dot));
            member = member.Substring(dot + 1);
        }
        Type t = target.GetType();
        PropertyInfo p = t.GetProperty(member, All);
        if (p != null && p.CanWrite)
            p.SetValue(target, Convert(value, p.PropertyType));
        else
        {
            FieldInfo f = FindField(t, member) ?? throw new ArgumentException("no member " + member);
            f.SetValue(target, Convert(value, f.FieldType));
        }
        return "ok";
    }

    public static object Get(object target, string path)
    {
        foreach (string member in path.Split('.'))
        {
            if (target == null)
                throw new ArgumentException("null before " + member);
            Type t = target.GetType();
            PropertyInfo p = t.GetProperty(member, All);
            if (p != null && p.GetIndexParameters().Length == 0)
                target = p.GetValue(target);
            else
            {
                FieldInfo f = FindField(t, member);
                if (f != null)
                    target = f.GetValue(target);
                else
                {
                    MethodInfo m = t.GetMethod(member, All, null, Type.EmptyTypes, null);
                    if (m == null)
                        throw new ArgumentException("no member " + member + " on " + t.Name);
                    target = m.Invoke(target, null);
                }
            }
        }
        return target;
    }

    static FieldInfo FindField(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
            if (f != null)
                return f;
        }
        return null;
    }

    static object Convert(string s, Type type)
    {
        if (type == typeof(string)) return s;
        if (type == typeof(float)) return float.Parse(s, Inv);
        if (type == typeof(int)) return int.Parse(s, Inv);
        if (type == typeof(double)) return double.Parse(s, Inv);
        if (type == typeof(long)) return long.Parse(s, Inv);
        if (type == typeof(bool)) return bool.Parse(s);
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(Vector3))
        {
            float[] v = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type == typeof(GameObject)) return Find(s);
        if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type);
        throw new ArgumentException("can't convert '" + s + "' to " + type.Name);
    }

    public static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            case float f: return f.ToString("0.###", Inv);
            case double d: return d.ToString("0.###", Inv);
            case Vector3 v3: return string.Format(Inv, "({0:0.###}, {1:0.###}, {2:0.###})", v3.x, v3.y, v3.z);
            case string s: return s;
            case UnityEngine.Object o: return o.name;
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            default: return System.Convert.ToString(v, Inv);
        }
    }

    /// <summary> Every active UI text with its path: what the screen shows. </summary>
    static string Texts()
    {
        var lines = new List<string>();
        foreach (GameObject go in EngineLoop.AllGameObjects)
        {
            if (!go.activeInHierarchy)
                continue;
            foreach (var t in go.GetComponents<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text))
                    lines.Add(PathOf(go) + ": " + t.text);
            foreach (var t in go.GetComponents<TextMeshProUGUI>())
                if (t.enabled && !string.IsNullOrEmpty(t.text))
                    lines.Add(PathOf(go) + ": " + t.text);
        }
        return string.Join("\n", lines);
    }

    public static string PathOf(GameObject go)
    {
        string path = go.name;
        for (Transform t = go.transform.parent; t != null; t = t.parent)
            path = t.name + "/" + path;
        return path;
    }

    static string Prefs(string[] a)
    {
        string key = a[1];
        if (a.Length > 2)
        {
            string v = a[2];
            if (int.TryParse(v, NumberStyles.Integer, Inv, out int i)) PlayerPrefs.SetInt(key, i);
            else if (v.Contains(".") && float.TryParse(v, NumberStyles.Float, Inv, out float f)) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, v);
            PlayerPrefs.Save();
            return "ok";
        }
        if (!PlayerPrefs.HasKey(key)) return "unset";
        string str = PlayerPrefs.GetString(key, null);
        if (!string.IsNullOrEmpty(str)) return str;
        int n = PlayerPrefs.GetInt(key, int.MinValue);
        if (n != int.MinValue) return n.ToString(Inv);
        return PlayerPrefs.GetFloat(key, 0).ToString("0.###", Inv);
    }
}
