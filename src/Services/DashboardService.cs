namespace ScoreSettle.Services;

/// <summary>
/// Dashboard statistics for display.
/// </summary>
public record DashboardStats(
    int RoundsToday,
    int RoundsThisWeek,
    int RoundsThisMonth,
    decimal RevenueThisMonth,
    decimal CollectedThisMonth,
    int GolfersWithBalance,
    List<ActivityItem> RecentActivity);

/// <summary>
/// Activity item for the dashboard feed.
/// </summary>
public record ActivityItem(
    DateTime Timestamp,
    string GolferName,
    string Description,
    string ActivityType);
