/*
 * Lets a component accept a cancellation token for its operations.
 */
namespace Substantive.ComponentModel.Blazor;

public interface ICancellationParameters
{
  CancellationToken OperationCancellationToken { get; set; }
}
