namespace ScoreSettle.Tests;

/// <summary>
/// A fresh folder under the system's temporary folder, deleted with everything in it.
/// </summary>
public sealed class TempFolder : IDisposable
{
    public string Path { get; } = Directory.CreateTempSubdirectory("scoresettle-").FullName;

    public void Dispose() => Directory.Delete(Path, recursive: true);
}
