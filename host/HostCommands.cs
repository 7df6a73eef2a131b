/*
 * Runs one typed host command and returns a one-line reply. Run splits the line, dispatches on the
 * first word and turns any exception into an "error:" reply. The input commands feed Input and
 * EngineLoop and advance frames. The UI gestures build PointerEventData and fire EventSystem
 * handlers on the found object. call, set and get reach game objects, components or a static class
 * of the game's assembly through reflection: arguments pass through Convert, and results are
 * printed by Format.
 */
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
    /// <summary>
    /// Reflection reaches public and private members, both instance and static, so call, set and
    /// get can touch any member a component declares.
    /// </summary>
    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
    /// <summary>
    /// Every number is parsed and printed with the invariant culture, so "0.5" means the same
    /// whatever the machine's locale.
    /// </summary>
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    /// <summary>
    /// Never throws: a bad or short line comes back as text. An empty line gives an empty array,
    /// and a[0] then fails inside the try as "error: IndexOutOfRangeException".
    /// </summary>
    public static string Run(string line)
    {
        string[] a = Split(line);
        try
        {
            switch (a[0])
            {
                case "wait":
                    // Advances the engine by the given seconds, then reports the game clock, e.g.
                    // "wait 1.5" could answer "t=3.50".
                    EngineLoop.Run(float.Parse(a[1], Inv));
                    return "t=" + Time.time.ToString("0.00", Inv);
                case "key":
                    // The key name is matched case-insensitively against KeyCode. One frame is
                    // stepped so that scripts reading input in Update see the press.
                    Input.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
                    EngineLoop.Step();
                    return "ok";
                case "axis":
                    // axis, mouse and tilt step no frame; the new input is seen at the next
                    // command that advances time, such as wait.
                    Input.SetAxis(a[1], float.Parse(a[2], Inv));
                    return "ok";
                case "mouse":
                    Input.SetMouseButton(int.Parse(a[1], Inv), a[2] == "down");
                    return "ok";
                case "tilt":
                    Input.acceleration = new Vector3(float.Parse(a[1], Inv), float.Parse(a[2], Inv), float.Parse(a[3], Inv));
                    return "ok";
                case "click":
                    // A screen point is used only when both x and y are given. "click Play 10" has
                    // three words and falls back to where the object shows.
                    return Click(Find(a[1]), a.Length > 3 ? new Vector2(float.Parse(a[2], Inv), float.Parse(a[3], Inv)) : (Vector2?)null);
                case "drag":
                    return Drag(Find(a[1]), new Vector2(float.Parse(a[2], Inv), float.Parse(a[3], Inv)), new Vector2(float.Parse(a[4], Inv), float.Parse(a[5], Inv)));
                case "scroll":
                    return Scroll(Find(a[1]), float.Parse(a[2], Inv));
                case "call":
                    // call and set go through Changeable; get does not, so the services' state can
                    // still be read.
                    return Call(Changeable(Component(a[1], a[2])), a[3], a.Skip(4).ToArray());
                case "set":
                    return Set(Changeable(Component(a[1], a[2])), a[3], a[4]);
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
            // Methods run through MethodInfo.Invoke wrap their exceptions, so the inner one is
            // reported, and the reply names the game's own error.
            if (e is TargetInvocationException && e.InnerException != null)
                e = e.InnerException;
            return "error: " + e.GetType().Name + ": " + e.Message;
        }
    }

    /// <summary> Splits on spaces; "double quotes" keep a path or value with spaces together. </summary>
    static string[] Split(string line)
    {
        // Example: `set "Canvas/Main Menu" Text text "Hi there"` gives set, Canvas/Main Menu,
        // Text, text and Hi there. Quotes are dropped, and runs of spaces make no empty parts.
        var parts = new List<string>();
        var cur = new StringBuilder();
        bool quoted = false;
        foreach (char c in line.Trim())
        {
            // A quote only flips the mode and is never kept, so "" alone adds nothing.
            if (c == '"') { quoted = !quoted; continue; }
            if (c == ' ' && !quoted) { if (cur.Length > 0) { parts.Add(cur.ToString()); cur.Clear(); } continue; }
            cur.Append(c);
        }
        if (cur.Length > 0) parts.Add(cur.ToString());
        return parts.ToArray();
    }

    /// <summary>
    /// Paths are resolved by EngineLoop.FindPath; a miss throws, which Run turns into "error:
    /// ArgumentException: no object at ...".
    /// </summary>
    public static GameObject Find(string path)
    {
        GameObject go = EngineLoop.FindPath(path);
        if (go == null)
            throw new ArgumentException("no object at " + path);
        return go;
    }

    /// <summary> The component typeName on the object at path; with path "-", the game's static class typeName. </summary>
    static object Component(string path, string typeName)
    {
        // Assembly.GetType needs the full type name, including any namespace; only types in
        // GameManager's assembly are searched.
        if (path == "-")
            return typeof(GameManager).Assembly.GetType(typeName) ?? throw new ArgumentException("no class " + typeName);
        GameObject go = Find(path);
        if (typeName == "GameObject")
            return go;
        // Each component's class and its base classes are compared by simple name, so a base class
        // name matches the first component deriving from it, in GetComponents order.
        foreach (Component c in go.GetComponents<Component>())
            for (Type t = c.GetType(); t != null; t = t.BaseType)
                if (t.Name == typeName)
                    return c;
        throw new ArgumentException("no " + typeName + " on " + path);
    }

    /// <summary> The target of call or set, unless it is on the object of the studio SDK's services (billing, wallet, ads...): not the player's to change. </summary>
    static object Changeable(object target)
    {
        // A static class (a Type) is neither a GameObject nor a Component, so it always passes.
        GameObject go = target as GameObject ?? (target as Component)?.gameObject;
        if (go != null && go.GetComponent<TGBilling>() != null)
            throw new ArgumentException("the TGTools services can't be called or set");
        return target;
    }

    /// <summary> A press and release on the object at PATH, at screen point at (default: where the object shows). </summary>
    static string Click(GameObject go, Vector2? at)
    {
        if (!go.activeInHierarchy)
            return "inactive: " + go.name;
        var selectable = go.GetComponent<Selectable>();
        // A disabled or non-interactable Selectable returns before any event is sent, as a real
        // tap would do nothing.
        if (selectable != null && (!selectable.interactable || !selectable.enabled))
            return "not interactable: " + go.name;
        var data = Pointer(go, at);
        // ExecuteEvents.Execute acts on this object only and does not bubble to parents, so the
        // path must name the object holding the handler. done is true if any of the three events
        // found one.
        bool done = ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        done |= ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        done |= ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
        EngineLoop.Step();
        return done ? "clicked " + go.name : "nothing to click on " + go.name;
    }

    /// <summary> A finger pressed at from, moved to to over ten frames, and lifted there. </summary>
    static string Drag(GameObject go, Vector2 from, Vector2 to)
    {
        if (!go.activeInHierarchy)
            return "inactive: " + go.name;
        var data = Pointer(go, from);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
        EngineLoop.Step();
        // i/10 runs from 0.1 to 1.0, so the last drag event lands exactly on to. With the press
        // and the release, a drag takes twelve frames in all.
        for (int i = 1; i <= 10; i++)
        {
            data.position = Vector2.Lerp(from, to, i / 10f);
            ExecuteEvents.Execute(go, data, ExecuteEvents.dragHandler);
            EngineLoop.Step();
        }
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
        EngineLoop.Step();
        return "dragged " + go.name;
    }

    /// <summary> The pointer over the object at PATH while the mouse wheel turns by delta for one frame. </summary>
    static string Scroll(GameObject go, float delta)
    {
        // The scroll delta is held for one frame between enter and exit, then a second frame lets
        // the exit take effect.
        var data = Pointer(go, null);
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerEnterHandler);
        Input.SetMouseScroll(new Vector2(0, delta));
        EngineLoop.Step();
        ExecuteEvents.Execute(go, data, ExecuteEvents.pointerExitHandler);
        EngineLoop.Step();
        return "scrolled " + go.name;
    }

    /// <summary> Pointer data at a screen point; by default where the object shows (UI: its rect's pivot; else through the main camera). </summary>
    static PointerEventData Pointer(GameObject go, Vector2? at)
    {
        // A RectTransform's world position is used directly as a screen point. Other objects are
        // projected through Camera.main, or fall back to (0,0) without one.
        Vector2 position = at ?? (go.transform is RectTransform ? (Vector2)go.transform.position
            : Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(go.transform.position) : Vector2.zero);
        return new PointerEventData(EventSystem.current) { position = position };
    }

    static string Call(object target, string method, string[] args)
    {
        Type type = target as Type ?? target.GetType();
        // The first method of that name whose required parameters are no more than the arguments
        // given, and whose parameters are at least as many, is used. Overloads with the same count
        // are picked in GetMethods order.
        MethodInfo m = type.GetMethods(All).FirstOrDefault(x => x.Name == method && x.GetParameters().Count(p => !p.IsOptional) <= args.Length && x.GetParameters().Length >= args.Length);
        if (m == null)
            throw new ArgumentException("no method " + method + " taking " + args.Length + " argument(s)");
        ParameterInfo[] ps = m.GetParameters();
        object[] values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
            values[i] = i < args.Length ? Convert(args[i], ps[i].ParameterType) : ps[i].DefaultValue;
        object result = m.Invoke(target is Type ? null : target, values);
        // A returned IEnumerator is only started as a coroutine on a MonoBehaviour target; for a
        // static call it is printed instead.
        if (result is IEnumerator routine && target is MonoBehaviour mb)
            mb.StartCoroutine(routine);
        EngineLoop.Step();
        return m.ReturnType == typeof(void) ? "ok" : Format(result);
    }

    static string Set(object target, string member, string value)
    {
        // "a.b.c" reads a.b with Get and sets c on it. A leading dot (dot 0) is not taken as a
        // path.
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
            // FindField also searches base classes, so private fields a base class declares can be
            // set.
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
            // an index reads an element of an array or list, e.g. "gearDown.0.audioSource"
            if (target is IList list && int.TryParse(member, NumberStyles.Integer, Inv, out int index))
            {
                // The index is not checked, so one past the end fails with the list's own
                // exception, reported as an error.
                target = list[index];
                continue;
            }
            // a Type (path "-") reads the class's static members
            Type t = target as Type ?? target.GetType();
            object instance = target is Type ? null : target;
            // Indexer properties are skipped, since they can't be read without an index.
            PropertyInfo p = t.GetProperty(member, All);
            if (p != null && p.GetIndexParameters().Length == 0)
                target = p.GetValue(instance);
            else
            {
                FieldInfo f = FindField(t, member);
                if (f != null)
                    target = f.GetValue(instance);
                else
                {
                    // Only a method with no parameters is taken, so a path step can be a
                    // getter-like call such as GetSpeed.
                    MethodInfo m = t.GetMethod(member, All, null, Type.EmptyTypes, null);
                    if (m == null)
                        throw new ArgumentException("no member " + member + " on " + t.Name);
                    target = m.Invoke(instance, null);
                }
            }
        }
        return target;
    }

    static FieldInfo FindField(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            // Type.GetField doesn't return private fields declared on a base class, so each class
            // in the chain is asked for its own declared fields.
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
        // bool.Parse accepts "true" or "True" but not "1".
        if (type == typeof(bool)) return bool.Parse(s);
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(Vector3))
        {
            float[] v = s.Split(',').Select(x => float.Parse(x, Inv)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            // "1,2,3"; structs "a,b;c,d" or as printed, "[(a, b), (c, d)]"
            Type e = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(e));
            // Example for a struct list: "[(1, 2), (3, 4)]" becomes "1, 2;3, 4" and splits on ';'
            // into "1, 2" and "3, 4". Each item is then filled field by field.
            s = s.Trim('[', ']').Replace("), (", ";").Replace("(", "").Replace(")", "");
            // Structs split on ';' because their own fields use ','; primitives, strings and enums
            // split on ','. Empty entries are dropped, so "" gives an empty list.
            foreach (string item in s.Split(e.IsValueType && !e.IsPrimitive ? ';' : ',', StringSplitOptions.RemoveEmptyEntries))
                list.Add(Convert(item, e));
            if (!type.IsArray) return list;
            Array array = Array.CreateInstance(e, list.Count);
            list.CopyTo(array, 0);
            return array;
        }
        if (type.IsValueType && !type.IsPrimitive)
        {
            // a struct by its public fields in order: "1,2,0"
            object o = Activator.CreateInstance(type);
            FieldInfo[] fs = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
            string[] v = s.Split(',');
            // Fields are filled in the order GetFields returns them; missing values keep their
            // defaults, e.g. "1,2" on a three-field struct leaves the third at zero.
            for (int i = 0; i < fs.Length && i < v.Length; i++)
                fs[i].SetValue(o, Convert(v[i], fs[i].FieldType));
            return o;
        }
        if (type == typeof(GameObject)) return Find(s);
        // A component is given by the path of its object; if the object has none of that type the
        // result is null.
        if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type);
        throw new ArgumentException("can't convert '" + s + "' to " + type.Name);
    }

    public static string Format(object v)
    {
        switch (v)
        {
            case null: return "null";
            // Up to three decimals with trailing zeros dropped: 1.23456 prints "1.235", 2 prints
            // "2".
            case float f: return f.ToString("0.###", Inv);
            case double d: return d.ToString("0.###", Inv);
            case Vector3 v3: return string.Format(Inv, "({0:0.###}, {1:0.###}, {2:0.###})", v3.x, v3.y, v3.z);
            // string comes before IEnumerable so a string isn't printed as a list of characters.
            // UnityEngine.Object comes first too, so a Transform, which is enumerable, prints its
            // name.
            case string s: return s;
            case UnityEngine.Object o: return o.name;
            case IEnumerable e: return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
            // Enums fall through to default, which prints their name.
            case object o when o.GetType().Assembly == typeof(GameManager).Assembly && !o.GetType().IsEnum
                && (o.GetType().IsValueType || o.GetType().IsSerializable):
                // the game's plain data (structs, [Serializable] classes) by their public fields in order
                return "(" + string.Join(", ", o.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => Format(f.GetValue(o)))) + ")";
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
            Canvas canvas = null;
            // Only the nearest Canvas above the object is checked; an enabled canvas inside a
            // disabled one still counts.
            for (Transform t = go.transform; t != null && canvas == null; t = t.parent)
                canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
                continue;  // a disabled canvas shows nothing
            foreach (var t in go.GetComponents<Text>())
                if (t.enabled && !string.IsNullOrEmpty(t.text))
                    lines.Add(PathOf(go) + ": " + t.text);
            foreach (var t in go.GetComponents<TextMeshProUGUI>())
                if (t.enabled && !string.IsNullOrEmpty(t.text))
                    lines.Add(PathOf(go) + ": " + t.text);
        }
        // Immediate-mode labels are listed after the UI texts, prefixed "GUI:", without a path.
        foreach (GUI.DrawnLabel label in GUI.labels)
            lines.Add("GUI: " + label.text);
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Names are joined from the root down, e.g. "Canvas/Menu/Play"; the same path format is what
    /// Find takes.
    /// </summary>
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
            // "3" is stored as an int and "1.5" as a float; a value with no dot that isn't an
            // integer, such as "1e5" or "abc", is stored as a string.
            if (int.TryParse(v, NumberStyles.Integer, Inv, out int i)) PlayerPrefs.SetInt(key, i);
            else if (v.Contains(".") && float.TryParse(v, NumberStyles.Float, Inv, out float f)) PlayerPrefs.SetFloat(key, f);
            else PlayerPrefs.SetString(key, v);
            PlayerPrefs.Save();
            return "ok";
        }
        if (!PlayerPrefs.HasKey(key)) return "unset";
        // Reading tries a non-empty string, then an int (int.MinValue marks "not an int"), then a
        // float.
        string str = PlayerPrefs.GetString(key, null);
        if (!string.IsNullOrEmpty(str)) return str;
        int n = PlayerPrefs.GetInt(key, int.MinValue);
        if (n != int.MinValue) return n.ToString(Inv);
        return PlayerPrefs.GetFloat(key, 0).ToString("0.###", Inv);
    }
}
