/*
 * Configures Serilog's global static logger and forwards ILoggingService calls to it.
 * NullLoggingService discards every message for callers given no logger. Because Log.Logger is
 * static, constructing a second LoggingService replaces the earlier configuration. Shutdown
 * flushes whichever logger is current.
 */
using Serilog;

namespace ScoreSettle.Services;

/// <summary>
/// Wraps Serilog behind ILoggingService.
/// </summary>
public class LoggingService : ILoggingService
{
    public LoggingService(string logFolder)
    {
        Directory.CreateDirectory(logFolder);

        // Rolls daily, with Serilog adding the day to the file name before the extension. Only the
        // seven newest files are kept, and Debug and above are written.
        Log.Logger = new LoggerConfiguration()
            .MinimumLevel.Debug()
            .WriteTo.File(
                Path.Combine(logFolder, "scoresettle-.log"),
                rollingInterval: RollingInterval.Day,
                retainedFileCountLimit: 7,
                fileSizeLimitBytes: 1024 * 1024 * 1024, // 1 GB per file
                outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss.fff} [{Level:u3}] {Message:lj}{NewLine}{Exception}"
            )
            .CreateLogger();
    }

    public void Info(string message) => Log.Information(message);
    public void Debug(string message) => Log.Debug(message);
    /// <summary>
    /// Serilog takes the exception first; a null ex logs only the message.
    /// </summary>
    public void Error(string message, Exception? ex = null) => Log.Error(ex, message);
    public void Fatal(string message, Exception? ex = null) => Log.Fatal(ex, message);

    public static void Shutdown() => Log.CloseAndFlush();
}

/// <summary>No-op logger.</summary>
public sealed class NullLoggingService : ILoggingService
{
    public static readonly NullLoggingService Instance = new();
    public void Info(string message) { }
    public void Debug(string message) { }
    public void Error(string message, Exception? ex = null) { }
    public void Fatal(string message, Exception? ex = null) { }
}
