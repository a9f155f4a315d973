/*
 * Blazor component that hosts a browser-side Markdown editor and exposes its formatting commands
 * to .NET callers. After the first render places the div with Id in the DOM, it has the
 * IMarkdownEditor registered under "MilkdownEditor" start the editor there with the current Value
 * and a reference to itself. Script then reports edits through OnEditorContentChanged, which
 * updates Value and raises ValueChanged. GetContent and the Toggle, Insert and Wrap methods each
 * forward one call with OperationCancellationToken, so they belong after initialization has run.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using Substantive.ComponentModel.Blazor;

namespace Substantive.Blazor.Markdown;

[InlineStyleParameters]
[DomIdParameters]
[CancellationParameters]
public class MilkdownEditor : ComponentBase, ICancellationParameters, IDomIdParameters, IInlineStyleParameters
{
  /// <summary>
  /// Keyed to "MilkdownEditor"; which implementation answers depends on what is registered under
  /// that key.
  /// </summary>
  [Inject(Key = "MilkdownEditor")] private IMarkdownEditor MarkdownEditor { get; set; }
  private ElementReference EditorReference { get; set; }

  [Parameter] public string Value { get; set; } = string.Empty;
  [Parameter] public EventCallback<string> ValueChanged { get; set; }

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    if (firstRender)
    {
      // Value is passed as is, null included.
      await MarkdownEditor.InitializeEditor(Id, Value, this, OperationCancellationToken).ConfigureAwait(false);
    }
  }

  public async ValueTask<string> GetContent() =>
    await MarkdownEditor.GetContent(OperationCancellationToken).ConfigureAwait(false);

  /// <summary>
  /// Each wrapper adds only the component's token. With the CKEditorJSRuntime implementation, any
  /// of them called before first-render initialization throws InvalidOperationException.
  /// </summary>
  public async Task ToggleItalicAsync() =>
    await MarkdownEditor.ToggleItalic(OperationCancellationToken).ConfigureAwait(false);

  public async Task ToggleBoldAsync() =>
    await MarkdownEditor.ToggleBold(OperationCancellationToken).ConfigureAwait(false);

  public async Task ToggleStrikethroughAsync() =>
    await MarkdownEditor.ToggleStrikethrough(OperationCancellationToken).ConfigureAwait(false);

  public async Task InsertTableAsync() =>
    await MarkdownEditor.InsertTable(OperationCancellationToken).ConfigureAwait(false);

  /// <summary>
  /// Maps to the interface's WrapInUnorderlist; with CKEditorJSRuntime, this sends the script
  /// command wrapInUnorderList.
  /// </summary>
  public async Task WrapInUnorderListAsync() =>
    await MarkdownEditor.WrapInUnorderlist(OperationCancellationToken).ConfigureAwait(false);

  public async Task WrapInOrderListAsync() =>
    await MarkdownEditor.WrapInOrderlist(OperationCancellationToken).ConfigureAwait(false);

  public async Task WrapInBlockQuoteAsync() =>
    await MarkdownEditor.WrapInBlockQuote(OperationCancellationToken).ConfigureAwait(false);

  public async Task WrapInCodeBlockAsync() =>
    await MarkdownEditor.WrapInCodeBlock(OperationCancellationToken).ConfigureAwait(false);

  public async Task ToggleUndoAsync() =>
    await MarkdownEditor.ToggleUndo(OperationCancellationToken).ConfigureAwait(false);

  public async Task ToggleRedoAsync() =>
    await MarkdownEditor.ToggleRedo(OperationCancellationToken).ConfigureAwait(false);

  [JSInvokable]
  public async Task OnEditorContentChanged(string updatedContent)
  {
    Value = updatedContent;
    await ValueChanged.InvokeAsync(Value).ConfigureAwait(false);
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "div");
    builder.AddAttribute(1, "style", GenerateInlineStyle());
    builder.AddAttribute(2, "class", "editor-container " + CssClasses);
    // The same valueless attribute is put on all three elements so that style rules selecting on
    // it match each of them.
    builder.AddAttribute(3, "b-eowc62zb6f");
    builder.OpenElement(4, "article");
    builder.AddAttribute(5, "class", "article-content");
    builder.AddAttribute(6, "b-eowc62zb6f");
    builder.OpenElement(7, "div");
    builder.AddAttribute(8, "class", "editor");
    builder.AddAttribute(9, "id", Id);
    builder.AddAttribute(10, "b-eowc62zb6f");
    // Captured only for this component; InitializeEditor receives Id, not this reference.
    builder.AddElementReferenceCapture(11, reference => EditorReference = reference);
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();
  }

  [Parameter] public CancellationToken OperationCancellationToken { get; set; }

  #region Inline Style Parameters

  /// <summary>
  /// Each instance gets a fresh version-7 GUID unless the parent passes one, which keeps element
  /// ids distinct across several editors.
  /// </summary>
  [Parameter] public string Id { get; set; } = Guid.CreateVersion7().ToString("D");
  [Parameter] public string MaxWidth { get; set; } = "100%";
  [Parameter] public string Width { get; set; }
  [Parameter] public string MaxHeight { get; set; }
  [Parameter] public string Height { get; set; }
  [Parameter] public string Padding { get; set; }
  [Parameter] public string Margin { get; set; }
  [Parameter] public string CssClasses { get; set; }

  /// <summary>
  /// For example, Width "50%" and Margin "1rem" with the default MaxWidth give
  /// "max-width:100%;width:50%;margin:1rem;".
  /// </summary>
  public string GenerateInlineStyle()
  {
    var style = new StringBuilder();
    if (!string.IsNullOrEmpty(MaxWidth)) style.Append($"max-width:{MaxWidth};");
    if (!string.IsNullOrEmpty(Width)) style.Append($"width:{Width};");
    if (!string.IsNullOrEmpty(MaxHeight)) style.Append($"max-height:{MaxHeight};");
    if (!string.IsNullOrEmpty(Height)) style.Append($"height:{Height};");
    if (!string.IsNullOrEmpty(Padding)) style.Append($"padding:{Padding};");
    if (!string.IsNullOrEmpty(Margin)) style.Append($"margin:{Margin};");
    return style.ToString();
  }

  #endregion
}
