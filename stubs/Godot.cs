// Stand-in for the Godot engine's C# API: only the members that the mod and its host call. There is
// no engine here, so no frame loop and no sound device: a freed node is gone at once, a tween
// applies each step as it is added, and an audio player writes a line when it starts or stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Godot;

public class GodotObject
{
    internal bool _freed;

    public static bool IsInstanceValid(GodotObject? instance)
    {
        return instance != null && !instance._freed;
    }

    /// <summary>Sets a property by its engine name, such as "volume_db" for VolumeDb.</summary>
    public void Set(string property, double value)
    {
        // Unlike Godot, which leaves an unknown property unset, this throws when no C# property
        // matches the converted name.
        var target = GetType().GetProperty(string.Concat(property.Split('_').Select(w => char.ToUpperInvariant(w[0]) + w[1..])))!;
        target.SetValue(this, Convert.ChangeType(value, target.PropertyType));
    }
}

public class Node : GodotObject
{
    private readonly List<Node> _children = new List<Node>();
    private Node? _parent;

    public Node()
    {
        Name = GetType().Name;
    }

    public string Name { get; set; }

    public Node? GetParent()
    {
        return _parent;
    }

    public IReadOnlyList<Node> GetChildren()
    {
        return _children;
    }

    public Node? GetNodeOrNull(string name)
    {
        // Only a direct child with this exact name is found; Godot's GetNodeOrNull resolves a
        // whole path such as "A/B".
        return _children.Find(child => child.Name == name);
    }

    public void AddChild(Node node)
    {
        if (node._parent != null)
        {
            // Godot reports this as an engine error and returns, while the stub throws.
            throw new InvalidOperationException("Can't add child '" + node.Name + "': it already has a parent.");
        }

        node._parent = this;
        _children.Add(node);
    }

    public void RemoveChild(Node node)
    {
        if (_children.Remove(node))
        {
            node._parent = null;
        }
    }

    /// <summary>Frees the node and what hangs under it at once: there is no frame to wait for.</summary>
    public void QueueFree()
    {
        _parent?.RemoveChild(this);
        Free(this);
    }

    public Tween CreateTween()
    {
        return new Tween();
    }

    public override string ToString()
    {
        return Name;
    }

    private static void Free(Node node)
    {
        foreach (Node child in node._children)
        {
            Free(child);
        }

        node._freed = true;
    }
}

public class SceneTree : GodotObject
{
    public Node Root { get; } = new Node { Name = "root" };
}

public static class Engine
{
    private static readonly SceneTree _mainLoop = new SceneTree();

    public static SceneTree GetMainLoop()
    {
        return _mainLoop;
    }
}

public sealed class StringName
{
    private readonly string _name;

    public StringName(string name)
    {
        _name = name;
    }

    public override string ToString()
    {
        return _name;
    }
}

public readonly struct Callable
{
    private readonly Action _action;

    private Callable(Action action)
    {
        _action = action;
    }

    public static Callable From(Action action)
    {
        return new Callable(action);
    }

    public void Call()
    {
        _action();
    }
}

public class Tween : GodotObject
{
    public enum EaseType { In }

    public enum TransitionType { Sine }

    private bool _killed;

    /// <summary>
    /// Ease and transition are ignored here, whereas Godot uses them to shape each step over its
    /// duration.
    /// </summary>
    public Tween SetEase(EaseType ease)
    {
        return this;
    }

    public Tween SetTrans(TransitionType trans)
    {
        return this;
    }

    public void Kill()
    {
        _killed = true;
    }

    public void TweenProperty(GodotObject target, string property, double finalValue, double duration)
    {
        if (!_killed)
        {
            target.Set(property, finalValue);
        }
    }

    public void TweenCallback(Callable callback)
    {
        if (!_killed)
        {
            callback.Call();
        }
    }
}

public class Resource : GodotObject
{
    public string ResourcePath { get; set; } = "";
}

