using SQLite;

namespace ScoreSettle.Models;

public class Round
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public int GolferId { get; set; }
    public DateTime PlayedAt { get; set; }
    public int HolesPlayed { get; set; }
    public decimal GreenFee { get; set; }
    public string? Notes { get; set; }

    /// <summary>
    /// Not stored: filled in from the golfer when rounds are loaded.
    /// </summary>
    [Ignore] public string GolferName { get; set; } = "";
}
