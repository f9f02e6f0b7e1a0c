/*
 * Desktop entry point: hosts the App on X11 and runs it until exit.
 */
using Uno.UI.Hosting;

namespace ScoreSettle;

public class Program
{
    [STAThread]
    public static void Main(string[] args)
    {
        UnoPlatformHostBuilder.Create()
            .App(() => new App())
            .UseX11()
            .Build()
            .Run();
    }
}
