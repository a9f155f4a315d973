/*
 * Drives a Milkdown editor in the browser through a shared JS interop module that is imported once
 * per instance, on first use. InitializeEditor creates the editor and keeps its JS handle, along
 * with a .NET reference to the component that JS can call back. GetContent and every command pass
 * that handle and the editor type to the module's generic getContent and invokeEditorCommand
 * functions. DisposeAsync releases the component reference and the module, but only if the module
 * was ever requested.
 */
using System.Reflection;
using Microsoft.JSInterop;

namespace Substantive.Blazor.Markdown;

public class MilkdownEditorJSRuntime : IAsyncDisposable, IMarkdownEditor
{
  /// <summary>
  /// Passed with each call so the shared module knows which editor kind the handle belongs to.
  /// </summary>
  private const string EditorType = "Milkdown";
  /// <summary>
  /// Lazy defers the import until first use, and every later call awaits the same task.
  /// </summary>
  private readonly Lazy<Task<IJSObjectReference>> jsModuleTask;
  private IJSObjectReference? editorInstance;
  private IDisposable? componentReference;

  public MilkdownEditorJSRuntime(IJSRuntime jsRuntime) =>
    jsModuleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import", $"./_content/{GetType().GetTypeInfo().Assembly.GetName().Name}/dist/js/JSInteropAdapter.bundle.js").AsTask());

  public async ValueTask InitializeEditor(string elementId, string content, object component, CancellationToken cancellationToken = default)
  {
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    // Kept in a field so DisposeAsync can release it; JS uses it to call back into the component.
    componentReference = DotNetObjectReference.Create(component);
    editorInstance = await jsModule.InvokeAsync<IJSObjectReference>("initializeMilkdownEditor", cancellationToken,
      elementId, content, componentReference).ConfigureAwait(false);
  }

  public async ValueTask<string> GetContent(CancellationToken cancellationToken = default)
  {
    // Checked before the module is awaited, so an uninitialized call fails without any JS interop.
    if (editorInstance == null) { throw new InvalidOperationException("Editor is not initialized."); }
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    return await jsModule.InvokeAsync<string>("getContent", cancellationToken, editorInstance, EditorType).ConfigureAwait(false);
  }

  public ValueTask ToggleBold(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("toggleBold", cancellationToken);

  public ValueTask ToggleItalic(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("toggleItalic", cancellationToken);

  public ValueTask InsertTable(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("insertTable", cancellationToken);

  public ValueTask ToggleUndo(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("toggleUndo", cancellationToken);

  public ValueTask ToggleRedo(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("toggleRedo", cancellationToken);

  public ValueTask ToggleStrikethrough(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("toggleStrikethrough", cancellationToken);

  public ValueTask WrapInBlockQuote(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("wrapInBlockQuote", cancellationToken);

  public ValueTask WrapInCodeBlock(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("wrapInCodeBlock", cancellationToken);

  /// <summary>
  /// The JS command names use "OrderList" and "UnorderList", spelled differently from these method
  /// names.
  /// </summary>
  public ValueTask WrapInOrderlist(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("wrapInOrderList", cancellationToken);

  public ValueTask WrapInUnorderlist(CancellationToken cancellationToken = default) => InvokeEditorCommandAsync("wrapInUnorderList", cancellationToken);

  private async ValueTask InvokeEditorCommandAsync(string command, CancellationToken cancellationToken)
  {
    // Shared by all commands: each one requires an initialized editor and sends its command name
    // to the module.
    if (editorInstance == null) { throw new InvalidOperationException("Editor is not initialized."); }
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    await jsModule.InvokeVoidAsync("invokeEditorCommand", cancellationToken, editorInstance, EditorType, command).ConfigureAwait(false);
  }

  public async ValueTask DisposeAsync()
  {
    // If the module was never requested, nothing was created in JS, so there is nothing to
    // release.
    if (!jsModuleTask.IsValueCreated) { return; }
    componentReference?.Dispose();
    try
    {
      var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
      await jsModule.DisposeAsync().ConfigureAwait(false);
    }
    catch (JSDisconnectedException) { }
    catch (ObjectDisposedException) { }
    GC.SuppressFinalize(this);
  }
}
