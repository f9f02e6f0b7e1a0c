/*
 * Loads settings, builds logging and the database from their paths, then shows the main window;
 * closing it closes the database, then logging.
 */
using Microsoft.UI.Xaml;
using ScoreSettle.Services;

namespace ScoreSettle;

public partial class App : Application
{
    /// <summary>
    /// The one settings service; loaded at launch, read by the windows and dialogs.
    /// </summary>
    public static SettingsService SettingsService { get; } = new();

    public App() => InitializeComponent();

    protected override async void OnLaunched(LaunchActivatedEventArgs args)
    {
        SettingsService.Load();
        var log = new LoggingService(SettingsService.LogFolder);
        var db = new DatabaseService(SettingsService.DatabasePath, log);
        // Awaited before the window exists, so the dashboard's first query finds the database
        // open.
        await db.InitializeAsync();

        var window = new MainWindow(db);
        window.Closed += async (_, _) =>
        {
            await db.CloseAsync();
            LoggingService.Shutdown();
        };
        window.Activate();
    }
}
