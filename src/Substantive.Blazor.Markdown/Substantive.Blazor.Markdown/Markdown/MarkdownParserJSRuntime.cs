/*
 * Converts between Markdown and HTML and lints Markdown. Markdown to HTML runs in .NET through a
 * Markdig pipeline. HTML to Markdown and linting call functions in the assembly's JavaScript
 * bundle, which is imported lazily on the first such call and disposed with this object.
 */
using System.Reflection;
using Markdig;
using Microsoft.JSInterop;

namespace Substantive.Blazor.Markdown;

public class MarkdownParserJSRuntime : IMarkdownParser, IAsyncDisposable
{
  /// <summary>
  /// Built once with Markdig's advanced extensions enabled and reused for every conversion.
  /// </summary>
  readonly MarkdownPipeline pipeline = new MarkdownPipelineBuilder().UseAdvancedExtensions().Build();
  public MarkdownParserJSRuntime(IJSRuntime jsRuntime) =>
    jsModuleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import", $"./_content/{GetType().GetTypeInfo().Assembly.GetName().Name}/dist/js/JSInteropAdapter.bundle.js").AsTask());


  public async ValueTask<string> ParseHtmlToMarkdownAsync(string htmlContent, CancellationToken cancellationToken = default)
  {
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    return await jsModule.InvokeAsync<string>("parseHtmlToMarkdown", cancellationToken, htmlContent).ConfigureAwait(false);
  }

  public async ValueTask<string> ParseMarkdownToHtmlAsync(string markdownContent, CancellationToken cancellationToken = default) =>
    await Task.FromResult(Markdig.Markdown.ToHtml(markdownContent ?? string.Empty, pipeline)).ConfigureAwait(false);

  public async ValueTask<string> LintMarkdownAsync(string markdownContent, MarkdownPresets presets = MarkdownPresets.DefaultConfig, CancellationToken cancellationToken = default)
  {
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    return await jsModule.InvokeAsync<string>("lintMarkdown", cancellationToken, markdownContent, presets).ConfigureAwait(false);
  }

  readonly Lazy<Task<IJSObjectReference>> jsModuleTask;

  public async ValueTask DisposeAsync()
  {
    // Disposes the module only if it was imported; otherwise reading Value would start an import
    // just to dispose it.
    if (jsModuleTask.IsValueCreated)
    {
      var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
      await jsModule.DisposeAsync().ConfigureAwait(false);
    }
    GC.SuppressFinalize(this);
  }
}
