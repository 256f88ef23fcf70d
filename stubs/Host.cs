// Stand-in for the host program: its plug-in interfaces, and in NodeHost its part in running a node.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VVVV.PluginInterfaces.V2;

public class PluginInfoAttribute : Attribute
{
    public string Name, Category, Version, Help, Tags;
}

public class InputAttribute(string name) : Attribute
{
    public string Name = name;
    public bool AutoValidate = true;
    public double DefaultValue;
}

public class OutputAttribute(string name) : Attribute
{
    public string Name = name;
}

public interface IPluginEvaluate
{
    void Evaluate(int SpreadMax);
}

public interface ISpread<T>
{
    T this[int slice] { get; set; }
    void Sync();
}

public interface IDiffSpread<T> : ISpread<T>
{
    bool IsChanged { get; }
}

public abstract class Spread
{
    public abstract int SliceCount { get; }
    public abstract void Sync();
}

public class Spread<T> : Spread, IDiffSpread<T>
{
    T[] hostSlices, slices;

    public Spread(object first) { hostSlices = slices = [first is T value ? value : default]; }

    public T this[int slice] { get => slices[slice % slices.Length]; set => slices[slice % slices.Length] = value; }
    public bool IsChanged { get; private set; }
    public override int SliceCount => hostSlices.Length;

    public void Set(T[] values) => hostSlices = values;

    public override void Sync()
    {
        IsChanged = !slices.SequenceEqual(hostSlices);
        slices = hostSlices;
    }
}

public class NodeHost
{
    readonly IPluginEvaluate node;
    readonly Dictionary<string, Spread> pins = [];
    readonly List<(Spread Spread, bool AutoValidate)> inputs = [];

    public NodeHost(IPluginEvaluate node)
    {
        this.node = node;
        for (var type = node.GetType(); type != null; type = type.BaseType)
            foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                var input = field.GetCustomAttribute<InputAttribute>();
                var name = input?.Name ?? field.GetCustomAttribute<OutputAttribute>()?.Name;
                if (name == null) continue;
                var sliceType = field.FieldType.GetGenericArguments()[0];
                var first = input != null && sliceType.IsPrimitive ? Convert.ChangeType(input.DefaultValue, sliceType) : null;
                var spread = (Spread)Activator.CreateInstance(typeof(Spread<>).MakeGenericType(sliceType), first);
                field.SetValue(node, spread);
                pins[name] = spread;
                if (input != null) inputs.Add((spread, input.AutoValidate));
            }
    }

    public void Set<T>(string pin, params T[] slices) => ((Spread<T>)pins[pin]).Set(slices);

    public ISpread<T> Get<T>(string pin) => (ISpread<T>)pins[pin];

    public void Evaluate()
    {
        foreach (var input in inputs.Where(i => i.AutoValidate)) input.Spread.Sync();
        node.Evaluate(inputs.Max(i => i.Spread.SliceCount));
    }
}
