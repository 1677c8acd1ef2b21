namespace Caldelor.Business.Mobile.Enums;

/// <summary>
/// Five-step satisfaction scale with explicit values 1 to 5, lowest first.
/// </summary>
public enum SatisfactionRating
{
    Very_Unsatisfied = 1,
    Unsatisfied = 2,
    Neutral = 3,
    Satisfied = 4,
    Very_Satisfied = 5
}
