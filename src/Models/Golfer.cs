using SQLite;

namespace ScoreSettle.Models;

public class Golfer
{
    [PrimaryKey, AutoIncrement]
    public int Id { get; set; }
    public string Name { get; set; } = "";
    public bool IsActive { get; set; } = true;
    public DateTime CreatedAt { get; set; }

    /// <summary>
    /// Not stored: summed from the golfer's rounds and payments when the golfer is loaded.
    /// </summary>
    [Ignore] public decimal TotalFees { get; set; }
    [Ignore] public decimal TotalPaid { get; set; }
    /// <summary>
    /// What the golfer still owes.
    /// </summary>
    [Ignore] public decimal Balance => TotalFees - TotalPaid;

    /// <summary>
    /// Lists that show golfers without a display path show the name.
    /// </summary>
    public override string ToString() => Name;
}
