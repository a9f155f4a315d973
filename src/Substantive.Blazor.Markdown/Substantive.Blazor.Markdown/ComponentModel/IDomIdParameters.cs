/*
 * Lets a component accept the DOM id of its element.
 */
namespace Substantive.ComponentModel.Blazor;

public interface IDomIdParameters
{
  string Id { get; set; }
}
