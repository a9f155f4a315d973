using Microsoft.Extensions.DependencyInjection;

namespace Substantive.Blazor.Markdown;

public static class MarkdownServiceCollectionExtensions
{
  /// <summary>Registers the Markdown parser and the editors' runtimes that the components inject, one per scope.</summary>
  public static IServiceCollection AddSubstantiveMarkdown(this IServiceCollection services) =>
    services
      .AddScoped<IMarkdownParser, MarkdownParserJSRuntime>()
      .AddKeyedScoped<IMarkdownEditor, CKEditorJSRuntime>("CkEditor")
      .AddKeyedScoped<IMarkdownEditor, MilkdownEditorJSRuntime>("MilkdownEditor");
}
