var builder = WebApplication.CreateBuilder(args);
// Serves the framework's static files (_framework/blazor.web.js) from the build output in any environment.
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddHttpContextAccessor();
var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<Example.App>().AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(UISupportBlazor.Menu).Assembly);
app.Run();
