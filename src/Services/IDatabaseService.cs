/*
 * Declares async storage for golfers, rounds and payments, plus open/close lifecycle calls and
 * dashboard statistics; golfer lists exclude inactive golfers by default, and round and payment
 * queries filter by golfer only when an id is passed.
 */
using ScoreSettle.Models;

namespace ScoreSettle.Services;

public interface IDatabaseService
{
    Task InitializeAsync();
    Task CloseAsync();

    Task<List<Golfer>> GetGolfersAsync(bool includeInactive = false);
    Task<Golfer?> GetGolferAsync(int id);
    Task<int> SaveGolferAsync(Golfer golfer);
    Task DeleteGolferAsync(int id);

    Task<List<Round>> GetRoundsAsync(int? golferId = null);
    Task<int> SaveRoundAsync(Round round);
    Task DeleteRoundAsync(int id);

    Task<List<Payment>> GetPaymentsAsync(int? golferId = null);
    Task<int> SavePaymentAsync(Payment payment);
    Task DeletePaymentAsync(int id);

    Task<DashboardStats> GetDashboardStatsAsync();
}
