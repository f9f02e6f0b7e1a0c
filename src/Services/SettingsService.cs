/*
 * Loads and saves AppSettings as indented JSON under LocalAppData, and raises SettingsChanged
 * after a successful save. Current holds defaults until Load reads the file. Both methods swallow
 * errors. An unreadable or malformed file yields defaults. A failed save leaves Current unchanged
 * and notifies no listeners.
 */
using System.Text.Json;
using ScoreSettle.Models;

namespace ScoreSettle.Services;

public class SettingsService
{
    private static readonly JsonSerializerOptions JsonOptions = new() { WriteIndented = true };
    private readonly string _settingsPath;
    private AppSettings _current = new();

    public event EventHandler<AppSettings>? SettingsChanged;

    public AppSettings Current => _current;

    public SettingsService()
        : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScoreSettle", "settings.json"))
    { }

    public SettingsService(string settingsPath) => _settingsPath = settingsPath;

    public void Load()
    {
        try
        {
            if (!File.Exists(_settingsPath))
            {
                _current = new AppSettings();
                return;
            }
            var json = File.ReadAllText(_settingsPath);
            // A file containing the JSON literal null deserializes to null, so the fallback keeps
            // Current non-null.
            _current = JsonSerializer.Deserialize<AppSettings>(json) ?? new AppSettings();
        }
        catch { _current = new AppSettings(); }
    }

    public void Save(AppSettings settings)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_settingsPath)!);
            var json = JsonSerializer.Serialize(settings, JsonOptions);
            File.WriteAllText(_settingsPath, json);
            // Current is replaced only after the write succeeds, and listeners receive that same
            // instance.
            _current = settings;
            SettingsChanged?.Invoke(this, settings);
        }
        catch { }
    }

    // Where the database and logs live
    public static string DatabasePath =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScoreSettle", "scoresettle.db");

    /// <summary>
    /// The log folder sits beside the database and settings file in the same ScoreSettle folder.
    /// </summary>
    public static string LogFolder =>
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ScoreSettle", "logs");

}