public class AudioStream : Resource
{
}

public class AudioStreamPlayer : Node
{
    public AudioStream? Stream { get; set; }
    public float VolumeLinear { get; set; } = 1f;
    public StringName Bus { get; set; } = new StringName("Master");
    public bool Playing { get; private set; }

    public float VolumeDb
    {
        get => 20f * MathF.Log10(VolumeLinear);
        set => VolumeLinear = MathF.Pow(10f, value / 20f);
    }

    public void Play()
    {
        Playing = true;
        Console.WriteLine("[Godot] play " + Stream?.ResourcePath + " volume=" + VolumeLinear + " bus=" + Bus + " parent=" + GetParent());
    }

    public void Stop()
    {
        if (Playing)
        {
            Console.WriteLine("[Godot] stop " + Stream?.ResourcePath);
        }

        Playing = false;
    }
}

public static class ResourceLoader
{
    public enum CacheMode { Reuse }

    private static readonly Dictionary<string, Resource> _cache = new Dictionary<string, Resource>();

    public static bool Exists(string path)
    {
        return File.Exists(ProjectSettings.GlobalizePath(path));
    }

    /// <summary>Loads a file once and reuses it; a sound file loads as an AudioStream.</summary>
    public static T Load<T>(string path, string? typeHint, CacheMode cacheMode) where T : Resource
    {
        // The type hint and cache mode are ignored and entries are never dropped, so a file keeps
        // loading after it is deleted. Godot keeps a resource cached only while it is still
        // referenced.
        if (!_cache.TryGetValue(path, out Resource? resource))
        {
            if (!Exists(path))
            {
                // Godot's Load prints an error and returns null for a missing file, while the stub
                // throws.
                throw new FileNotFoundException("Cannot open file.", path);
            }

            resource = Path.GetExtension(path) is ".ogg" or ".wav" or ".mp3" ? new AudioStream() : new Resource();
            resource.ResourcePath = path;
            _cache[path] = resource;
        }

        return (T)resource;
    }
}

public static class ProjectSettings
{
    /// <summary>res:// is the running program's folder and user:// the user data folder.</summary>
    public static string GlobalizePath(string path)
    {
        if (path.StartsWith("res://", StringComparison.Ordinal))
        {
            return Path.Combine(AppContext.BaseDirectory, path.Substring("res://".Length));
        }

        return path.StartsWith("user://", StringComparison.Ordinal) ? Path.Combine(OS.GetUserDataDir(), path.Substring("user://".Length)) : path;
    }
}

public static class OS
{
    public static string GetUserDataDir()
    {
        string data = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.DoNotVerify);
        return Path.Combine(data, "godot", "app_userdata", "HostGame");
    }
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max)
    {
        return value < min ? min : value > max ? max : value;
    }
}

public class Control : Node
{
}

public class VBoxContainer : Control
{
}

public class Label : Control
{
    public string Text { get; set; } = "";
}

public class HSlider : Control
{
    private double _value;

    public event Action<double>? ValueChanged;
    public event Action<bool>? DragEnded;

    public double MinValue { get; set; }
    public double MaxValue { get; set; } = 100;
    public double Step { get; set; } = 1;

    /// <summary>Kept between the limits and on a step; a change emits ValueChanged.</summary>
    public double Value
    {
        get => _value;
        set
        {
            double next = Math.Clamp(value, MinValue, MaxValue);
            if (Step > 0)
            {
                next = Math.Clamp(Math.Round((next - MinValue) / Step) * Step + MinValue, MinValue, MaxValue);
            }

            if (next != _value)
            {
                _value = next;
                ValueChanged?.Invoke(next);
            }
        }
    }

    /// <summary>What the engine does when a user drags the grabber to a value and lets go.</summary>
    public void Drag(double value)
    {
        double before = _value;
        Value = value;
        DragEnded?.Invoke(_value != before);
    }
}
