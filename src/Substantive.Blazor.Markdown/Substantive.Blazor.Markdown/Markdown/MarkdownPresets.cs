/*
 * Names the lint configurations; DefaultConfig is the only one.
 */
namespace Substantive.Blazor.Markdown;

public enum MarkdownPresets
{
  DefaultConfig
}
