/*
 * Contract for a browser Markdown editor driven from .NET. InitializeEditor attaches the editor to
 * a DOM element with starting content and a component for callbacks. The shown runtimes throw
 * InvalidOperationException if any other method is called first. GetContent returns the current
 * Markdown, and the remaining methods apply formatting, block structure, undo and redo.
 */
namespace Substantive.Blazor.Markdown;

public interface IMarkdownEditor
{
  ValueTask InitializeEditor(string elementId, string content, object component, CancellationToken cancellationToken = default);
  ValueTask<string> GetContent(CancellationToken cancellationToken = default);
  ValueTask ToggleBold(CancellationToken cancellationToken = default);
  ValueTask ToggleItalic(CancellationToken cancellationToken = default);
  ValueTask ToggleStrikethrough(CancellationToken cancellationToken = default);
  ValueTask InsertTable(CancellationToken cancellationToken = default);
  ValueTask WrapInOrderlist(CancellationToken cancellationToken = default);
  ValueTask WrapInUnorderlist(CancellationToken cancellationToken = default);
  ValueTask WrapInBlockQuote(CancellationToken cancellationToken = default);
  ValueTask WrapInCodeBlock(CancellationToken cancellationToken = default);
  ValueTask ToggleUndo(CancellationToken cancellationToken = default);
  ValueTask ToggleRedo(CancellationToken cancellationToken = default);
}
