/*
 * Tests the database service against a real file, with a fresh temporary folder for each test.
 * Each test gets a new service that is initialized before it and closed after it, and the folder
 * is deleted at the end. The helpers save golfers, rounds and payments, and later calls rely on
 * the saved golfer object then holding its Id. The tests cover golfer totals and soft delete,
 * newest-first lists with looked-up names, the dashboard's date boundaries, and the need for
 * InitializeAsync.
 */
using ScoreSettle.Models;
using ScoreSettle.Services;
using Xunit;

namespace ScoreSettle.Tests;

public sealed class DatabaseServiceTests : IAsyncLifetime
{
    private readonly TempFolder _folder = new();
    private DatabaseService _db = null!;

    public async Task InitializeAsync()
    {
        _db = new DatabaseService(Path.Combine(_folder.Path, "scoresettle.db"));
        await _db.InitializeAsync();
    }

    public async Task DisposeAsync()
    {
        await _db.CloseAsync();
        _folder.Dispose();
    }

    private async Task<Golfer> AddGolferAsync(string name)
    {
        var golfer = new Golfer { Name = name };
        await _db.SaveGolferAsync(golfer);
        return golfer;
    }

    private Task AddRoundAsync(int golferId, DateTime playedAt, decimal fee, int holes = 18) =>
        _db.SaveRoundAsync(new Round { GolferId = golferId, PlayedAt = playedAt, GreenFee = fee, HolesPlayed = holes });

    private Task AddPaymentAsync(int golferId, DateTime paidAt, decimal amount) =>
        _db.SavePaymentAsync(new Payment { GolferId = golferId, PaidAt = paidAt, Amount = amount, Method = "Cash" });

    [Fact]
    public async Task Golfers_are_listed_with_totals_updated_and_soft_deleted()
    {
        var ann = await AddGolferAsync("Ann Lee");
        await AddRoundAsync(ann.Id, DateTime.Now, 40m);
        await AddPaymentAsync(ann.Id, DateTime.Now, 15m);

        var listed = Assert.Single(await _db.GetGolfersAsync());
        // Balance is fees minus paid: 40 - 15 = 25.
        Assert.Equal(("Ann Lee", true, 40m, 15m, 25m), (listed.Name, listed.IsActive, listed.TotalFees, listed.TotalPaid, listed.Balance));

        listed.Name = "Ann Ray";
        await _db.SaveGolferAsync(listed);
        var updated = await _db.GetGolferAsync(ann.Id);
        Assert.Equal("Ann Ray", updated!.Name);
        // An update must keep the creation time set by the first save.
        Assert.Equal(ann.CreatedAt, updated.CreatedAt);

        // Deleting only marks the golfer inactive: the default list drops it, but the inactive
        // listing still sums its fees and its round remains.
        await _db.DeleteGolferAsync(ann.Id);
        Assert.Empty(await _db.GetGolfersAsync());
        var inactive = Assert.Single(await _db.GetGolfersAsync(includeInactive: true));
        Assert.False(inactive.IsActive);
        Assert.Equal(40m, inactive.TotalFees);
        Assert.Single(await _db.GetRoundsAsync(ann.Id));

        // An id with no golfer gives null rather than an exception.
        Assert.Null(await _db.GetGolferAsync(ann.Id + 1));
    }

    [Fact]
    public async Task Rounds_are_listed_newest_first_with_names_and_deleted()
    {
        var ann = await AddGolferAsync("Ann Lee");
        var bob = await AddGolferAsync("Bob Ray");
        var now = DateTime.Now;
        await AddRoundAsync(ann.Id, now.AddDays(-2), 30m);
        await AddRoundAsync(bob.Id, now.AddDays(-1), 20m);
        await AddRoundAsync(ann.Id, now, 25m);
        // This golfer id matches no golfer, so the round is listed under the name Unknown.
        await AddRoundAsync(bob.Id + 100, now.AddHours(-1), 10m);

        var all = await _db.GetRoundsAsync();
        // Newest first: Ann's round now, the unmatched round one hour back, Bob's a day back,
        // Ann's two days back.
        Assert.Equal(["Ann Lee", "Unknown", "Bob Ray", "Ann Lee"], all.Select(r => r.GolferName));
        Assert.Equal(all.OrderByDescending(r => r.PlayedAt).Select(r => r.Id), all.Select(r => r.Id));

        var anns = await _db.GetRoundsAsync(ann.Id);
        // Filtered to Ann and still newest first: 25 (now) before 30 (two days back).
        Assert.Equal([25m, 30m], anns.Select(r => r.GreenFee));
        Assert.All(anns, r => Assert.Equal("Ann Lee", r.GolferName));

        // Removing her newest round leaves 30 as her fee total.
        await _db.DeleteRoundAsync(anns[0].Id);
        Assert.Equal(30m, (await _db.GetGolferAsync(ann.Id))!.TotalFees);
    }

