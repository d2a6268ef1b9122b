using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the engine's part: builds the level, then runs frames and input from typed commands, one a
/// line, until the input ends.
/// </summary>
public static class Program
{
    private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Main()
    {
        Level.Build();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                Run(line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries));
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).Message);
            }
        }
    }

    private static void Run(string[] words)
    {
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        switch (words[0])
        {
            case "step":
                for (int i = int.Parse(words[1]); i > 0; i--)
                {
                    Engine.Step();
                }
                break;
            case "mouse":
                Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(Number(words[1]), Number(words[2]), 0));
                Input.mousePosition = new Vector3(p.x, p.y, 0);
                break;
            case "down":
            case "up":
                Input.SetMouseButton(words[0] == "down");
                break;
            case "key":
            case "keyup":
                Input.SetKey(Enum.Parse<KeyCode>(words[1]), words[0] == "key");
                break;
            case "orientation":
                Input.deviceOrientation = Enum.Parse<DeviceOrientation>(words[1]);
                break;
            case "add":
                Find(words[1]).AddComponent(TypeNamed(words[2]));
                break;
            case "get":
            case "set":
            case "call":
                Member(words);
                break;
            default:
                throw new ArgumentException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// get, set and call: PATH Type.member[.member…] [values].
    /// </summary>
    private static void Member(string[] words)
    {
        string[] names = words[2].Split('.');
        Type type = TypeNamed(names[0]);
        // Any other class is read through its static members, such as GUI.labels; PATH is not used.
        object target = null;
        if (type == typeof(GameObject))
        {
            target = Find(words[1]);
        }
        else if (typeof(Component).IsAssignableFrom(type))
        {
            target = Find(words[1]).GetComponent(type);
            if (target == null)
            {
                throw new ArgumentException(words[1] + " has no " + names[0]);
            }
        }
        for (int i = 1; i < names.Length - 1; i++)
        {
            target = Read(type, target, names[i]);
            type = target.GetType();
        }
        string last = names[names.Length - 1];
        if (words[0] == "get")
        {
            Console.WriteLine(Format(names.Length == 1 ? target : Read(type, target, last)));
        }
        else if (words[0] == "set")
        {
            Write(type, target, last, words[3]);
        }
        else
        {
            string[] args = words.Skip(3).ToArray();
            MethodInfo m = type.GetMethods().FirstOrDefault(x => x.Name == last && x.GetParameters().Length == args.Length);
            if (m == null)
            {
                throw new ArgumentException("no method " + last + " with " + args.Length + " arguments");
            }
            object[] values = m.GetParameters().Select((x, i) => Parse(args[i], x.ParameterType)).ToArray();
            object result = m.Invoke(target, values);
            if (m.ReturnType != typeof(void))
            {
                Console.WriteLine(Format(result));
            }
        }
    }

    private static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null)
        {
            throw new ArgumentException("no active object " + path);
        }
        return go;
    }

    private static Type TypeNamed(string name)
    {
        foreach (Assembly a in new[] { typeof(GolfBall).Assembly, typeof(GameObject).Assembly })
        {
            Type t = a.GetTypes().FirstOrDefault(x => x.Name == name);
            if (t != null)
            {
                return t;
            }
        }
        throw new ArgumentException("no type " + name);
    }

    private static MemberInfo Lookup(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            MemberInfo m = (MemberInfo)t.GetField(name, Members) ?? t.GetProperty(name, Members);
            if (m != null)
            {
                return m;
            }
        }
        throw new ArgumentException(type.Name + " has no member " + name);
    }

    private static object Read(Type type, object target, string name)
    {
        int index;
        if (target is IList && int.TryParse(name, out index))
        {
            return ((IList)target)[index];
        }
        MemberInfo m = Lookup(type, name);
        return m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target);
    }

    private static void Write(Type type, object target, string name, string text)
    {
        MemberInfo m = Lookup(type, name);
        if (m is FieldInfo)
        {
            ((FieldInfo)m).SetValue(target, Parse(text, ((FieldInfo)m).FieldType));
        }
        else
        {
            ((PropertyInfo)m).SetValue(target, Parse(text, ((PropertyInfo)m).PropertyType));
        }
    }

    private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    private static object Parse(string text, Type type)
    {
        float[] n = type == typeof(Vector2) || type == typeof(Vector3) ? text.Split(',').Select(Number).ToArray() : null;
        if (type == typeof(Vector2))
        {
            return new Vector2(n[0], n[1]);
        }
        if (type == typeof(Vector3))
        {
            return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
        }
        if (type == typeof(bool))
        {
            return bool.Parse(text);
        }
        if (type.IsEnum)
        {
            return Enum.Parse(type, text);
        }
        if (type == typeof(string))
        {
            return text;
        }
        if (type == typeof(GameObject))
        {
            return Find(text);
        }
        if (typeof(Component).IsAssignableFrom(type))
        {
            return Find(text).GetComponent(type);
        }
        return Convert.ChangeType(Number(text), type, CultureInfo.InvariantCulture);
    }

    private static string Format(object value)
    {
        if (value is UnityEngine.Object)
        {
            return (UnityEngine.Object)value ? ((UnityEngine.Object)value).name : "null";
        }
        if (value == null)
        {
            return "null";
        }
        if (value is float)
        {
            return ((float)value).ToString("0.#####", CultureInfo.InvariantCulture);
        }
        if (value is bool)
        {
            return (bool)value ? "true" : "false";
        }
        if (value is Vector2)
        {
            Vector2 v = (Vector2)value;
            return Format(v.x) + ", " + Format(v.y);
        }
        if (value is Vector3)
        {
            Vector3 v = (Vector3)value;
            return Format(v.x) + ", " + Format(v.y) + ", " + Format(v.z);
        }
        if (value is Color)
        {
            Color c = (Color)value;
            return Format(c.r) + ", " + Format(c.g) + ", " + Format(c.b) + ", " + Format(c.a);
        }
        if (value is IEnumerable && !(value is string))
        {
            return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format)) + "]";
        }
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}
