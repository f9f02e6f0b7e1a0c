/*
 * Declares four logging levels; Error and Fatal optionally carry an exception.
 */
namespace ScoreSettle.Services;

public interface ILoggingService
{
    void Info(string message);
    void Debug(string message);
    void Error(string message, Exception? ex = null);
    void Fatal(string message, Exception? ex = null);
}
