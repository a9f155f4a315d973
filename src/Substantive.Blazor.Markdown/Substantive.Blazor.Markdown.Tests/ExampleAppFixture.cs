/*
 * Test fixture that xUnit starts before the browser tests and tears down after them.
 * InitializeAsync finds the repository root, runs the example through dotnet run on a free
 * loopback port, and polls it until it answers. It then launches headless Chromium from the PATH
 * through Playwright. BaseUrl and Browser are set only after InitializeAsync completes, and
 * DisposeAsync closes the browser before it kills the app.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using Microsoft.Playwright;

namespace Substantive.Blazor.Markdown.Tests;

/// <summary>Starts the example as the README does, on a free loopback port, and Debian's chromium to drive it.</summary>
public sealed class ExampleAppFixture : IAsyncLifetime
{
  private Process app = null!;
  private IPlaywright playwright = null!;
  public IBrowser Browser { get; private set; } = null!;
  public string BaseUrl { get; private set; } = null!;

  public async Task InitializeAsync()
  {
    var root = AppContext.BaseDirectory;
    // Walks up from the test binaries until it reaches a directory containing .ci, which is used
    // as the root for the relative project path.
    while (!Directory.Exists(Path.Combine(root, ".ci"))) { root = Path.GetDirectoryName(root)!; }
    BaseUrl = $"http://127.0.0.1:{FreePort()}";
    app = Process.Start(new ProcessStartInfo("dotnet", $"run --project src/Substantive.Blazor.Markdown/Substantive.Blazor.Markdown.Example --urls {BaseUrl}") { WorkingDirectory = root })!;
    using var http = new HttpClient();
    // Polls every 500 ms until the root URL returns a success status, and gives up if the process
    // exits or three minutes pass.
    for (var started = Stopwatch.StartNew(); !await RespondsAsync(http).ConfigureAwait(false); await Task.Delay(500).ConfigureAwait(false))
    {
      if (app.HasExited || started.Elapsed > TimeSpan.FromMinutes(3)) { throw new InvalidOperationException("The example did not start."); }
    }
    playwright = await Playwright.CreateAsync().ConfigureAwait(false);
    Browser = await playwright.Chromium.LaunchAsync(new()
    {
      ExecutablePath = Chromium(),
      Headless = true,
      Args = ["--no-sandbox", "--disable-gpu", "--disable-background-networking", "--disable-component-update", "--no-first-run", "--disable-sync"]
    }).ConfigureAwait(false);
  }

  public async Task DisposeAsync()
  {
    await Browser.DisposeAsync().ConfigureAwait(false);
    playwright.Dispose();
    // Kills the whole process tree, so the app process that dotnet run launched stops along with
    // it.
    app.Kill(entireProcessTree: true);
  }

  /// <summary>
  /// Returns false on connection errors so polling continues while the server is still starting.
  /// </summary>
  private async Task<bool> RespondsAsync(HttpClient http)
  {
    try { return (await http.GetAsync(BaseUrl).ConfigureAwait(false)).IsSuccessStatusCode; }
    catch (HttpRequestException) { return false; }
  }

  /// <summary>
  /// Binding to port 0 lets the OS choose a free loopback port; the listener is released on return,
  /// which leaves that port for the app.
  /// </summary>
  private static int FreePort()
  {
    using var listener = new TcpListener(IPAddress.Loopback, 0);
    listener.Start();
    return ((IPEndPoint)listener.LocalEndpoint).Port;
  }

  /// <summary>
  /// Asks sh for chromium's path on the PATH and trims the trailing newline.
  /// </summary>
  private static string Chromium()
  {
    using var shell = Process.Start(new ProcessStartInfo("sh", ["-c", "command -v chromium"]) { RedirectStandardOutput = true })!;
    return shell.StandardOutput.ReadToEnd().Trim();
  }
}
