/*
 * Holds user preferences with their defaults; SettingsService falls back to a fresh instance when
 * loading fails, so these initializers then apply.
 */
namespace ScoreSettle.Models;

public class AppSettings
{
    public string CourseName { get; set; } = "My Golf Course";
    public decimal DefaultGreenFee { get; set; }
    public decimal DefaultGreenFee9 { get; set; }
    public int DefaultHoles { get; set; } = 18;
    public string Theme { get; set; } = "System";
    public bool ShowBalanceWarnings { get; set; } = true;
    public bool StartMaximized { get; set; }
    public string? LastBackupDirectory { get; set; }
    public string BackgroundStyle { get; set; } = "Fairway";
}
