/*
 * Maps the /nav/{Id} route to a page that renders the UISupportBlazor.Nav component and hands it
 * the route's Id segment as it is.
 */
namespace UISupportBlazor.Components.Pages
{
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Forms;
    using Microsoft.AspNetCore.Components.Routing;
    using Microsoft.AspNetCore.Components.Web;
    using static Microsoft.AspNetCore.Components.Web.RenderMode;
    using Microsoft.AspNetCore.Components.Web.Virtualization;
    using Microsoft.JSInterop;
    using UISupportBlazor;
    using UISupportBlazor.Components;

    [Route("/nav/{Id}")]
    public class Nav : ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The global qualifier is needed because inside this class the bare name Nav means
            // this page, which would then render itself.
            __builder.OpenComponent<global::UISupportBlazor.Nav>(0);
            __builder.AddComponentParameter(1, "Id", Id);
            __builder.CloseComponent();
        }

        [Parameter]
        public string? Id { get; set; }
    }
}
