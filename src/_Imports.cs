using static System.Net.Mime.MediaTypeNames;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using UISupportBlazor;
using UISupportBlazor.Components;

namespace UISupportBlazor;

/// <summary>
/// Holds the shared using directives that apply to every component in the library.
/// </summary>
public class _Imports
{
    /// <summary>
    /// Intentionally empty; the class exists only for its using directives.
    /// </summary>
    protected void Execute()
    {
        
    }
}
