/*
 * Renders Markdown text as an HTML article. Whenever parameters are set, Content is converted to
 * HTML by the injected IMarkdownParser and then passed through a shared HtmlSanitizer that also
 * allows class and id attributes. The result is emitted as raw markup inside an article element
 * that carries the inline style and classes.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Ganss.Xss;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Substantive.ComponentModel.Blazor;

namespace Substantive.Blazor.Markdown;

[InlineStyleParameters]
public class MarkdownArticle : ComponentBase, IInlineStyleParameters
{
  [Inject] private IMarkdownParser MarkdownParser { get; set; } = null!;
  [Parameter] public string Content { get; set; } = null!;

  private string htmlContent;

  // Built once: its allow-lists are only read, so one instance serves every article.
  private static readonly HtmlSanitizer Sanitizer = new() { AllowedAttributes = { "class", "id" } };

  protected override async Task OnParametersSetAsync()
  {
    // Redone on every parameter set, so a new Content is reparsed and resanitized before the next
    // render.
    htmlContent = Sanitizer.Sanitize(await MarkdownParser.ParseMarkdownToHtmlAsync(Content).ConfigureAwait(false));
  }

  protected override void OnInitialized()
  {
    // Runs once per instance; a null CssClasses becomes " article-content".
    CssClasses += " article-content";
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenElement(0, "article");
    builder.AddAttribute(1, "class", CssClasses);
    builder.AddAttribute(2, "style", GenerateInlineStyle());
    // MarkupString inserts the sanitized HTML unescaped; without the cast, the tags would be shown
    // as text.
    builder.AddContent(3, (MarkupString)htmlContent);
    builder.CloseElement();
  }

  #region Inline Style Parameters

  [Parameter] public string MaxWidth { get; set; } = "100%";
  [Parameter] public string Width { get; set; }
  [Parameter] public string MaxHeight { get; set; }
  [Parameter] public string Height { get; set; }
  [Parameter] public string Padding { get; set; }
  [Parameter] public string Margin { get; set; }
  [Parameter] public string CssClasses { get; set; }

  /// <summary>
  /// Follows the same rules as the editors, with one declaration per non-empty value; for example,
  /// only the default MaxWidth gives "max-width:100%;".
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
