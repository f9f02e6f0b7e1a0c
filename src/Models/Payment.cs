using SQLite;

namespace ScoreSettle.Models;

public class Payment
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public int GolferId { get; set; }
    public DateTime PaidAt { get; set; }
    public decimal Amount { get; set; }
    public string Method { get; set; } = "";

    /// <summary>
    /// Not stored: filled in from the golfer when payments are loaded.
    /// </summary>
    [Ignore] public string GolferName { get; set; } = "";
}
