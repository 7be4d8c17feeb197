/*
 * Renders one editable member as a labelled form field: a select when settable values exist,
 * otherwise an image, markdown or an input chosen by input type, then error, description and
 * validation text. Typing writes into LiteralValue and marks the field changed, and leaving it
 * asks the container to refresh once. Each render registers Refresh as the member's change
 * handler, Refresh detaches itself before re-rendering, and Dispose detaches it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using UISupportGeneric.Icons;
using UISupportGeneric.UI;
using UISupportGeneric.Resources;
using System.Globalization;

namespace UISupportBlazor;

public class ObjectMember : ComponentBase,IDisposable
{
    /// <summary>
    /// Set by OnChange and cleared by OnBlur, so many keystrokes in one field lead to a single
    /// container refresh when focus leaves.
    /// </summary>
    private bool Changed;
    
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "form-group mt-1");
        __builder.OpenElement(2, "label");
        __builder.AddAttribute(3, "class", "text-secondary");
        __builder.AddAttribute(4, "for", EditableMember.Id);
        __builder.AddContent(5, EditableMember.Label);
        __builder.CloseElement();
        // The tooltip with the description appears only for read-only members; editable ones show
        // the description as text below the field instead.
        if (EditableMember.IsReadOnly)
        {
            __builder.OpenComponent<Tooltip>(6);
            __builder.AddComponentParameter(7, "Text", EditableMember.Description);
            __builder.CloseComponent();
        }
        if (EditableMember.SettableValues != null)
        {
            __builder.OpenElement(8, "select");
            __builder.AddAttribute(9, "id", EditableMember.Id);
            __builder.AddAttribute(10, "disabled", EditableMember.IsReadOnly);
            __builder.AddAttribute(11, "value", EditableMember.LiteralValue);
            __builder.AddAttribute(12, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
            __builder.AddAttribute(13, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));
            foreach (var m  in EditableMember.SettableValues)
            {
                __builder.OpenElement(14, "option");
                __builder.AddAttribute(15, "value", m.Value);
                __builder.AddAttribute(16, "selected", m.SelectedLiteral);
                __builder.AddContent(17, m.Description);
                __builder.CloseElement();
            }
            __builder.CloseElement();
        }
        else switch (EditableMember.InputType)
        {
            case InputType.Button:
            {
                __builder.OpenElement(18, "img");
                __builder.AddAttribute(19, "src", $"data:image/png;base64,{EditableMember.ImageBase64}");
                __builder.CloseElement();
                break;
            }
            // Markdown becomes HTML only when read-only; an editable markdown member falls to the
            // default case and gets a plain input. The HTML goes in as raw markup, not escaped
            // text.
            case InputType.Markdown when EditableMember.IsReadOnly:
            {
                var html = MarkdownConverter.ConvertToHtml(EditableMember.LiteralValue!);

                __builder.OpenElement(20, "div");
                __builder.AddAttribute(21, "id", EditableMember.Id);
                __builder.AddAttribute(22, "style", "white-space: pre-wrap; overflow-wrap: anywhere");
                __builder.AddContent(23, (MarkupString)html);
                __builder.CloseElement();
                break;
            }
            default:
            {
                var cls = EditableMember.InputType switch
                {
                    InputType.Checkbox => "form-check",
                    InputType.Range => "form-range",
                    _ => "form-control"
                };
                var attributes = new Dictionary<string, object>();
                // Limits use the invariant culture because HTML needs a dot as decimal separator:
                // a step of 0.5 stays "0.5", not "0,5" under a comma culture. A null limit adds no
                // attribute.
                if (EditableMember.Min != null)
                {
                    attributes.Add("min", EditableMember.Min.Value.ToString(CultureInfo.InvariantCulture));
                }
                if (EditableMember.Max != null)
                {
                    attributes.Add("max", EditableMember.Max.Value.ToString(CultureInfo.InvariantCulture));
                }
                if (EditableMember.Step != null )
                {
                    attributes.Add("step", EditableMember.Step.Value.ToString(CultureInfo.InvariantCulture));
                }
                __builder.OpenElement(24, "input");
                __builder.AddAttribute(25, "id", EditableMember.Id);
                __builder.AddAttribute(26, "class", cls);
                __builder.AddAttribute(27, "disabled", EditableMember.IsReadOnly);
                __builder.AddAttribute(28, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnChange));
                __builder.AddAttribute(29, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, OnBlur));
                // Boolean attributes are left out when false, so checked and disabled appear only
                // while IsTrue or IsReadOnly hold.
                __builder.AddAttribute(30, "checked", EditableMember.IsTrue);
                __builder.AddAttribute(31, "type", EditableMember.InputTypeText);
                __builder.AddMultipleAttributes(32, attributes);
                // OnChange above updates LiteralValue on each keystroke and this binder writes it
                // again on commit; SetUpdatesAttributeName marks value as kept in sync by that
                // handler.
                __builder.AddAttribute(33, "value", BindConverter.FormatValue(EditableMember.LiteralValue, null));
                __builder.AddAttribute(34, "onchange", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => EditableMember.LiteralValue = __value, EditableMember.LiteralValue, null));
                __builder.SetUpdatesAttributeName("value");
                __builder.CloseElement();
                // Because OnChange runs through an EventCallback on this component, this output
                // re-renders while the slider is dragged.
                if (EditableMember.InputType == InputType.Range)
                {
                    __builder.OpenElement(35, "output");
                    __builder.AddAttribute(36, "class", "form-control");

                    __builder.AddContent(37, EditableMember.LiteralValue);

                    __builder.CloseElement();
                }
                break;
            }
        }
        // Hidden while Successful is true, so Error and Tooltip show only when it is false.
        __builder.OpenComponent<Message>(38);
        __builder.AddComponentParameter(39, "Hidden", EditableMember.Successful);
        __builder.AddComponentParameter(40, "Success", false);
        __builder.AddComponentParameter(41, "Title", Dictionary.Error);
        __builder.AddComponentParameter(42, "Text", EditableMember.Error);
        __builder.AddComponentParameter(43, "Tooltip", EditableMember.Tooltip);
        __builder.CloseComponent();

        if (!EditableMember.IsReadOnly)
        {
            __builder.OpenElement(44, "span");
            __builder.AddAttribute(45, "class", "text-info font-italic");
            __builder.AddContent(46, EditableMember.Description);
            __builder.CloseElement();
        }

        __builder.AddMarkupContent(47, "<br>\r\n    ");
        __builder.OpenElement(48, "span");
        __builder.AddAttribute(49, "class", "text-danger");
        __builder.AddContent(50, EditableMember.ValidationError);
        __builder.CloseElement();
        // Assigned on every render, which restores the handler that Refresh removes before it
        // re-renders.
        EditableMember.OnChange = Refresh;
        __builder.CloseElement();
    }

    [Parameter]
    [EditorRequired]
    public Action? RefreshContainer { get; set; }

    [Parameter]
    public EditableUIMember EditableMember { get; set; } = null!;
    
    private void OnChange(ChangeEventArgs? args)
    {
        // Input on a read-only field is ignored and does not mark the field changed; a null event
        // or value stores null.
        if (EditableMember.IsReadOnly) return;
        EditableMember.LiteralValue = args?.Value?.ToString();
        Changed = true;
    }

    private void OnBlur()
    {
        // Three keystrokes then a blur give one RefreshContainer call; a second blur with no new
        // input gives none.
        if (!Changed) return;
        RefreshContainer?.Invoke();
        Changed = false;
    }

    public void Dispose()
    {
        EditableMember.UnsubscribeOnChange(Refresh);
    }

    public void Refresh()
    {
        // Detaching first means the member triggers at most one re-render until the next render
        // reattaches it; InvokeAsync runs StateHasChanged on the renderer's dispatcher even when
        // OnChange is raised outside it.
        EditableMember.UnsubscribeOnChange(Refresh);
        InvokeAsync(StateHasChanged);
    }
}
