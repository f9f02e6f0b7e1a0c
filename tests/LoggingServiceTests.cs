/*
 * Checks that logged lines, tagged by level and carrying the exception text for errors, reach a
 * file named with today's date once the static Shutdown has run.
 */
using ScoreSettle.Services;
using Xunit;

namespace ScoreSettle.Tests;

public sealed class LoggingServiceTests
{
    [Fact]
    public void Lines_reach_the_day_file_once_Shutdown_has_run()
    {
        using var folder = new TempFolder();
        var logFolder = Path.Combine(folder.Path, "logs");
        ILoggingService log = new LoggingService(logFolder);

        log.Info("Round saved");
        log.Error("Save failed", new InvalidOperationException("disk full"));
        // Called before reading, because the lines are only expected in the file after it.
        LoggingService.Shutdown();

        var text = File.ReadAllText(Path.Combine(logFolder, $"scoresettle-{DateTime.Now:yyyyMMdd}.log"));
        Assert.Contains("[INF] Round saved", text);
        Assert.Contains("[ERR] Save failed", text);
        Assert.Contains("System.InvalidOperationException: disk full", text);
    }
}
