/*
 * Stores golfers, rounds and payments in one SQLite file through a single async connection that
 * opens on first use. InitializeAsync must run before any other call, since the Db property throws
 * while no connection is open. CloseAsync clears the connection, so a later InitializeAsync opens
 * it again. Golfer reads fill TotalFees and TotalPaid with per-golfer SUM queries. Round and
 * payment reads fill GolferName with one batched lookup. The dashboard reuses these reads and
 * compares dates as tick values, which matches how the connection stores DateTime.
 */
using ScoreSettle.Models;
using SQLite;

namespace ScoreSettle.Services;

public class DatabaseService : IDatabaseService
{
    /// <summary>
    /// Null before InitializeAsync and again after CloseAsync; every query goes through Db, which
    /// throws while this is null.
    /// </summary>
    private SQLiteAsyncConnection? _db;
    private readonly string _dbPath;
    private readonly ILoggingService _log;

    /// <summary>Production constructor — uses the standard LocalAppData path.</summary>
    public DatabaseService(ILoggingService? logger = null)
        : this(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
            "ScoreSettle", "scoresettle.db"), logger)
    { }

    /// <summary>
    /// Points the service at an arbitrary database file path.
    /// </summary>
    public DatabaseService(string dbPath, ILoggingService? logger = null)
    {
        _dbPath = dbPath;
        // Falls back to the no-op logger so _log is never null.
        _log = logger ?? NullLoggingService.Instance;
    }

    /// <summary>Close and dispose the underlying connection.</summary>
    public async Task CloseAsync()
    {
        // Calling this with no open connection does nothing, so repeat calls are harmless.
        if (_db is not null)
        {
            await _db.CloseAsync();
            _db = null;
        }
    }

    public async Task InitializeAsync()
    {
        // A second call keeps the open connection instead of reopening it and recreating tables.
        if (_db is not null) return;
        // The Create flag makes the database file but not its folder, so the folder must exist
        // first.
        Directory.CreateDirectory(Path.GetDirectoryName(_dbPath)!);
        // storeDateTimeAsTicks writes DateTime columns as integer ticks, which is why the
        // dashboard queries pass .Ticks values.
        _db = new SQLiteAsyncConnection(_dbPath,
            SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.FullMutex,
            storeDateTimeAsTicks: true);

        // Write-Ahead Logging for better concurrency
        await _db.EnableWriteAheadLoggingAsync();

        // Each table is created only if it is absent, so existing data survives repeated
        // initialization.
        await _db.CreateTableAsync<Golfer>();
        await _db.CreateTableAsync<Round>();
        await _db.CreateTableAsync<Payment>();

        _log.Info("Database initialized WAL=enabled");
    }

    private SQLiteAsyncConnection Db =>
        _db ?? throw new InvalidOperationException("Database not initialized. Call InitializeAsync first.");

    // ---- Golfers ----
    public async Task<List<Golfer>> GetGolfersAsync(bool includeInactive = false)
    {
        // Leaving includeInactive false hides golfers that DeleteGolferAsync deactivated; both
        // branches sort by name.
        var golfers = includeInactive
            ? await Db.Table<Golfer>().OrderBy(g => g.Name).ToListAsync()
            : await Db.Table<Golfer>().Where(g => g.IsActive).OrderBy(g => g.Name).ToListAsync();

        foreach (var g in golfers)
        {
            // Two scalar queries run for each golfer. COALESCE makes a golfer with no rows total 0
            // instead of NULL.
            g.TotalFees = await Db.ExecuteScalarAsync<decimal>(
                "SELECT COALESCE(SUM(GreenFee),0) FROM Round WHERE GolferId=?", g.Id);
            g.TotalPaid = await Db.ExecuteScalarAsync<decimal>(
                "SELECT COALESCE(SUM(Amount),0)   FROM Payment WHERE GolferId=?", g.Id);
        }
        return golfers;
    }

    public async Task<Golfer?> GetGolferAsync(int id)
    {
        // No IsActive filter here, so a deactivated golfer still loads with totals; an unknown id
        // returns null.
        var g = await Db.Table<Golfer>().Where(x => x.Id == id).FirstOrDefaultAsync();
        if (g is null) return null;
        g.TotalFees = await Db.ExecuteScalarAsync<decimal>(
            "SELECT COALESCE(SUM(GreenFee),0) FROM Round WHERE GolferId=?", g.Id);
        g.TotalPaid = await Db.ExecuteScalarAsync<decimal>(
            "SELECT COALESCE(SUM(Amount),0)   FROM Payment WHERE GolferId=?", g.Id);
        return g;
    }

    public async Task<int> SaveGolferAsync(Golfer golfer)
    {
        // Id 0 marks a new record, and only an insert stamps CreatedAt. Either branch returns the
        // affected row count, not a key.
        if (golfer.Id == 0)
        {
            golfer.CreatedAt = DateTime.Now;
            return await Db.InsertAsync(golfer);
        }
        return await Db.UpdateAsync(golfer);
    }

    /// <summary>
    /// Soft delete: the row stays, so its rounds and payments still resolve a name. An unknown id
    /// is ignored.
    /// </summary>
    public async Task DeleteGolferAsync(int id)
    {
        var golfer = await Db.Table<Golfer>().Where(g => g.Id == id).FirstOrDefaultAsync();
        if (golfer is not null)
        {
            golfer.IsActive = false;
            await Db.UpdateAsync(golfer);
        }
    }

    // ---- Rounds ----
    public async Task<List<Round>> GetRoundsAsync(int? golferId = null)
    {
        // Newest first in both branches.
        var rounds = golferId.HasValue
            ? await Db.Table<Round>().Where(r => r.GolferId == golferId.Value).OrderByDescending(r => r.PlayedAt).ToListAsync()
            : await Db.Table<Round>().OrderByDescending(r => r.PlayedAt).ToListAsync();

        await HydrateGolferNamesAsync(rounds);
        return rounds;
    }

    public async Task<int> SaveRoundAsync(Round round)
    {
        // Follows the same Id-0 convention as SaveGolferAsync, with no timestamp set.
        if (round.Id == 0) return await Db.InsertAsync(round);
        return await Db.UpdateAsync(round);
    }

    /// <summary>
    /// Hard delete, unlike golfers, so the golfer's TotalFees drops by this round's fee.
    /// </summary>
    public async Task DeleteRoundAsync(int id) => await Db.DeleteAsync<Round>(id);

    // ---- Payments ----
    public async Task<List<Payment>> GetPaymentsAsync(int? golferId = null)
    {
        var payments = golferId.HasValue
            ? await Db.Table<Payment>().Where(p => p.GolferId == golferId.Value).OrderByDescending(p => p.PaidAt).ToListAsync()
            : await Db.Table<Payment>().OrderByDescending(p => p.PaidAt).ToListAsync();

        await HydrateGolferNamesAsync(payments);
        return payments;
    }

    public async Task<int> SavePaymentAsync(Payment payment)
    {
        if (payment.Id == 0) return await Db.InsertAsync(payment);
        return await Db.UpdateAsync(payment);
    }

    public async Task DeletePaymentAsync(int id) => await Db.DeleteAsync<Payment>(id);

    // ---- Dashboard ----
    public async Task<DashboardStats> GetDashboardStatsAsync()
    {
        var now = DateTime.Now;
        var today = now.Date;
        // Weeks start on Sunday because DayOfWeek counts Sunday as 0: on a Wednesday (3),
        // weekStart is three days earlier.
        var weekStart = today.AddDays(-(int)today.DayOfWeek);
        var monthStart = new DateTime(now.Year, now.Month, 1);

        // Each count uses only a lower bound, so every row dated at or after the start is
        // included.
        var roundsToday = await Db.ExecuteScalarAsync<int>(
            "SELECT COUNT(*) FROM Round WHERE PlayedAt >= ?", today.Ticks);
        var roundsWeek = await Db.ExecuteScalarAsync<int>(
            "SELECT COUNT(*) FROM Round WHERE PlayedAt >= ?", weekStart.Ticks);
        var roundsMonth = await Db.ExecuteScalarAsync<int>(
            "SELECT COUNT(*) FROM Round WHERE PlayedAt >= ?", monthStart.Ticks);

        // Revenue sums fees by play date and collected sums payments by pay date, so the two can
        // differ for the same golfers.
        var revenueMonth = await Db.ExecuteScalarAsync<decimal>(
            "SELECT COALESCE(SUM(GreenFee),0) FROM Round WHERE PlayedAt >= ?", monthStart.Ticks);
        var collectedMonth = await Db.ExecuteScalarAsync<decimal>(
            "SELECT COALESCE(SUM(Amount),0) FROM Payment WHERE PaidAt >= ?", monthStart.Ticks);

        // Counts active golfers whose Balance is above zero, after GetGolfersAsync has filled
        // their totals.
        var golfers = await GetGolfersAsync(false);
        var golfersWithBalance = golfers.Count(g => g.Balance > 0);

        // Ten of each kind is enough for the merged top ten. If the ten newest items are all
        // payments, the ten payments fetched already cover them.
        var recentRounds = await Db.Table<Round>().OrderByDescending(r => r.PlayedAt).Take(10).ToListAsync();
        await HydrateGolferNamesAsync(recentRounds);

        var recentPayments = await Db.Table<Payment>().OrderByDescending(p => p.PaidAt).Take(10).ToListAsync();
        await HydrateGolferNamesAsync(recentPayments);

        // Rounds and payments merge into one timeline sorted by timestamp, with amounts shown to
        // two decimals.
        var activity = recentRounds
            .Select(r => new ActivityItem(r.PlayedAt, r.GolferName, $"{r.HolesPlayed} holes — ${r.GreenFee:F2}", "round"))
            .Concat(recentPayments.Select(p => new ActivityItem(p.PaidAt, p.GolferName, $"Payment ${p.Amount:F2} ({p.Method})", "payment")))
            .OrderByDescending(a => a.Timestamp)
            .Take(10)
            .ToList();

        return new DashboardStats(
            roundsToday, roundsWeek, roundsMonth,
            revenueMonth, collectedMonth, golfersWithBalance,
            activity);
    }

    // ---- Helpers ----
    private async Task HydrateGolferNamesAsync(IEnumerable<Round> rounds)
    {
        // Distinct ids keep the lookup to one IN query, and an empty input returns before
        // querying. Ids with no golfer row get "Unknown". Inactive golfers still supply names.
        var golferIds = rounds.Select(r => r.GolferId).Distinct().ToList();
        if (!golferIds.Any()) return;
        var golfers = await Db.Table<Golfer>().Where(g => golferIds.Contains(g.Id)).ToListAsync();
        var dict = golfers.ToDictionary(g => g.Id, g => g.Name);
        foreach (var r in rounds) r.GolferName = dict.TryGetValue(r.GolferId, out var n) ? n : "Unknown";
    }

    private async Task HydrateGolferNamesAsync(IEnumerable<Payment> payments)
    {
        // Same lookup as the Round overload, applied to payments.
        var golferIds = payments.Select(p => p.GolferId).Distinct().ToList();
        if (!golferIds.Any()) return;
        var golfers = await Db.Table<Golfer>().Where(g => golferIds.Contains(g.Id)).ToListAsync();
        var dict = golfers.ToDictionary(g => g.Id, g => g.Name);
        foreach (var p in payments) p.GolferName = dict.TryGetValue(p.GolferId, out var n) ? n : "Unknown";
    }
}
