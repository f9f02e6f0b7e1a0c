/*
 * Applies the saved course name, theme, background and maximize choice, then fills the dashboard
 * figures from the database. Adding a golfer or a round saves it through the database service and
 * reloads the whole dashboard, so every figure is refetched after each change. The round dialog
 * gets the current golfer list and the window's theme, and its result is saved only when it is
 * set.
 */
using Microsoft.UI.Windowing;
using Microsoft.UI.Xaml;
using ScoreSettle.Controls;
using ScoreSettle.Dialogs;
using ScoreSettle.Models;
using ScoreSettle.Services;

namespace ScoreSettle;

public sealed partial class MainWindow : Window
{
    private readonly IDatabaseService _db;

    public MainWindow(IDatabaseService db)
    {
        _db = db;
        InitializeComponent();

        var s = App.SettingsService.Current;
        Title = s.CourseName;
        // "System" and any other value that is not an ElementTheme name follow the system theme.
        RootGrid.RequestedTheme = Enum.TryParse<ElementTheme>(s.Theme, out var theme) ? theme : ElementTheme.Default;
        // Like the theme, a value that does not parse falls back, here to Fairway.
        Scene.GolfStyle = Enum.TryParse<GolfBackgroundStyle>(s.BackgroundStyle, out var style) ? style : GolfBackgroundStyle.Fairway;

        // The host maximizes only a window that is already shown.
        if (s.StartMaximized)
            RootGrid.Loaded += (_, _) => (AppWindow.Presenter as OverlappedPresenter)?.Maximize();

        // Not awaited, since a constructor cannot await; the figures fill in when the query
        // returns.
        _ = LoadDashboardAsync();
    }

    private async Task LoadDashboardAsync()
    {
        var stats = await _db.GetDashboardStatsAsync();
        RoundsTodayText.Text = stats.RoundsToday.ToString();
        RoundsWeekText.Text = stats.RoundsThisWeek.ToString();
        RoundsMonthText.Text = stats.RoundsThisMonth.ToString();
        // F2 gives two decimals, e.g. 1234.5 shows as $1234.50.
        RevenueText.Text = $"${stats.RevenueThisMonth:F2}";
        CollectedText.Text = $"${stats.CollectedThisMonth:F2}";
        BalanceText.Text = stats.GolfersWithBalance.ToString();
        ActivityList.ItemsSource = stats.RecentActivity;
    }

    private async void OnAddGolferClick(object sender, RoutedEventArgs e)
    {
        var name = GolferNameBox.Text.Trim();
        // A blank or whitespace-only name saves nothing and skips the reload.
        if (name.Length == 0) return;
        await _db.SaveGolferAsync(new Golfer { Name = name });
        GolferNameBox.Text = "";
        await LoadDashboardAsync();
    }

    private async void OnAddRoundClick(object sender, RoutedEventArgs e)
    {
        var dialog = new AddRoundDialog(await _db.GetGolfersAsync())
        {
            XamlRoot = RootGrid.XamlRoot,
            RequestedTheme = RootGrid.RequestedTheme,
        };
        await dialog.ShowAsync();
        // Result stays null when the dialog is cancelled.
        if (dialog.Result is null) return;
        await _db.SaveRoundAsync(dialog.Result);
        await LoadDashboardAsync();
    }
}
