/*
 * bUnit tests that render the Blazor components over test models and check the HTML and the
 * objects they change. xUnit makes a new instance for each test, so each test edits its own Person
 * and starts with saved null. Editor renders an ObjectEditor whose SaveAction records the
 * submitted object, and Input reaches an input through the for attribute of its label. Editing is
 * done with Change and Input events, after which each test checks both the rendered markup and the
 * model's properties.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using UISupportBlazor.Tests.Panels;
using UISupportGeneric.UI;
using Xunit;

namespace UISupportBlazor.Tests;

/// <summary>
/// BunitContext supplies Render, Services and the test NavigationManager the tests use.
/// </summary>
public class ComponentTests : BunitContext
{
    private readonly Person person = new();
    private object? saved;

    /// <summary>
    /// InterfaceType defaults to AllowEdit, and SaveAction stores the object so a test can tell
    /// whether Submit reached it.
    /// </summary>
    private IRenderedComponent<ObjectEditor> Editor(object obj, InterfaceType type = InterfaceType.AllowEdit) =>
        Render<ObjectEditor>(p => p.Add(e => e.ObjectToEdit, obj).Add(e => e.InterfaceType, type)
            .Add(e => e.SaveAction, o => saved = o).Add(e => e.RefreshContainer, () => { }));

    /// <summary>
    /// With two labels of the same text, First takes the earlier one in document order; ids are
    /// unique per input.
    /// </summary>
    private static IElement Input(IRenderedComponent<ObjectEditor> cut, string label) =>
        cut.Find("#" + cut.FindAll("label").First(l => l.TextContent == label).GetAttribute("for"));

    private static void Click(IRenderedComponent<ObjectEditor> cut, string text) =>
        cut.FindAll("button").Last(b => b.TextContent == text).Click();

    /// <summary>
    /// Sequence numbers 0 and 1 are the render tree's; RootUINamespace is the namespace of the test
    /// models.
    /// </summary>
    private IRenderedComponent<Menu> Menu() => Render<Menu>(b =>
    {
        b.OpenComponent<Menu>(0);
        b.AddComponentParameter(1, "RootUINamespace", typeof(Person).Namespace);
        b.CloseComponent();
    });

    /// <summary>
    /// Swapping HttpContext for a new DefaultHttpContext, with no cookie and no Items, makes
    /// GetSession hand out a new, empty Session.
    /// </summary>
    private sealed class Accessor : IHttpContextAccessor
    {
        public HttpContext? HttpContext { get; set; } = new DefaultHttpContext();
    }

    [Fact]
    public void MenuLinksEachVisibleClass()
    {
        var links = Menu().FindAll("a");
        // Link order is expected to follow the models, and only the second link is expected to
        // carry an svg icon.
        Assert.Equal(["Pet", "People", "Notes"], links.Select(a => a.LastChild!.TextContent.Trim()));
        Assert.Equal("nav/" + typeof(Person).GUID, links[1].GetAttribute("href"));
        Assert.NotNull(links[1].QuerySelector("svg"));
        Assert.Null(links[2].QuerySelector("svg"));
    }

    [Fact]
    public void NavPageShowsOnlyKnownPanels()
    {
        var id = typeof(Person).GUID.ToString();
        Menu();
        // Menu is rendered first; an unknown GUID and a string that is not a GUID are both
        // expected to render nothing.
        Assert.Contains("People", Render<Components.Pages.Nav>(p => p.Add(n => n.Id, id)).Find(".h1").TextContent);
        Assert.Empty(Render<Components.Pages.Nav>(p => p.Add(n => n.Id, Guid.NewGuid().ToString())).Markup.Trim());
        Assert.Empty(Render<Components.Pages.Nav>(p => p.Add(n => n.Id, "xyz")).Markup.Trim());
    }

    [Fact]
    public void NavPageShowsPanelsOfTheSameBrowserSession()
    {
        var accessor = new Accessor();
        Services.AddSingleton<IHttpContextAccessor>(accessor);
        var id = typeof(Person).GUID.ToString();
        Menu();
        Assert.Contains("People", Render<Components.Pages.Nav>(p => p.Add(n => n.Id, id)).Markup);
        // A new context lands in another session, so the same id is expected to find no panel
        // there.
        accessor.HttpContext = new DefaultHttpContext();
        Assert.Empty(Render<Components.Pages.Nav>(p => p.Add(n => n.Id, id)).Markup.Trim());
    }

    [Fact]
    public void EditorReportsErrorsValidatesAndSubmits()
    {
        var cut = Editor(person);
        // abc fails Convert.ChangeType to int and shows as an error; 200 parses and is stored, but
        // the Range message appears.
        Input(cut, "Age").Change("abc");
        Assert.Contains("The input string 'abc' was not in a correct format.", cut.Find(".alert-danger").TextContent);
        Input(cut, "Age").Change("200");
        Assert.Empty(cut.FindAll(".alert-danger"));
        Assert.Contains("The field Age must be between 0 and 150.", cut.Markup);
        // Submit validates the whole object, so Age 200 gives a warning and the SaveAction is not
        // called.
        Click(cut, "Submit");
        Assert.Contains("The field Age must be between 0 and 150.", cut.Find(".alert-warning").TextContent);
        Assert.Null(saved);
        // At 40, validation passes and SaveAction receives this same Person.
        Input(cut, "Age").Change("40");
        Click(cut, "Submit");
        Assert.Empty(cut.FindAll(".alert-warning"));
        Assert.Same(person, saved);
        Assert.Equal(40, person.Age);
    }

    [Fact]
    public void MethodsShowResultsErrorsTablesAndRedirect()
    {
        var cut = Editor(person);
        Assert.Equal("2", Input(cut, "times").GetAttribute("value"));
        Input(cut, "greeting").Change("hi");
        Click(cut, "Greet");
        Assert.Contains("hi hi", cut.Find(".alert-success").TextContent);
        Click(cut, "Fail");
        // Execute unwraps the invocation exception, so the method's own message is expected in the
        // alert.
        Assert.Contains("broken", cut.Find(".alert-danger").TextContent);
        // A collection result is expected to add a table whose first cell is Rex.
        Click(cut, "List");
        Assert.Equal("Rex", cut.Find("td").TextContent);
        var navigation = Services.GetRequiredService<NavigationManager>();
        // Execute stores the Uri, and the editor is expected to follow it only once, so
        // re-rendering after navigating away keeps the URL at back.
        Click(cut, "Go");
        Assert.Equal("http://localhost/done", navigation.Uri);
        navigation.NavigateTo("http://localhost/back");
        cut.Render();
        Assert.Equal("http://localhost/back", navigation.Uri);
    }

    [Fact]
    public void SelectorSetsTheTargetProperty()
    {
        var cut = Editor(person);
        // The first two visible options are skipped; the rest are expected to list Tom and Kit.
        Assert.Equal(["Tom", "Kit"], cut.FindAll("option:not([hidden])").Select(o => o.TextContent).Skip(2));
        // The select without an id is the selector, as the enum select carries one; choosing 1 is
        // expected to store Choices[1] in Best, which then renders as a nested card.
        cut.Find("select:not([id])").Input("1");
        Assert.Same(person.Choices[1], person.Best);
        Assert.Contains(cut.FindAll(".card-header"), h => h.TextContent == "Best");
    }

    [Fact]
    public void CollectionsAndNestedObjectsAreEditable()
    {
        var cut = Editor(person);
        // This writes the second slot of the list, so Scores becomes 1, 5.
        Input(cut, "Scores[1]").Change("5");
        Assert.Equal([1, 5], person.Scores);
        Assert.Contains(cut.FindAll(".card-header"), h => h.TextContent == "Pet");
        Input(cut, "Name").Change("Max");
        Assert.Equal("Max", person.Name);
        // Two inputs are labelled Name; the last is expected to be the nested Pet's.
        cut.FindAll("label").Where(l => l.TextContent == "Name").Select(l => cut.Find("#" + l.GetAttribute("for"))).Last().Change("Fido");
        Assert.Equal("Fido", person.Pets[0].Name);
    }

    [Fact]
    public void QueryStringPresetsAPropertyOnce()
    {
        // The key age matches Age ignoring case, so 41 is applied once; applied keeps Age=41, so
        // re-rendering after the edit to 42 leaves 42.
        Services.GetRequiredService<NavigationManager>().NavigateTo("http://localhost/?age=41");
        var cut = Editor(person);
        Assert.Equal(41, person.Age);
        Input(cut, "Age").Change("42");
        cut.Render();
        Assert.Equal(42, person.Age);
    }

    [Fact]
    public async Task PropertyChangedRefreshesTheMember()
    {
        var cut = Editor(person);
        // Setting Name off the renderer's thread raises PropertyChanged there; WaitForAssertion
        // retries until the new value shows.
        await Task.Run(() => person.Name = "Bob");
        cut.WaitForAssertion(() => Assert.Equal("Bob", Input(cut, "Name").GetAttribute("value")));
    }

    [Fact]
    public void TooltipPinsOnClickAndMessageShowsItsTooltip()
    {
        var tip = Render<Tooltip>(p => p.Add(t => t.Text, "help"));
        tip.Find("button").Click();
        Assert.Contains("border-style:inset", tip.Find("button").GetAttribute("style"));
        // A clicked Tooltip is expected to stay pinned: an inset border, and an onmouseout that
        // ends by setting opacity to 1.
        Assert.EndsWith("opacity=1", tip.Find("button").GetAttribute("onmouseout"));
        var message = Render<Message>(p => p.Add(m => m.Hidden, false).Add(m => m.Tooltip, "details"));
        Assert.Equal("details", message.Find(".p-2").TextContent);
    }

    [Fact]
    public void InputsFollowTheMemberType()
    {
        var cut = Editor(new Notes());
        var level = Input(cut, "Level");
        // The expected min, max, step and value come from the member's attributes and its current
        // value.
        Assert.Equal(["range", "0", "10", "0.5", "1.5"], new[] { "type", "min", "max", "step", "value" }.Select(level.GetAttribute));
        Assert.Equal("1.5", cut.Find("output").TextContent);
        Assert.Equal("checkbox", Input(cut, "Done").GetAttribute("type"));
        Assert.True(Input(cut, "Fixed").HasAttribute("disabled"));
        Assert.Equal("<p><strong>bold</strong></p>", Input(cut, "Text").InnerHtml.Trim());
        Assert.Equal("data:image/png;base64,AQI=", cut.Find("img").GetAttribute("src"));
        var color = Editor(person).Find("select[id]");
        Assert.Equal(["Red", "Light green"], color.Children.Select(o => o.TextContent));
        Assert.True(color.Children[1].HasAttribute("selected"));
    }

    [Fact]
    public void LiteralValueParsesOrReportsTheError()
    {
        var notes = new Notes();
        var cut = Editor(notes);
        // Count is nullable, so an empty string stores null instead of being parsed.
        Input(cut, "Count").Change("");
        Assert.Null(notes.Count);
        // Parsing uses the invariant culture, so 2.5 reads the same in any culture.
        Input(cut, "Level").Change("2.5");
        Assert.Equal(2.5, notes.Level);
        Input(cut, "Ticket").Change("x");
        Assert.Contains("no tickets", cut.Find(".alert-danger").TextContent);
        // Enum values are parsed from their names, so Red gives Color.Red.
        Editor(person).Find("select[id]").Input("Red");
        Assert.Equal(Color.Red, person.Color);
    }

    [Fact]
    public void InterfaceTypeLimitsTheEditor()
    {
        // Type 0 clears AllowEdit, so property and list inputs are disabled, while method
        // parameters are built with readOnly false.
        var readOnly = Editor(person, 0);
        Assert.True(Input(readOnly, "Age").HasAttribute("disabled"));
        Assert.True(Input(readOnly, "Scores[0]").HasAttribute("disabled"));
        Assert.False(Input(readOnly, "greeting").HasAttribute("disabled"));
        // OperatorsOnly leaves no properties, so Age and Submit are expected to vanish while
        // methods stay.
        var operators = Editor(person, InterfaceType.OperatorsOnly | InterfaceType.AllowEdit);
        Assert.DoesNotContain(operators.FindAll("label"), l => l.TextContent == "Age");
        Assert.DoesNotContain(operators.FindAll("button"), b => b.TextContent == "Submit");
        Assert.Contains(operators.FindAll("button"), b => b.TextContent == "Greet");
    }
}
