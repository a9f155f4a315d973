/*
 * Tests the runtimes with a null JS runtime. The test expects Markdown-to-HTML conversion,
 * including heading ids, tables and task lists, to work without one. It also expects editor calls
 * made before InitializeEditor to fail.
 */
namespace Substantive.Blazor.Markdown.Tests;

public class MarkdownRuntimeTests
{
  [Fact]
  public async Task ParseMarkdownToHtmlAsync_uses_the_advanced_extensions()
  {
    var parser = new MarkdownParserJSRuntime(null!);

    var html = await parser.ParseMarkdownToHtmlAsync("# Title\n\n| a | b |\n|---|---|\n| 1 | 2 |\n\n- [x] done\n");

    Assert.Contains("<h1 id=\"title\">Title</h1>", html);
    Assert.Contains("<td>1</td>", html);
    Assert.Contains("<input disabled=\"disabled\" type=\"checkbox\" checked=\"checked\" />", html);
    // A null input is expected to give an empty string, not an exception.
    Assert.Equal(string.Empty, await parser.ParseMarkdownToHtmlAsync(null!));
  }

  [Fact]
  public async Task Editor_runtimes_refuse_calls_before_InitializeEditor()
  {
    foreach (IMarkdownEditor editor in new IMarkdownEditor[] { new CKEditorJSRuntime(null!), new MilkdownEditorJSRuntime(null!) })
    {
      // The initialization check runs before any JS call, so the null runtime is never touched
      // here.
      Assert.Equal("Editor is not initialized.", (await Assert.ThrowsAsync<InvalidOperationException>(() => editor.GetContent().AsTask())).Message);
      await Assert.ThrowsAsync<InvalidOperationException>(() => editor.ToggleBold().AsTask());
    }
  }
}
