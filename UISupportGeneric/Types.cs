using UISupportGeneric.Icons;
using UISupportGeneric.UI;

namespace UISupportGeneric.UI
{
    [Flags]
    public enum InterfaceType { AllowEdit = 1, AllowSubmitApplyComponent = 2, OperatorsOnly = 4 }

    public enum InputType { Text, Number, Checkbox, Range, Markdown, Button }

    public static class MarkdownConverter
    {
        public static string ConvertToHtml(string markdown) => Markdig.Markdown.ToHtml(markdown ?? "");
    }
}

namespace UISupportGeneric.Icons
{
    public enum OpenIonic { Help }
}

namespace UISupportGeneric.Resources
{
    /// <summary>
    /// The texts that the components show.
    /// </summary>
    public static class Dictionary
    {
        public const string Result = "Result", Submit = "Submit", ValidationError = "Validation error", Error = "Error";
    }
}

namespace UISupportGeneric.Attributes
{
    /// <summary>
    /// The icon shown beside the class in the menu.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IconAttribute(OpenIonic icon) : Attribute
    {
        public OpenIonic Icon => icon;
    }

    /// <summary>
    /// Overrides the input drawn for a property or parameter; Step sets the HTML step.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class InputTypeAttribute(InputType inputType) : Attribute
    {
        public InputType InputType => inputType;
        public double Step { get; set; }
    }

    /// <summary>
    /// Draws a collection as a drop-down whose chosen item is stored in the named property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class SelectorAttribute(string propertyName) : Attribute
    {
        public string PropertyName => propertyName;
    }
}
