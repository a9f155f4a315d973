/*
 * Blazor component that hosts a browser-side rich editor inside a rendered div and keeps a two-way
 * bound Value in step with it. The first render puts the div with Id into the DOM, and then the
 * component asks the injected keyed IMarkdownEditor to start the editor there. It passes itself so
 * that script can call back into OnEditorContentChanged. Each callback stores the new text and
 * raises ValueChanged, while GetContent reads the current text on demand.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Substantive.ComponentModel.Blazor;

namespace Substantive.Blazor.Markdown;

[InlineStyleParameters]
[DomIdParameters]
[CancellationParameters]
public class CKEditor : ComponentBase, ICancellationParameters, IDomIdParameters, IInlineStyleParameters
{
  /// <summary>
  /// Resolved by the service key "CkEditor", so a service must be registered under that key for
  /// injection to succeed.
  /// </summary>
  [Inject(Key = "CkEditor")] private IMarkdownEditor MarkdownEditor { get; set; }
  private ElementReference EditorReference { get; set; }

  [Parameter] public string Value { get; set; } = string.Empty;
  [Parameter] public EventCallback<string> ValueChanged { get; set; }
  [Parameter] public string LicenseKey { get; set; } = "GPL";

  protected override async Task OnAfterRenderAsync(bool firstRender)
  {
    // Runs only on the first render, because the target element exists in the DOM only after
    // rendering and later renders must not start a second editor. A null Value is sent as an empty
    // string.
    if (firstRender)
    {
      await MarkdownEditor.InitializeEditor(Id, Value ?? string.Empty, this, OperationCancellationToken).ConfigureAwait(false);
    }
  }

  public async ValueTask<string> GetContent() =>
    await MarkdownEditor.GetContent(OperationCancellationToken).ConfigureAwait(false);

  /// <summary>
  /// Called from script through the object reference handed over at initialization; with
  /// JSInvokable and no explicit identifier, script calls it by this method name.
  /// </summary>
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
    // A null CssClasses yields the class list "editor-container " with a trailing space.
    builder.AddAttribute(2, "class", "editor-container " + CssClasses);
    builder.OpenElement(3, "article");
    builder.AddAttribute(4, "class", "article-content");
    builder.OpenElement(5, "div");
    builder.AddAttribute(6, "class", "editor");
    // This id ties the div to the editor started in OnAfterRenderAsync, which passes Id and not
    // the captured reference.
    builder.AddAttribute(7, "id", Id);
    builder.AddElementReferenceCapture(8, reference => EditorReference = reference);
    builder.CloseElement();
    builder.CloseElement();
    builder.CloseElement();
  }

  [Parameter] public CancellationToken OperationCancellationToken { get; set; }

  #region Inline Style Parameters

  /// <summary>
  /// Each instance gets a fresh version-7 GUID in hyphenated D form unless the parent supplies one,
  /// so several editors on one page get distinct element ids.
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
  /// Appends one declaration per non-empty value in a fixed order. For example, MaxWidth "100%" and
  /// Height "300px" with the rest unset give "max-width:100%;height:300px;". With every value empty
  /// it returns an empty string.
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
