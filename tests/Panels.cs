/*
 * Plain model classes decorated with display and validation attributes from System.ComponentModel,
 * DataAnnotations and the UISupportGeneric libraries, giving sample panels with strings, numbers,
 * enums, lists, nullable values, methods and read-only members.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using UISupportGeneric.Attributes;
using UISupportGeneric.Icons;
using UISupportGeneric.UI;

namespace UISupportBlazor.Tests.Panels;

public enum Color { Red, [Description("Light green")] Green }

public class Pet
{
    public string? Name { get; set; }
}

/// <summary>
/// A panel that reaches each branch of the editor.
/// </summary>
[DisplayName("People"), Description("Who is who"), Icon(OpenIonic.Help)]
public class Person : INotifyPropertyChanged
{
    private string? name = "Ann";

    [Required]
    public string? Name
    {
        get => name;
        // Only Name raises PropertyChanged, and only after the field is stored; the other setters
        // change values without notifying.
        set { name = value; PropertyChanged?.Invoke(this, new(nameof(Name))); }
    }

    [Range(0, 150)]
    public int Age { get; set; } = 30;
    public Color Color { get; set; } = Color.Green;
    public List<int> Scores { get; set; } = [1, 2];
    public List<Pet> Pets { get; set; } = [new() { Name = "Rex" }];
    public Pet? Best { get; set; }

    [Selector(nameof(Best))]
    public List<Pet> Choices { get; } = [new() { Name = "Tom" }, new() { Name = "Kit" }];

    [Description("Says hello")]
    public string Greet(string greeting, int times = 2) => string.Join(" ", Enumerable.Repeat(greeting, times));
    /// <summary>
    /// Every call throws InvalidOperationException with the message "broken".
    /// </summary>
    public void Fail() => throw new InvalidOperationException("broken");
    /// <summary>
    /// Returns the Pets list itself, so changes to the result also change Pets.
    /// </summary>
    public List<Pet> List() => Pets;
    public Uri Go() => new("http://localhost/done");

    public event PropertyChangedEventHandler? PropertyChanged;
}

/// <summary>
/// The other inputs and read-only members.
/// </summary>
public class Notes
{
    [InputType(InputType.Range, Step = 0.5), Range(0, 10)]
    public double Level { get; set; } = 1.5;
    public bool Done { get; set; }
    public int? Count { get; set; } = 1;

    [Description("Fixed text")]
    public string Fixed => "f";

    [InputType(InputType.Markdown)]
    public string Text => "**bold**";
    public byte[] Image => [1, 2];
    /// <summary>
    /// Reading returns "t", but every assignment throws ArgumentException.
    /// </summary>
    public string Ticket { get => "t"; set => throw new ArgumentException("no tickets"); }
}

/// <summary>
/// Has no members; Browsable(false) marks the class as not browsable.
/// </summary>
[Browsable(false)]
public class Secret
{
}
