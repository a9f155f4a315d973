/*
 * Contract for converting HTML to Markdown and back, and for linting Markdown against a preset.
 * Each operation returns its result as a string.
 */
namespace Substantive.Blazor.Markdown;

public interface IMarkdownParser
{
  ValueTask<string> ParseHtmlToMarkdownAsync(string htmlContent, CancellationToken cancellationToken = default);
  ValueTask<string> ParseMarkdownToHtmlAsync(string markdownContent, CancellationToken cancellationToken = default);
  ValueTask<string> LintMarkdownAsync(string markdownContent, MarkdownPresets presets = MarkdownPresets.DefaultConfig, CancellationToken cancellationToken = default);
}
