/*
 * Starts the example web app with interactive server-rendered Razor components, the package's
 * Markdown services, static assets and antiforgery checks, rooted at the App component.
 */
using Substantive.Blazor.Markdown;
using Substantive.Blazor.Markdown.Example.Components;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets();
builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddSubstantiveMarkdown();

var app = builder.Build();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>().AddInteractiveServerRenderMode();
app.Run();
