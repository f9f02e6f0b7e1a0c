/*
 * Tests the settings service's JSON file. Loading a missing, broken or null file gives the
 * defaults, and a partial file keeps the defaults for absent properties. Saving round-trips
 * through a new service and raises SettingsChanged, while a failed save leaves Current and the
 * listeners untouched.
 */
using System.Text.Json;
using ScoreSettle.Models;
using ScoreSettle.Services;
using Xunit;

namespace ScoreSettle.Tests;

public sealed class SettingsServiceTests : IDisposable
{
    private readonly TempFolder _folder = new();
    private string SettingsPath => Path.Combine(_folder.Path, "settings.json");

    public void Dispose() => _folder.Dispose();

    /// <summary>
    /// Settings are compared as serialized JSON, so all properties are compared at once.
    /// </summary>
    private static string Json(AppSettings settings) => JsonSerializer.Serialize(settings);

    [Theory]
    [InlineData(null)]
    [InlineData("{ \"CourseName\": ")]
    [InlineData("null")]
    public void Load_falls_back_to_the_defaults(string? fileText)
    {
        // In the null case no file is written at all.
        if (fileText is not null) File.WriteAllText(SettingsPath, fileText);
        var service = new SettingsService(SettingsPath);
        service.Load();
        Assert.Equal(Json(new AppSettings()), Json(service.Current));
    }

    [Fact]
    public void Load_keeps_the_default_of_a_missing_property()
    {
        File.WriteAllText(SettingsPath, "{ \"CourseName\": \"Pine Hollow\", \"DefaultGreenFee9\": 15 }");
        var service = new SettingsService(SettingsPath);
        service.Load();
        // CourseName and DefaultGreenFee9 come from the file, while DefaultHoles 18 and
        // BackgroundStyle Fairway are defaults.
        Assert.Equal(("Pine Hollow", 15m, 18, "Fairway"),
            (service.Current.CourseName, service.Current.DefaultGreenFee9, service.Current.DefaultHoles, service.Current.BackgroundStyle));
    }

    [Fact]
    public void Save_writes_what_Load_reads_and_tells_listeners()
    {
        // The folder named new does not exist yet, so Save must create it.
        var service = new SettingsService(Path.Combine(_folder.Path, "new", "settings.json"));
        AppSettings? told = null;
        service.SettingsChanged += (_, s) => told = s;
        var settings = new AppSettings { CourseName = "Pine Hollow", Theme = "Dark", DefaultHoles = 9, StartMaximized = true };

        service.Save(settings);
        Assert.Same(settings, service.Current);
        Assert.Same(settings, told);

        var reloaded = new SettingsService(Path.Combine(_folder.Path, "new", "settings.json"));
        reloaded.Load();
        Assert.Equal(Json(settings), Json(reloaded.Current));
    }

    [Fact]
    public void A_failed_save_changes_nothing()
    {
        // The settings folder's place is taken by a file, so the folder cannot be made.
        var blocked = Path.Combine(_folder.Path, "blocked");
        File.WriteAllText(blocked, "");
        var service = new SettingsService(Path.Combine(blocked, "settings.json"));
        var before = service.Current;
        var told = false;
        service.SettingsChanged += (_, _) => told = true;

        // The test expects this call to return without throwing, even though the write fails.
        service.Save(new AppSettings { CourseName = "Pine Hollow" });

        Assert.Same(before, service.Current);
        Assert.False(told);
    }
}
