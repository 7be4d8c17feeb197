using System.Collections;
using System.Reflection;

namespace UISupportGeneric.UI;

/// <summary>
/// A method drawn as a button, with an input per parameter and its result or error.
/// </summary>
public class MethodUISupport : Element
{
    private readonly ClassInfo owner;
    private readonly MethodInfo method;
    private readonly object?[] arguments;

    public MethodUISupport(ClassInfo owner, MethodInfo method)
    {
        this.owner = owner;
        this.method = method;
        Describe(method, method.Name);
        var parameters = method.GetParameters();
        arguments = parameters.Select(p => p.HasDefaultValue ? p.DefaultValue
            : p.ParameterType.IsValueType ? Activator.CreateInstance(p.ParameterType) : null).ToArray();
        Parameters = parameters.Select((p, i) => (EditableUIMember)new ArrayElementPrimitiveUI(arguments, i, p.ParameterType, p, p.Name!, false)).ToList();
    }

    public List<EditableUIMember> Parameters { get; }
    public bool Successful { get; private set; } = true;

    /// <summary>
    /// True after an Execute that failed or returned a value.
    /// </summary>
    public bool ShowResult { get; private set; }
    public string? Result { get; private set; }
    public string? Error { get; private set; }
    public string? Tooltip { get; private set; }
    public TableUISupport? TableResult { get; private set; }

    public void Execute()
    {
        owner.RedirectTo = null;
        TableResult = null;
        try
        {
            var result = method.Invoke(owner.Target, arguments);
            (Successful, ShowResult, Result, Error, Tooltip) = (true, result != null, Util.Text(result), null, null);
            if (result is IEnumerable items and not string)
                TableResult = new TableUISupport(method, method.Name, () => items, result.GetType());
            owner.RedirectTo = result as Uri;
        }
        catch (Exception e)
        {
            e = e.InnerException ?? e;
            (Successful, ShowResult, Error, Tooltip) = (false, true, e.Message, e.ToString());
        }
    }
}

/// <summary>
/// A collection drawn as a table, or as a drop-down that stores the chosen item.
/// </summary>
public class TableUISupport : Element
{
    private readonly Func<IEnumerable?> source;
    private readonly Action<object?>? select;
    private readonly bool primitive;
    private readonly PropertyInfo[] columns;

    public TableUISupport(ICustomAttributeProvider member, string name, Func<IEnumerable?> source, Type collectionType, Action<object?>? select = null)
    {
        Describe(member, name);
        this.source = source;
        this.select = select;
        var type = Util.ItemType(collectionType);
        primitive = Util.IsPrimitive(type) || type == typeof(object);
        columns = Util.Properties(type);
    }

    public bool IsSelector => select != null;

    public IEnumerable<string?> Titles => primitive ? [Label] : [.. columns.Select(c => Util.Label(c, c.Name))];

    /// <summary>
    /// One row of texts per item, null for a null item, read from the source each time.
    /// </summary>
    public IEnumerable<string?[]?> Records => (source() ?? Array.Empty<object>()).Cast<object?>()
        .Select(o => o == null ? null : primitive ? [Util.Text(o)] : columns.Select(c => Util.Text(c.GetValue(o))).ToArray()).ToList();

    /// <summary>
    /// Stores the item at index in the selector's target property, then refreshes.
    /// </summary>
    public void SetSelected(int index, Action refresh)
    {
        select?.Invoke(source()?.Cast<object?>().ElementAt(index));
        refresh();
    }
}
