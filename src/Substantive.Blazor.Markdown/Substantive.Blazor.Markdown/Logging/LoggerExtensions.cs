/*
 * Gives ILogger a scope helper that tags log entries with an operation's name and id, plus one
 * source-generated method per log level that writes a free-text message with an exception. Every
 * level shares the single {message} template but has its own event id and event name, so entries
 * can be filtered by that id.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Logging;

namespace Substantive.ComponentModel.Blazor.Logging;

/// <summary>
/// Provides extension methods for logging.
/// </summary>
[ExcludeFromCodeCoverage]
public static partial class LoggerExtensions
{
  /// <summary>
  /// Built once by DefineScope and reused for every call; the two arguments fill the OperationName
  /// and OperationId placeholders in that order.
  /// </summary>
  private static readonly Func<ILogger, string, Guid, IDisposable> OperationLogScope =
    LoggerMessage.DefineScope<string, Guid>("OperationName: {OperationName}, OperationId: {OperationId}");

  /// <summary>
  /// Returns the scope handle; entries logged through this logger carry both values until the
  /// caller disposes it, so wrap the operation in a using.
  /// </summary>
  public static IDisposable BeginOperationScope(this ILogger logger, string operationName, Guid operationId) =>
    OperationLogScope(logger, operationName, operationId);

  /// <summary>
  /// Event ids step by 10000 per level, from 10000 for Trace to 60000 for Critical. With
  /// SkipEnabledCheck false, the generated body checks whether the level is enabled before it
  /// formats anything.
  /// </summary>
  [LoggerMessage(EventId = 10000, EventName = "GenericTraceLog", Message = "{message}", Level = LogLevel.Trace, SkipEnabledCheck = false)]
  public static partial void LogTrace(this ILogger logger, string message, Exception? exception = null);

  [LoggerMessage(EventId = 20000, EventName = "GenericDebugLog", Message = "{message}", Level = LogLevel.Debug, SkipEnabledCheck = false)]
  public static partial void LogDebug(this ILogger logger, string message, Exception? exception = null);

  [LoggerMessage(EventId = 30000, EventName = "GenericInformationLog", Message = "{message}", Level = LogLevel.Information, SkipEnabledCheck = false)]
  public static partial void LogInfo(this ILogger logger, string message, Exception? exception = null);

  [LoggerMessage(EventId = 40000, EventName = "GenericWarningLog", Message = "{message}", Level = LogLevel.Warning, SkipEnabledCheck = false)]
  public static partial void LogWarning(this ILogger logger, string message, Exception? exception = null);

  /// <summary>
  /// Error and Critical take the exception first and default the message to an empty string.
  /// </summary>
  [LoggerMessage(EventId = 50000, EventName = "GenericErrorLog", Message = "{message}", Level = LogLevel.Error, SkipEnabledCheck = false)]
  public static partial void LogError(this ILogger logger, Exception exception, string message = "");

  /// <summary>
  /// Unlike the other five, SkipEnabledCheck is true here, so the generated body writes without
  /// first asking whether Critical is enabled.
  /// </summary>
  [LoggerMessage(EventId = 60000, EventName = "GenericCriticalLog", Message = "{message}", Level = LogLevel.Critical, SkipEnabledCheck = true)]
  public static partial void LogCritical(this ILogger logger, Exception exception, string message = "");
}
