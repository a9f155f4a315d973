/*
 * Implements IMarkdownEditor by driving a browser editor through a JavaScript module shipped with
 * this assembly. The module is imported lazily on first use and then shared by every call.
 * InitializeEditor must run first, because it creates the script-side editor handle that
 * GetContent and each formatting command pass back to the module; until then those methods throw
 * InvalidOperationException. Each formatting command is one generic invokeEditorCommand call that
 * names the command. DisposeAsync releases the .NET object reference given to script and then the
 * module.
 */
using System.Reflection;
using Microsoft.JSInterop;

namespace Substantive.Blazor.Markdown;

public class CKEditorJSRuntime : IAsyncDisposable, IMarkdownEditor
{
  /// <summary>
  /// Lazy so the import starts only when first needed and happens once; each caller then awaits the
  /// same Task.
  /// </summary>
  private readonly Lazy<Task<IJSObjectReference>> jsModuleTask;
  /// <summary>
  /// Script-side editor handle returned by initializeCKEditor; null means the editor is not
  /// initialized yet.
  /// </summary>
  private object editorInstance;
  /// <summary>
  /// Lets script call back into the component; kept so it can be disposed along with this object.
  /// </summary>
  private IDisposable? componentReference;

  public CKEditorJSRuntime(IJSRuntime jsRuntime) =>
    jsModuleTask = new(() => jsRuntime.InvokeAsync<IJSObjectReference>("import", $"./_content/{GetType().GetTypeInfo().Assembly.GetName().Name}/dist/js/JSInteropAdapter.bundle.js").AsTask());

  public async ValueTask InitializeEditor(string elementId, string content, object component, CancellationToken cancellationToken = default)
  {
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    // The reference wraps the component passed in, so script callbacks such as
    // OnEditorContentChanged land on that component.
    componentReference = DotNetObjectReference.Create(component);
    // The license key is sent only when the component is a CKEditor; for any other component null
    // is passed.
    editorInstance = await jsModule.InvokeAsync<IJSObjectReference>("initializeCKEditor", cancellationToken,
      elementId, content, componentReference, (component as CKEditor)?.LicenseKey).ConfigureAwait(false);
  }

  public async ValueTask<string> GetContent(CancellationToken cancellationToken = default)
  {
    if (editorInstance == null) { throw new InvalidOperationException("Editor is not initialized."); }
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    // The "CKEditor" argument names the editor kind to the shared module.
    return await jsModule.InvokeAsync<string>("getContent", cancellationToken, editorInstance, "CKEditor").ConfigureAwait(false);
  }

  public async ValueTask ToggleBold(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("toggleBold", cancellationToken).ConfigureAwait(false);

  public async ValueTask ToggleItalic(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("toggleItalic", cancellationToken).ConfigureAwait(false);

  public async ValueTask InsertTable(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("insertTable", cancellationToken).ConfigureAwait(false);

  public async ValueTask ToggleUndo(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("toggleUndo", cancellationToken).ConfigureAwait(false);

  public async ValueTask ToggleRedo(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("toggleRedo", cancellationToken).ConfigureAwait(false);

  public async ValueTask ToggleStrikethrough(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("toggleStrikethrough", cancellationToken).ConfigureAwait(false);

  public async ValueTask WrapInBlockQuote(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("wrapInBlockQuote", cancellationToken).ConfigureAwait(false);

  public async ValueTask WrapInCodeBlock(CancellationToken cancellationToken = default) =>
    await InvokeEditorCommandAsync("wrapInCodeBlock", cancellationToken).ConfigureAwait(false);

  public ValueTask WrapInOrderlist(CancellationToken cancellationToken = default) =>
    InvokeEditorCommandAsync("wrapInOrderList", cancellationToken);

  public ValueTask WrapInUnorderlist(CancellationToken cancellationToken = default) =>
    InvokeEditorCommandAsync("wrapInUnorderList", cancellationToken);

  /// <summary>
  /// Shared by every formatting method: it checks initialization, then passes the editor handle,
  /// the editor kind and the command name to the module.
  /// </summary>
  private async ValueTask InvokeEditorCommandAsync(string command, CancellationToken cancellationToken)
  {
    if (editorInstance == null) { throw new InvalidOperationException("Editor is not initialized."); }
    var jsModule = await jsModuleTask.Value.ConfigureAwait(false);
    await jsModule.InvokeVoidAsync("invokeEditorCommand", cancellationToken, editorInstance, "CKEditor", command).ConfigureAwait(false);
  }


  public async ValueTask DisposeAsync()
  {
    // If the module was never imported, no editor handle or object reference exists either,
    // because InitializeEditor reads the module before creating the reference, so there is nothing
    // to release.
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