    [Fact]
    public async Task Payments_are_listed_for_one_golfer_and_deleted()
    {
        var ann = await AddGolferAsync("Ann Lee");
        var bob = await AddGolferAsync("Bob Ray");
        await AddPaymentAsync(ann.Id, DateTime.Now, 12.5m);
        await AddPaymentAsync(bob.Id, DateTime.Now, 7m);

        var payment = Assert.Single(await _db.GetPaymentsAsync(ann.Id));
        Assert.Equal(("Ann Lee", 12.5m, "Cash"), (payment.GolferName, payment.Amount, payment.Method));

        await _db.DeletePaymentAsync(payment.Id);
        Assert.Empty(await _db.GetPaymentsAsync(ann.Id));
        // With no golfer id every payment is listed, and only Bob's is left.
        Assert.Single(await _db.GetPaymentsAsync());
    }

    [Fact]
    public async Task Dashboard_counts_from_today_sunday_and_the_first_of_the_month()
    {
        var owes = await AddGolferAsync("Ann Lee");
        var paidUp = await AddGolferAsync("Bob Ray");
        await AddGolferAsync("Cal Roe");

        var now = DateTime.Now;
        var today = now.Date;
        // DayOfWeek counts Sunday as 0, so this steps back to the week's Sunday; on a Sunday it
        // stays today.
        var sunday = today.AddDays(-(int)today.DayOfWeek);
        var firstOfMonth = new DateTime(now.Year, now.Month, 1);
        // Each date sits on a boundary or one tick before it; the fees are powers of two, so the
        // revenue names the rounds it summed.
        DateTime[] played = [now, today, today.AddTicks(-1), sunday, sunday.AddTicks(-1), firstOfMonth, firstOfMonth.AddTicks(-1)];
        // Round i costs 2^i, so each subset of rounds sums differently; e.g. a revenue of 1 + 2 +
        // 32 = 35 would mean the rounds at index 0, 1 and 5.
        for (var i = 0; i < played.Length; i++) await AddRoundAsync(owes.Id, played[i], 1 << i);
        // Bob's rounds total 100 against 100 paid, and Cal has none, so only Ann owes money.
        await AddRoundAsync(paidUp.Id, firstOfMonth.AddMonths(-2), 50m, holes: 9);
        await AddRoundAsync(paidUp.Id, firstOfMonth.AddMonths(-3), 50m, holes: 9);
        // Only the payment on the first counts as collected this month; the one a tick earlier
        // does not.
        await AddPaymentAsync(paidUp.Id, firstOfMonth, 60m);
        await AddPaymentAsync(paidUp.Id, firstOfMonth.AddTicks(-1), 40m);

        var stats = await _db.GetDashboardStatsAsync();

        int Count(DateTime from) => played.Count(d => d >= from);
        Assert.Equal(Count(today), stats.RoundsToday);
        Assert.Equal(Count(sunday), stats.RoundsThisWeek);
        Assert.Equal(Count(firstOfMonth), stats.RoundsThisMonth);
        Assert.Equal(played.Select((d, i) => d >= firstOfMonth ? 1 << i : 0).Sum(), stats.RevenueThisMonth);
        Assert.Equal(60m, stats.CollectedThisMonth);
        Assert.Equal(1, stats.GolfersWithBalance);

        // There are eleven rounds and payments, and ten are kept; the one dropped is the oldest,
        // Bob's round three months back.
        Assert.Equal(10, stats.RecentActivity.Count);
        Assert.Equal(stats.RecentActivity.OrderByDescending(a => a.Timestamp), stats.RecentActivity);
        Assert.Equal(new ActivityItem(now, "Ann Lee", "18 holes — $1.00", "round"), stats.RecentActivity[0]);
        Assert.Contains(new ActivityItem(firstOfMonth, "Bob Ray", "Payment $60.00 (Cash)", "payment"), stats.RecentActivity);
        Assert.DoesNotContain(stats.RecentActivity, a => a.Timestamp == firstOfMonth.AddMonths(-3));
    }

    [Fact]
    public async Task Data_calls_need_InitializeAsync_and_data_outlives_CloseAsync()
    {
        // The folders on this path do not exist yet, so InitializeAsync must create them as well
        // as the file.
        var path = Path.Combine(_folder.Path, "missing", "folder", "scoresettle.db");
        var db = new DatabaseService(path);
        await Assert.ThrowsAsync<InvalidOperationException>(() => db.GetGolfersAsync());

        await db.InitializeAsync();
        Assert.True(File.Exists(path));
        await db.SaveGolferAsync(new Golfer { Name = "Ann Lee" });
        await db.CloseAsync();
        // After CloseAsync, data calls throw again, yet a second InitializeAsync reopens the same
        // file with its data.
        await Assert.ThrowsAsync<InvalidOperationException>(() => db.GetRoundsAsync());

        await db.InitializeAsync();
        Assert.Equal("Ann Lee", Assert.Single(await db.GetGolfersAsync()).Name);
        await db.CloseAsync();
    }
}
