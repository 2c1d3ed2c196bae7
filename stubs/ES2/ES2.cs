// Replacement for Easy Save 2: saves and loads values under tags in binary files in the data folder; built-in types, lists, arrays and user types through ES2Type subclasses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

/// <summary>
/// An identifier is "file", "file?tag=x" or "file&tag=x". A file holds any number of tags:
/// a count, then per tag its name, its length and its bytes. A save without tag uses the tag "".
/// </summary>
public static class ES2
{
    public static void Save<T>(T param, string identifier)
    {
        var writer = new ES2Writer();
        writer.Write(param);
        var (path, tag) = Parse(identifier);
        var tags = ReadFile(path);
        tags[tag ?? ""] = writer.ToArray();
        WriteFile(path, tags);
    }

    public static void Save<T>(List<T> param, string identifier) { Save<List<T>>(param, identifier); }

    /// <summary>Throws when the file or the tag is missing.</summary>
    public static T Load<T>(string identifier)
    {
        var (path, tag) = Parse(identifier);
        if (!File.Exists(path)) throw new FileNotFoundException("ES2: no file for " + identifier, path);
        if (!ReadFile(path).TryGetValue(tag ?? "", out var bytes)) throw new KeyNotFoundException("ES2: no tag '" + tag + "' in " + path);
        return new ES2Reader(bytes).Read<T>();
    }

    public static List<T> LoadList<T>(string identifier) { return Load<List<T>>(identifier); }

    public static bool Exists(string identifier)
    {
        var (path, tag) = Parse(identifier);
        return File.Exists(path) && (tag == null || ReadFile(path).ContainsKey(tag));
    }

    /// <summary>Deletes the file, or with a tag only that tag.</summary>
    public static void Delete(string identifier)
    {
        var (path, tag) = Parse(identifier);
        if (!File.Exists(path)) return;
        if (tag == null)
        {
            File.Delete(path);
            return;
        }
        var tags = ReadFile(path);
        if (tags.Remove(tag)) WriteFile(path, tags);
    }

    static (string path, string tag) Parse(string identifier)
    {
        int i = identifier.IndexOfAny(new[] { '?', '&' });
        if (i < 0) return (Path.Combine(Host.Settings.DataPath, identifier), null);
        string tag = null;
        // Only the tag parameter is read, so parameters such as encrypt or password are ignored
        // and nothing is encrypted, unlike Easy Save 2.
        foreach (var part in identifier.Substring(i + 1).Split('&', '?'))
            if (part.StartsWith("tag=")) tag = part.Substring(4);
        return (Path.Combine(Host.Settings.DataPath, identifier.Substring(0, i)), tag);
    }

    static Dictionary<string, byte[]> ReadFile(string path)
    {
        var tags = new Dictionary<string, byte[]>();
        if (!File.Exists(path)) return tags;
        using (var r = new BinaryReader(File.OpenRead(path)))
            for (int n = r.ReadInt32(); n > 0; n--)
            {
                string name = r.ReadString();
                tags[name] = r.ReadBytes(r.ReadInt32());
            }
        return tags;
    }

    static void WriteFile(string path, Dictionary<string, byte[]> tags)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
        using (var w = new BinaryWriter(File.Create(path)))
        {
            w.Write(tags.Count);
            foreach (var t in tags)
            {
                w.Write(t.Key);
                w.Write(t.Value.Length);
                w.Write(t.Value);
            }
        }
    }
}

/// <summary>Writes and reads a user type; subclasses with a public parameterless constructor are found in every loaded assembly.</summary>
public abstract class ES2Type
{
    internal readonly Type type;
    static readonly Dictionary<Type, ES2Type> known = new Dictionary<Type, ES2Type>();

    public ES2Type(Type type) { this.type = type; }

    public abstract void Write(object data, ES2Writer writer);

    public virtual object Read(ES2Reader reader)
    {
        object c = Activator.CreateInstance(type);
        Read(reader, c);
        return c;
    }

    public virtual void Read(ES2Reader reader, object c) { throw new NotSupportedException("ES2: " + GetType().Name + " does not fill existing objects"); }

    internal static ES2Type For(Type type)
    {
        if (!known.ContainsKey(type))
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic) continue;
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                foreach (var t in types)
                    if (t != null && t.IsSubclassOf(typeof(ES2Type)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var es2Type = (ES2Type)Activator.CreateInstance(t);
                        known[es2Type.type] = es2Type;
                    }
            }
        if (!known.TryGetValue(type, out var found)) throw new NotSupportedException("ES2: no ES2Type for " + type.FullName);
        return found;
    }
}

public class ES2Writer
{
    readonly MemoryStream stream = new MemoryStream();
    readonly BinaryWriter w;

    internal ES2Writer() { w = new BinaryWriter(stream); }

    internal byte[] ToArray() { w.Flush(); return stream.ToArray(); }

    public void Write<T>(T param) { Write(typeof(T), param); }

    void Write(Type type, object value)
    {
        // Only these primitives, strings, arrays and lists are built in. Any other type, even
        // Vector3, needs an ES2Type subclass here, whereas Easy Save 2 handles common Unity types
        // itself.
        if (type == typeof(int)) w.Write((int)value);
        else if (type == typeof(float)) w.Write((float)value);
        else if (type == typeof(double)) w.Write((double)value);
        else if (type == typeof(bool)) w.Write((bool)value);
        else if (type == typeof(long)) w.Write((long)value);
        else if (type == typeof(byte)) w.Write((byte)value);
        else if (type == typeof(string))
        {
            w.Write(value != null);
            if (value != null) w.Write((string)value);
        }
        else if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
        {
            var items = (IList)value;
            var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
            w.Write(items.Count);
            foreach (var item in items) Write(element, item);
        }
        else ES2Type.For(type).Write(value, this);
    }
}

public class ES2Reader
{
    readonly BinaryReader r;

    internal ES2Reader(byte[] bytes) { r = new BinaryReader(new MemoryStream(bytes)); }

    public T Read<T>() { return (T)Read(typeof(T)); }

    object Read(Type type)
    {
        if (type == typeof(int)) return r.ReadInt32();
        if (type == typeof(float)) return r.ReadSingle();
        if (type == typeof(double)) return r.ReadDouble();
        if (type == typeof(bool)) return r.ReadBoolean();
        if (type == typeof(long)) return r.ReadInt64();
        if (type == typeof(byte)) return r.ReadByte();
        if (type == typeof(string)) return r.ReadBoolean() ? r.ReadString() : null;
        if (type.IsArray)
        {
            var array = Array.CreateInstance(type.GetElementType(), r.ReadInt32());
            for (int i = 0; i < array.Length; i++) array.SetValue(Read(type.GetElementType()), i);
            return array;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
        {
            var list = (IList)Activator.CreateInstance(type);
            for (int n = r.ReadInt32(); n > 0; n--) list.Add(Read(type.GetGenericArguments()[0]));
            return list;
        }
        return ES2Type.For(type).Read(this);
    }
}
