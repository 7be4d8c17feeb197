/*
 * Sample models that the editor draws by reflection, where attributes on each member choose the
 * element built for it. Range, Required and StringLength feed DataAnnotations validation.
 * InputType sets the input, Selector makes a drop-down, and Description and DisplayName give the
 * texts. GetAllClassInfoInNamespace given Example.Panels makes one AllowEdit ClassInfo per public
 * concrete top-level class with a parameterless constructor, in declaration order. Order, Pet,
 * Address and Colour sit in Example, so they appear only as members or as objects passed in
 * directly.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using UISupportGeneric.Attributes;
using UISupportGeneric.Icons;
using UISupportGeneric.UI;

namespace Example
{
    /// <summary>
    /// The home page's object, outside the menu's namespace.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Required rejects null, empty or whitespace text, so Submit returns its message and skips
        /// the SaveAction until Item is filled.
        /// </summary>
        [Required]
        public string? Item { get; set; }

        /// <summary>
        /// Range(1, 10) is checked after each edit and on Submit, and it also gives the input Min 1
        /// and Max 10.
        /// </summary>
        [Range(1, 10)]
        public int Quantity { get; set; } = 1;
    }

    /// <summary>
    /// Pet has only primitive properties, so as a list item it becomes a nested ClassInfo with two
    /// inputs, and as a table item type it gives the columns Name and Age.
    /// </summary>
    public class Pet
    {
        public string? Name { get; set; }
        public int Age { get; set; }
    }

    /// <summary>
    /// Address is a class but not IConvertible, so it is drawn as a nested ClassInfo whose
    /// MemberOfId is its owner's Id.
    /// </summary>
    public class Address
    {
        public string City { get; set; } = "Lyon";
    }

    /// <summary>
    /// SettableValues shows Green as Sea green but keeps its name as the value; Red and Blue show
    /// their names.
    /// </summary>
    public enum Colour { Red, [Description("Sea green")] Green, Blue }
}

namespace Example.Panels
{
    /// <summary>
    /// Every kind of input and read-only member.
    /// </summary>
    [Icon(OpenIonic.Help), Description("Inputs of each kind")]
    public class Profile
    {
        /// <summary>
        /// The value is stored before validation, so 21 characters are kept and the StringLength
        /// message shows as ValidationError.
        /// </summary>
        [Required, StringLength(20)]
        public string? Name { get; set; } = "Ann";

        [Range(0, 150)]
        public int Age { get; set; } = 30;

        /// <summary>
        /// This overrides the Number input a double would get; Step 0.5 is positive, so it becomes
        /// the HTML step.
        /// </summary>
        [InputType(InputType.Range, Step = 0.5), Range(0, 10)]
        public double Volume { get; set; } = 2.5;
        public bool Subscribed { get; set; }
        public Colour Colour { get; set; } = Colour.Green;

        /// <summary>
        /// With no setter, SetMethod is null and the input is read-only even under AllowEdit.
        /// </summary>
        [Description("Given when the profile is made")]
        public string Code { get; } = Guid.NewGuid().ToString("N")[..8];

        [InputType(InputType.Markdown)]
        public string About => "A **read-only** _Markdown_ text.";
        /// <summary>
        /// A byte[] gets InputType Button and its ImageBase64; the getter decodes a new array on
        /// each read.
        /// </summary>
        public byte[] Avatar => Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABgAAAAYCAIAAABvFaqvAAAAH0lEQVR42mOYufsuVRDDqEGjBo0aNGrQqEGjBg28QQCt6e59scMJOwAAAABJRU5ErkJggg==");
        /// <summary>
        /// Keep reuses the nested ClassInfo while the same Address instance is held; assigning a
        /// new Address builds a new one.
        /// </summary>
        public Address Address { get; set; } = new();
    }

    /// <summary>
    /// Methods: a result, an error, a table and a redirect.
    /// </summary>
    [DisplayName("Tools")]
    public class Toolbox
    {
        /// <summary>
        /// greeting starts at its default Hello and times at 2, so a run with no edits returns
        /// Hello Hello.
        /// </summary>
        [Description("Repeats a greeting")]
        public string Greet([Description("What to say")] string greeting = "Hello", int times = 2) =>
            string.Join(" ", Enumerable.Repeat(greeting, times));
        /// <summary>
        /// Execute unwraps the invocation exception and shows this message, with Successful false
        /// and ShowResult true.
        /// </summary>
        public void Fail() => throw new InvalidOperationException("This method always fails.");
        /// <summary>
        /// A List is IEnumerable and not string, so it becomes a table; count 2 gives the rows Pet
        /// 1, 1 and Pet 2, 2.
        /// </summary>
        public List<Pet> Pets(int count) => Enumerable.Range(1, count).Select(i => new Pet { Name = "Pet " + i, Age = i }).ToList();

        /// <summary>
        /// The Uri is stored in RedirectTo; SetQueryString matches the key item to Item ignoring
        /// case.
        /// </summary>
        [Description("Opens the home page with its item preset from the query string")]
        public Uri Home() => new("/?item=Book", UriKind.Relative);
    }

    /// <summary>
    /// Collections: a selector, objects and primitives.
    /// </summary>
    public class Kennel
    {
        /// <summary>
        /// The chosen Pet is written to Favourite by name through reflection; nameof keeps that
        /// name in step.
        /// </summary>
        [Selector(nameof(Favourite)), Description("Choose a favourite")]
        public List<Pet> All { get; } = [new() { Name = "Rex", Age = 3 }, new() { Name = "Tom", Age = 5 }];
        /// <summary>
        /// While this is null, PropertyElement returns null and nothing is drawn; once set, it
        /// becomes a nested ClassInfo.
        /// </summary>
        public Pet? Favourite { get; set; }
        /// <summary>
        /// With no Selector this becomes an ObjectsCollection, and since it is a List its items
        /// stay editable under AllowEdit.
        /// </summary>
        public List<Pet> Visitors { get; } = [new() { Name = "Kit", Age = 1 }];
        /// <summary>
        /// Each item gets an input labelled Scores[0], Scores[1] that writes back into the list by
        /// index.
        /// </summary>
        public List<int> Scores { get; } = [7, 9];
    }

    /// <summary>
    /// A property that a timer changes, shown live through INotifyPropertyChanged.
    /// </summary>
    public class Clock : INotifyPropertyChanged
    {
        /// <summary>
        /// Held in a field so the Timer stays referenced as long as the Clock is.
        /// </summary>
        private readonly Timer timer;

        /// <summary>
        /// The first tick comes after one second, then one each second on a thread-pool thread, so
        /// PropertyChanged is raised off the UI thread.
        /// </summary>
        public Clock() => timer = new Timer(_ => Now = DateTime.Now.ToString("T"), null, 1000, 1000);

        public string Now
        {
            get;
            // Raising with the name Now lets ClassInfo find this property's kept element and raise
            // its OnChange.
            private set { field = value; PropertyChanged?.Invoke(this, new(nameof(Now))); }
        } = DateTime.Now.ToString("T");

        public event PropertyChangedEventHandler? PropertyChanged;
    }

    /// <summary>
    /// Browsable(false) sets Hidden on this class's ClassInfo through Describe.
    /// </summary>
    [Browsable(false)]
    public class Hidden
    {
    }
}
