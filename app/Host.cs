// The host's part: the user's actions, one command a line (call, set, get, key, wait, walk,
// trigger), as the engine's input and event system would deliver them.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// DeclaredOnly limits each lookup to members declared on that exact type; Member climbs
    /// BaseType itself, so private fields of base classes are found too, and the most derived
    /// declaration wins.
    /// </summary>
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    /// <summary>Runs one command; returns what it prints, or null.</summary>
    public static string Execute(string line)
    {
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
            return null;
        // At most three words: the command, its target, and the rest with its inner spaces kept,
        // so "set T.f a b" gives the argument "a b".
        string[] words = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 2 ? words[2] : null;
        switch (words[0])
        {
            case "call":
                return Call(words[1], argument);
            case "set":
                // With no value the member gets the empty string, which only a string member
                // accepts; for other types Convert fails to parse it, and Program prints the
                // error.
                Resolve(words[1], out object owner, out string member);
                Assign(owner, member, argument ?? string.Empty);
                return null;
            case "get":
                return Format(Value(words[1]));
            case "key":
                KeyCode key = Enum.Parse<KeyCode>(words[1]);
                // The key stays down for the given seconds, or one frame step by default, so
                // scripts polling it see it held on every frame Run performs before it is
                // released.
                Engine.SetKey(key, true);
                Engine.Run(argument == null ? Engine.frameStep : Number(argument));
                Engine.SetKey(key, false);
                return null;
            case "wait":
                Engine.Run(Number(words[1]));
                return null;
            case "walk":
                Walk(Vector(words[1]), Number(argument));
                return null;
            case "trigger":
                // Any word other than down releases the trigger; the press or release is seen
                // during exactly one frame, since EndFrame clears it right after.
                SteamVR_Controller.SetTrigger(words[1] == "down", argument == null ? Vector3.zero : Vector(argument));
                Engine.Frame();
                SteamVR_Controller.EndFrame();
                return null;
        }
        throw new ArgumentException("unknown command: " + words[0]);
    }

    /// <summary>
    /// Invariant culture: "0.5" parses the same on any machine, and a comma is never a decimal
    /// mark, which Vector relies on.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    static Vector3 Vector(string text)
    {
        // Three comma-separated numbers, as in "1,0.8,2"; fewer make the index throw, and extra
        // ones are ignored.
        float[] v = text.Split(',').Select(Number).ToArray();
        return new Vector3(v[0], v[1], v[2]);
    }

    /// <summary>Moves the head in a straight line, as headset tracking does, one step a frame.</summary>
    static void Walk(Vector3 target, float seconds)
    {
        Vector3 start = SceneBuilder.head.localPosition;
        // The frame count is rounded and is at least one: with a step of 0.02, 1 second gives 50
        // frames, and 0 seconds gives a single frame that jumps straight to the target.
        int frames = Math.Max(1, (int)Math.Round(seconds / Engine.frameStep));
        for (int i = 1; i <= frames && !Engine.quitRequested; i++)
        {
            // Measured from the captured start, i/frames reaches 1 on the last frame, so the head
            // ends exactly at target unless a quit stops the loop.
            SceneBuilder.head.localPosition = start + (target - start) * ((float)i / frames);
            Engine.Frame();
        }
    }

    /// <summary>The scene's first component of that type name (the Menu object's when it has one), or with Type[i] its i-th, in scene order.</summary>
    static Component Find(string typeName)
    {
        // "Courbe[1]" splits into Courbe, 1 and an empty string, so the second match is taken;
        // type names are compared without namespace, and an index past the last match gives null
        // and the exception below.
        string[] parts = typeName.Split('[', ']');
        return Engine.sceneObjects.SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == parts[0])
            .ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) : 0)
            ?? throw new ArgumentException("no component " + typeName + " in the scene");
    }

    static string Call(string target, string argument)
    {
        // The target must read Type.Method; without a dot IndexOf gives -1 and Substring throws.
        int dot = target.IndexOf('.');
        Component component = Find(target.Substring(0, dot));
        string name = target.Substring(dot + 1);
        // Chooses by name and parameter count only (none without an argument, one with it); among
        // same-count overloads reflection's first wins, and no match makes First throw.
        MethodInfo method = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .First(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
        object result = null;
        try
        {
            // An exception thrown inside the called method arrives wrapped, is logged and is not
            // rethrown, so the frame below still runs.
            result = method.Invoke(component, argument == null ? null : new[] { Convert(argument, method.GetParameters()[0].ParameterType) });
            // A returned enumerator is started as a coroutine, which requires the component to be
            // a MonoBehaviour.
            if (result is IEnumerator routine)
                ((MonoBehaviour)component).StartCoroutine(routine);
        }
        catch (TargetInvocationException e)
        {
            Engine.Log(e);
        }
        // A click is handled within a frame, which then runs to its end.
        Engine.Frame();
        // Void methods and started coroutines print nothing; any other result is printed, a null
        // one as "null".
        return method.ReturnType == typeof(void) || result is IEnumerator ? null : Format(result);
    }

    /// <summary>The value at the end of a dotted path, as get prints it.</summary>
    public static object Value(string path)
    {
        Resolve(path, out object owner, out string member);
        return Read(owner, member);
    }

    /// <summary>Walks a dotted path (with [i] indexes) down to the owner of its last member.</summary>
    static void Resolve(string path, out object owner, out string member)
    {
        // For "ViewOption.sensiBarre.value" the owner becomes the sensiBarre object and the member
        // is "value"; middle parts may carry indexes, which Read applies.
        string[] parts = path.Split('.');
        owner = Find(parts[0]);
        for (int i = 1; i < parts.Length - 1; i++)
            owner = Read(owner, parts[i]);
        member = parts[parts.Length - 1];
    }

    static object Read(object owner, string member)
    {
        // "m[1][k]" splits into m, 1, empty, k, empty, so indexes sit at odd positions; a list
        // takes each one as an integer, and anything else must be a dictionary keyed by the raw
        // text.
        string[] parts = member.Split('[', ']');
        Member(owner.GetType(), parts[0], out FieldInfo field, out PropertyInfo property);
        // Member throws when neither exists, so one of the two is set here.
        object value = field != null ? field.GetValue(owner) : property.GetValue(owner);
        for (int i = 1; i < parts.Length; i += 2)
            value = value is IList list ? list[int.Parse(parts[i])] : ((IDictionary)value)[parts[i]];
        return value;
    }

    static void Assign(object owner, string member, string text)
    {
        // Only the last index is assigned; earlier ones are resolved by reading the prefix, and
        // the element type comes from the array or from the list's first generic argument.
        if (member.EndsWith("]"))
        {
            int open = member.LastIndexOf('[');
            IList list = (IList)Read(owner, member.Substring(0, open));
            int index = int.Parse(member.Substring(open + 1, member.Length - open - 2));
            list[index] = Convert(text, list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0]);
            return;
        }
        Member(owner.GetType(), member, out FieldInfo field, out PropertyInfo property);
        if (field != null)
            field.SetValue(owner, Convert(text, field.FieldType));
        else
            property.SetValue(owner, Convert(text, property.PropertyType));
    }

    static bool Member(Type type, string name, out FieldInfo field, out PropertyInfo property)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            field = t.GetField(name, Members);
            // A field shadows a property of the same name on the same level, and a derived level
            // wins over its bases.
            property = field == null ? t.GetProperty(name, Members) : null;
            if (field != null || property != null)
                return true;
        }
        throw new ArgumentException("no member " + name + " in " + type.Name);
    }

    static object Convert(string text, Type type)
    {
        if (type == typeof(string))
            return text;
        if (type == typeof(Vector3))
            return Vector(text);
        if (type.IsEnum)
            return Enum.Parse(type, text);
        if (type == typeof(bool))
            return bool.Parse(text);
        // Any other type is parsed as a double first, so "3" reaches an int; ChangeType rounds
        // half to even, giving 2 for "2.5" and 3 for "2.7".
        return System.Convert.ChangeType(double.Parse(text, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Invariant output, so get prints 0.5 and never a locale's 0,5.
    /// </summary>
    static string Format(object value) => value == null ? "null" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
}
