/*
 * Checks that LogInfo inside BeginOperationScope records an Information event with id 30000 and
 * the given message. It also checks that exactly one scope is attached and that it exposes
 * OperationName and OperationId as key-value pairs.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Testing;
using Substantive.ComponentModel.Blazor.Logging;

namespace Substantive.Blazor.Markdown.Tests;

public class LoggerExtensionsTests
{
  [Fact]
  public void LogInfo_in_an_operation_scope_writes_the_event_and_the_scope()
  {
    var logger = new FakeLogger();
    var operationId = Guid.NewGuid();

    using (logger.BeginOperationScope("Save", operationId))
    {
      logger.LogInfo("saved");
    }

    var record = logger.LatestRecord;
    Assert.Equal((30000, LogLevel.Information, "saved"), (record.Id.Id, record.Level, record.Message));
    // The scope is read as key-value pairs, then turned into a dictionary for lookup by name.
    var scope = Assert.IsAssignableFrom<IEnumerable<KeyValuePair<string, object?>>>(Assert.Single(record.Scopes)).ToDictionary();
    Assert.Equal("Save", scope["OperationName"]);
    Assert.Equal(operationId, scope["OperationId"]);
  }
}
