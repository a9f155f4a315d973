/*
 * Lets a component accept sizing, spacing and CSS class settings, and build an inline style from
 * them.
 */
namespace Substantive.ComponentModel.Blazor;

public interface IInlineStyleParameters
{
  string MaxWidth { get; set; }
  string Width { get; set; }
  string MaxHeight { get; set; }
  string Height { get; set; }
  string Padding { get; set; }
  string Margin { get; set; }
  string CssClasses { get; set; }

  string GenerateInlineStyle();
}
