/*
 * Browser tests that drive the running example app through Playwright against the address and
 * Chromium instance shared by one ExampleAppFixture for the class. Each test opens its own page,
 * waits until the CKEditor editing area is visible, and then acts through element ids and visible
 * button text. Together the tests cover the live Markdown preview, HTML-to-Markdown conversion,
 * linting, and both editors' value binding and toolbar commands.
 */
using Microsoft.Playwright;
using static Microsoft.Playwright.Assertions;

namespace Substantive.Blazor.Markdown.Tests;

public class BrowserTests(ExampleAppFixture example) : IClassFixture<ExampleAppFixture>
{
  /// <summary>
  /// Waits until the editable area inside #ck is visible, so a test only acts on a page where the
  /// CKEditor instance has been created.
  /// </summary>
  private async Task<IPage> OpenAsync()
  {
    var page = await example.Browser.NewPageAsync();
    await page.GotoAsync(example.BaseUrl);
    await Expect(page.Locator("#ck .ck-editor__editable")).ToBeVisibleAsync();
    return page;
  }

  [Fact]
  public async Task MarkdownArticle_shows_typed_markdown_as_html()
  {
    var page = await OpenAsync();

    await page.FillAsync("#markdown", "## Typed *text*");

    await Expect(page.Locator("article.preview h2 em")).ToHaveTextAsync("text");

    // Raw HTML is expected to reach the preview as an element, but without its onclick attribute,
    // which the next two assertions check separately.
    await page.FillAsync("#markdown", "Raw <b onclick=\"this.remove()\">html</b>");

    await Expect(page.Locator("article.preview b")).ToHaveTextAsync("html");
    await Expect(page.Locator("article.preview b[onclick]")).ToHaveCountAsync(0);
  }

  [Fact]
  public async Task Parser_turns_html_into_markdown()
  {
    var page = await OpenAsync();

    await page.FillAsync("#html", "<h2>Title</h2><p>Some <strong>bold</strong> text</p>");
    await page.ClickAsync("#to-markdown");

    // The expected output writes the h2 as a setext heading with a dashed underline and the strong
    // element as double asterisks.
    await Expect(page.Locator("#html-as-markdown")).ToHaveTextAsync("Title\n-----\n\nSome **bold** text");
  }

  [Fact]
  public async Task Parser_lints_markdown()
  {
    var page = await OpenAsync();

    // Without a space after the hash, the line should be reported under rule MD018; the corrected
    // line that follows should give an empty result.
    await page.FillAsync("#markdown", "#Heading\n");
    await page.ClickAsync("#lint");
    await Expect(page.Locator("#lint-result")).ToContainTextAsync("MD018");

    await page.FillAsync("#markdown", "# Heading\n");
    await page.ClickAsync("#lint");
    await Expect(page.Locator("#lint-result")).ToHaveTextAsync("");
  }

  [Fact]
  public async Task CKEditor_binds_its_value_and_runs_commands()
  {
    var page = await OpenAsync();
    var editor = page.Locator("#ck");
    var getContent = editor.Locator("button", new() { HasText = "GetContent()" });
    var content = editor.Locator(".content");

    await getContent.ClickAsync();
    await Expect(content).ToHaveTextAsync("# CKEditor\n\nHello world");

    await editor.Locator(".ck-editor__editable p").ClickAsync();
    await page.Keyboard.PressAsync("End");
    await page.Keyboard.TypeAsync(" typed");
    // The bound .value is checked after typing, without GetContent, so it shows that keystrokes
    // flow back through the binding.
    await Expect(editor.Locator(".value")).ToHaveTextAsync("# CKEditor\n\nHello world typed");

    // ContainText is used because select-all also covers the heading, so only the bolded paragraph
    // text is asserted.
    await page.Keyboard.PressAsync("Control+A");
    await editor.Locator(".commands button", new() { HasText = "Bold" }).ClickAsync();
    await getContent.ClickAsync();
    await Expect(content).ToContainTextAsync("**Hello world typed**");
  }

  [Fact]
  public async Task MilkdownEditor_binds_its_value_and_runs_commands()
  {
    var page = await OpenAsync();
    var editor = page.Locator("#milkdown");
    var getContent = editor.Locator("button", new() { HasText = "GetContent()" });
    var content = editor.Locator(".content");
    // Milkdown mounts separately from CKEditor, so its ProseMirror surface is awaited before
    // clicking into it.
    await Expect(editor.Locator(".ProseMirror")).ToBeVisibleAsync();

    await getContent.ClickAsync();
    // Milkdown's output ends with a newline, unlike CKEditor's.
    await Expect(content).ToHaveTextAsync("# Milkdown\n\nHello world\n");

    await editor.Locator(".ProseMirror p").ClickAsync();
    await page.Keyboard.PressAsync("End");
    // End followed by Shift+Home selects just the paragraph's line, so Bold wraps only "Hello
    // world".
    await page.Keyboard.PressAsync("Shift+Home");
    await editor.Locator(".commands button", new() { HasText = "Bold" }).ClickAsync();
    await getContent.ClickAsync();
    await Expect(content).ToHaveTextAsync("# Milkdown\n\n**Hello world**\n");
    await Expect(editor.Locator(".value")).ToHaveTextAsync("# Milkdown\n\n**Hello world**\n");

    // Undo should drop the bold and return the content to its starting text.
    await editor.Locator(".commands button", new() { HasText = "Undo" }).ClickAsync();
    await getContent.ClickAsync();
    await Expect(content).ToHaveTextAsync("# Milkdown\n\nHello world\n");
  }
}
