using System.Collections;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using UISupportGeneric.Attributes;
using UISupportGeneric.Icons;

namespace UISupportGeneric.UI;

/// <summary>
/// One object as the editor shows it: its properties, collections, nested objects and methods.
/// </summary>
public class ClassInfo : Element
{
    public delegate void SaveAction(object obj);

    private readonly PropertyInfo[] properties;
    private readonly MethodInfo[] methods;

    /// <summary>
    /// The query string pairs already applied, so that later edits stand.
    /// </summary>
    private readonly HashSet<string> applied = new();

    public ClassInfo(object target, InterfaceType interfaceType, SaveAction? saveAction, PropertyInfo? property = null, Guid? memberOfId = null)
    {
        var type = target.GetType();
        Target = target;
        InterfaceType = interfaceType;
        Id = type.GUID;
        MemberOfId = memberOfId;
        Icon = Util.Attr<IconAttribute>(type)?.Icon;
        Describe(type, type.Name);
        if (property != null)
            Describe(property, property.Name);
        properties = interfaceType.HasFlag(InterfaceType.OperatorsOnly) ? []
            : Util.Properties(type);
        methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
            .Where(m => !m.IsSpecialName && m.GetParameters().All(p => Util.IsPrimitive(p.ParameterType))).ToArray();
        Submit = () =>
        {
            var results = new List<ValidationResult>();
            Validator.TryValidateObject(target, new ValidationContext(target), results, true);
            if (results.Count > 0)
                return Util.Messages(results);
            saveAction?.Invoke(target);
            return null;
        };
        if (target is INotifyPropertyChanged notifying)
            notifying.PropertyChanged += (_, e) =>
            {
                RaiseOnChange();
                var p = properties.FirstOrDefault(p => p.Name == e.PropertyName);
                if (p != null)
                    Kept(p)?.RaiseOnChange();
            };
    }

    public object Target { get; }
    public Guid Id { get; }

    /// <summary>
    /// The Id of the ClassInfo that holds this one as a member.
    /// </summary>
    public Guid? MemberOfId { get; }
    public OpenIonic? Icon { get; }
    public InterfaceType InterfaceType { get; }

    /// <summary>
    /// Validates the object; returns the messages, or calls the SaveAction and returns null.
    /// </summary>
    public Func<string?> Submit { get; }

    /// <summary>
    /// The Uri that the last executed method returned, until the editor has followed it.
    /// </summary>
    public Uri? RedirectTo { get; set; }

    public IEnumerable<Element> Elements =>
        properties.Select(PropertyElement).Concat(methods.Select(m => Keep(m, null, () => new MethodUISupport(this, m)))).OfType<Element>().ToList();

    private Element? PropertyElement(PropertyInfo p)
    {
        if (Util.IsPrimitive(p.PropertyType) || p.PropertyType == typeof(byte[]))
            return Keep(p, null, () => new PropertyUISupport(Target, p, InterfaceType.HasFlag(InterfaceType.AllowEdit)));
        var value = p.GetValue(Target);
        var selector = Util.Attr<SelectorAttribute>(p);
        if (value is IEnumerable items)
            return selector != null
                ? Keep(p, null, () => new TableUISupport(p, p.Name, () => (IEnumerable?)p.GetValue(Target), p.PropertyType,
                    item => Target.GetType().GetProperty(selector.PropertyName)!.SetValue(Target, item)))
                : Keep(p, value, () => new ObjectsCollection(p, items, this));
        return value != null && p.PropertyType.IsClass ? Keep(p, value, () => new ClassInfo(value, InterfaceType, null, p, Id)) : null;
    }

    /// <summary>
    /// Sets the property named key from a query string value, once for each key and value.
    /// </summary>
    public void SetQueryString(string key, string value)
    {
        var p = properties.FirstOrDefault(p => string.Equals(p.Name, key, StringComparison.OrdinalIgnoreCase));
        if (p != null && PropertyElement(p) is PropertyUISupport { IsReadOnly: false } member && applied.Add(p.Name + "=" + value))
            member.LiteralValue = value;
    }
}

/// <summary>
/// A collection property: a ClassInfo per object item, an input per primitive item.
/// </summary>
public class ObjectsCollection : Element
{
    private readonly IEnumerable items;
    private readonly ClassInfo owner;

    public ObjectsCollection(PropertyInfo property, IEnumerable items, ClassInfo owner)
    {
        Describe(property, property.Name);
        this.items = items;
        this.owner = owner;
    }

    public IEnumerable<Element> Elements
    {
        get
        {
            var list = items as IList ?? items.Cast<object?>().ToArray();
            var type = Util.ItemType(items.GetType());
            var readOnly = items is not IList || list.IsReadOnly || !owner.InterfaceType.HasFlag(InterfaceType.AllowEdit);
            return list.Cast<object?>().Select((item, i) => Util.IsPrimitive(type)
                    ? Keep(i, list, () => new ArrayElementPrimitiveUI(list, i, type, type, $"{Label}[{i}]", readOnly))
                    : item == null ? null : Keep(i, item, () => new ClassInfo(item, owner.InterfaceType, null, null, owner.Id)))
                .OfType<Element>().ToList();
        }
    }
}
