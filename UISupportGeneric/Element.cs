using System.Collections;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Reflection;
using UISupportGeneric.Attributes;

namespace UISupportGeneric.UI;

/// <summary>
/// Base of everything the editor draws: a label, a description and a change notification.
/// </summary>
public abstract class Element
{
    private Action? onChange;

    /// <summary>
    /// Kept child elements by member or index, with the value each was made for.
    /// </summary>
    private readonly ConcurrentDictionary<object, (object? Value, Element Element)> kept = new();

    public string? Label { get; set; }
    public string? Description { get; set; }
    public bool Hidden { get; set; }

    /// <summary>
    /// Subscribes a handler once: setting the same handler again replaces it.
    /// </summary>
    public Action OnChange
    {
        set
        {
            lock (kept)
            {
                onChange -= value;
                onChange += value;
            }
        }
    }

    public void UnsubscribeOnChange(Action handler)
    {
        lock (kept)
            onChange -= handler;
    }

    internal void RaiseOnChange() => onChange?.Invoke();

    /// <summary>
    /// Takes label, description and visibility from the attributes; ones that are missing keep
    /// what an earlier call set, so a property's attributes can refine its class's.
    /// </summary>
    protected void Describe(ICustomAttributeProvider p, string name)
    {
        Label = Util.Label(p, name);
        Description = Util.Attr<DescriptionAttribute>(p)?.Description ?? Description;
        Hidden |= Util.Attr<BrowsableAttribute>(p)?.Browsable == false;
    }

    /// <summary>
    /// Returns the element kept under key while it stands for the same value object, else a new one,
    /// so that errors, results and subscriptions survive a re-render.
    /// </summary>
    protected Element Keep(object key, object? value, Func<Element> make) =>
        kept.TryGetValue(key, out var k) && ReferenceEquals(k.Value, value) ? k.Element : (kept[key] = (value, make())).Element;

    internal Element? Kept(object key) => kept.TryGetValue(key, out var k) ? k.Element : null;
}

/// <summary>
/// A value edited through one input: parses, stores and validates its text.
/// </summary>
public abstract class EditableUIMember : Element
{
    private static int count;
    private readonly Type type;
    private readonly bool nullable;
    private readonly InputTypeAttribute? input;
    private readonly RangeAttribute? range;

    protected EditableUIMember(Type type, ICustomAttributeProvider attributes, string name, bool readOnly)
    {
        Describe(attributes, name);
        this.type = Nullable.GetUnderlyingType(type) ?? type;
        nullable = this.type != type;
        IsReadOnly = readOnly;
        input = Util.Attr<InputTypeAttribute>(attributes);
        range = Util.Attr<RangeAttribute>(attributes);
        Id = "m" + Interlocked.Increment(ref count);
    }

    protected abstract object? Value { get; set; }

    /// <summary>
    /// The DataAnnotations messages of the current value, or null.
    /// </summary>
    protected virtual string? Validate() => null;

    /// <summary>
    /// The HTML id of the input.
    /// </summary>
    public string Id { get; }
    public bool IsReadOnly { get; }
    public bool Successful { get; private set; } = true;
    public string? Error { get; private set; }
    public string? Tooltip { get; private set; }
    public string? ValidationError { get; private set; }

    /// <summary>
    /// The value as invariant text; setting parses it to the member's type and stores it, and
    /// reports a failure through Successful, Error and Tooltip.
    /// </summary>
    public string? LiteralValue
    {
        get => Util.Text(Value);
        set
        {
            try
            {
                Value = nullable && string.IsNullOrEmpty(value) ? null
                    : type.IsEnum ? Enum.Parse(type, value!)
                    : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                (Successful, Error, Tooltip) = (true, null, null);
                ValidationError = Validate();
            }
            catch (Exception e)
            {
                e = e is TargetInvocationException { InnerException: { } inner } ? inner : e;
                (Successful, Error, Tooltip) = (false, e.Message, e.ToString());
            }
        }
    }

    public InputType InputType => input?.InputType ?? (type == typeof(bool) ? InputType.Checkbox
        : Type.GetTypeCode(type) is >= TypeCode.SByte and <= TypeCode.Decimal ? InputType.Number
        : type == typeof(byte[]) ? InputType.Button : InputType.Text);

    /// <summary>
    /// The HTML input type; Markdown is edited as text.
    /// </summary>
    public string InputTypeText => InputType == InputType.Markdown ? "text" : InputType.ToString().ToLowerInvariant();

    public string? ImageBase64 => Value is byte[] bytes ? Convert.ToBase64String(bytes) : null;
    public bool IsTrue => Value is true;
    public double? Min => range == null ? null : Convert.ToDouble(range.Minimum, CultureInfo.InvariantCulture);
    public double? Max => range == null ? null : Convert.ToDouble(range.Maximum, CultureInfo.InvariantCulture);
    public double? Step => input?.Step > 0 ? input.Step : null;

    /// <summary>
    /// The choices of an enum, null for other types.
    /// </summary>
    public IEnumerable<SettableValue>? SettableValues => type.IsEnum
        ? Enum.GetNames(type).Select(n => new SettableValue(n,
            Util.Attr<DescriptionAttribute>(type.GetField(n)!)?.Description ?? n, n == LiteralValue)).ToList()
        : null;

    public record SettableValue(string Value, string Description, bool SelectedLiteral);
}

/// <summary>
/// A primitive property of an object.
/// </summary>
public class PropertyUISupport(object owner, PropertyInfo property, bool allowEdit)
    : EditableUIMember(property.PropertyType, property, property.Name, !allowEdit || property.SetMethod?.IsPublic != true)
{
    protected override object? Value
    {
        get => property.GetValue(owner);
        set => property.SetValue(owner, value);
    }

    protected override string? Validate()
    {
        var results = new List<ValidationResult>();
        Validator.TryValidateProperty(Value, new ValidationContext(owner) { MemberName = property.Name }, results);
        return results.Count == 0 ? null : Util.Messages(results);
    }
}

/// <summary>
/// Item index of a list: a primitive collection item, or a method's argument.
/// </summary>
public class ArrayElementPrimitiveUI(IList list, int index, Type type, ICustomAttributeProvider attributes, string label, bool readOnly)
    : EditableUIMember(type, attributes, label, readOnly)
{
    protected override object? Value
    {
        get => list[index];
        set => list[index] = value;
    }
}
