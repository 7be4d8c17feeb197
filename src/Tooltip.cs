/*
 * Renders a help button beside a hidden tip box holding Text, or nothing when Text is empty.
 * Hovering shows the tip through inline script, and clicking toggles a pinned state that keeps it
 * visible after the pointer leaves and gives the button an inset border.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using UISupportGeneric;
using UISupportGeneric.Icons;

namespace UISupportBlazor;

public class Tooltip : ComponentBase
{
    /// <summary>
    /// Shared by every Tooltip and raised on each render, so each render builds a fresh element id
    /// such as e1, e2, and its inline handlers refer to the box rendered with them.
    /// </summary>
    private static int id;
    private int Show;
    private string Style = "";
    private ElementReference button;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        id++;
        var tipId = "e" + id.ToString();
        if (!string.IsNullOrEmpty(Text))
        {
            __builder.OpenElement(0, "button");
            __builder.AddAttribute(1, "class", "btn");
            __builder.AddAttribute(2, "style", Style + " cursor: help; margin-left: 0.5em !important");
            __builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            __builder.AddAttribute(4, "onmouseover", "document.getElementById('" + tipId + "').style.opacity=1");
            // Leaving sets opacity to Show, so an unpinned tip (0) hides while a pinned one (1)
            // stays visible.
            __builder.AddAttribute(5, "onmouseout", "document.getElementById('" + tipId + "').style.opacity=" + Show.ToString());
            __builder.AddElementReferenceCapture(6, reference =>
            {

                button = reference;
            });

            __builder.AddContent(7, (MarkupString)Util.GetIcon(OpenIonic.Help, "width: 1em; height: 1em; vertical-align: -0.125em; fill: currentColor;"));
            __builder.CloseElement();
            __builder.AddMarkupContent(8, "\r\n    ");
            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "id", tipId);
            __builder.AddAttribute(11, "class", "p-2");
            __builder.AddAttribute(12, "style", "white-space: pre-wrap; overflow-wrap: anywhere; min-width:min-content; display:inline; opacity:0; position:absolute; background-color:black; color:white");
            __builder.AddContent(13, Text);
            __builder.CloseElement();
        }
    }

    [Parameter]
    public string? Text { get; set; }

    private void OnClick(MouseEventArgs e)
    {
        Show = Show == 0 ? 1 : 0;
        Style = Show == 0 ? "" : "border-style:inset !important;";
    }
}
