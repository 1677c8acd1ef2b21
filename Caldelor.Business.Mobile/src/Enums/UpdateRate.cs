namespace Caldelor.Business.Mobile.Enums;

/// <summary>
/// Update rate choices, Slow, Fast or Impulse, held by ISettings.UpdateRate.
/// </summary>
public enum UpdateRate
{
    Slow,
    Fast,
    Impulse,
}
