using System.Globalization;
using System.Reflection;
using UISupportGeneric.Icons;
using UISupportGeneric.UI;

namespace UISupportGeneric;

/// <summary>
/// Entry points of the model layer, and the reflection helpers its elements share.
/// </summary>
public static class Util
{
    public static ClassInfo GetClassInfo(object obj, InterfaceType interfaceType, ClassInfo.SaveAction? saveAction) =>
        new(obj, interfaceType, saveAction);

    /// <summary>
    /// A ClassInfo of a new instance of each public, concrete, top-level class with a public
    /// parameterless constructor in the namespace, in declaration order.
    /// </summary>
    public static List<ClassInfo> GetAllClassInfoInNamespace(string ns) =>
        AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(a => a.GetExportedTypes().OrderBy(t => t.MetadataToken))
            .Where(t => t.Namespace == ns && t.IsClass && !t.IsAbstract && !t.IsNested
                && !t.ContainsGenericParameters && t.GetConstructor(Type.EmptyTypes) != null)
            .Select(t => GetClassInfo(Activator.CreateInstance(t)!, InterfaceType.AllowEdit, null)).ToList();

    /// <summary>
    /// The icon as inline SVG markup with the given style, or "" for no icon.
    /// </summary>
    public static string GetIcon(OpenIonic? icon, string style) => icon switch
    {
        OpenIonic.Help => $"<svg viewBox=\"0 0 16 16\" style=\"{style}\"><circle cx=\"8\" cy=\"8\" r=\"7\" fill=\"none\" stroke=\"currentColor\"/><text x=\"8\" y=\"12\" text-anchor=\"middle\" font-size=\"10\">?</text></svg>",
        _ => ""
    };

    /// <summary>
    /// Types shown as a single input: IConvertible ones (enums and strings too), nullable or not.
    /// </summary>
    internal static bool IsPrimitive(Type t) => typeof(IConvertible).IsAssignableFrom(Nullable.GetUnderlyingType(t) ?? t);

    internal static T? Attr<T>(ICustomAttributeProvider p) where T : Attribute =>
        p.GetCustomAttributes(typeof(T), true).OfType<T>().FirstOrDefault();

    internal static string Label(ICustomAttributeProvider p, string name) =>
        Attr<System.ComponentModel.DisplayNameAttribute>(p)?.DisplayName ?? name;

    /// <summary>
    /// The public instance properties of a type, without indexers.
    /// </summary>
    internal static PropertyInfo[] Properties(Type type) =>
        type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToArray();

    /// <summary>
    /// DataAnnotations messages joined one a line.
    /// </summary>
    internal static string Messages(IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> results) =>
        string.Join("\n", results.Select(r => r.ErrorMessage));

    internal static string? Text(object? value) => Convert.ToString(value, CultureInfo.InvariantCulture);

    /// <summary>
    /// The item type of a collection type, object when it is not generic.
    /// </summary>
    internal static Type ItemType(Type t) =>
        t.GetInterfaces().Append(t).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            ?.GetGenericArguments()[0] ?? typeof(object);
}
