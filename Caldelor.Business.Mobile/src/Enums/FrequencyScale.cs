namespace Caldelor.Business.Mobile.Enums;

/// <summary>
/// Logarithmic or linear frequency scaling, held by ISettings.FrequencyScale.
/// </summary>
public enum FrequencyScale
{
    Logarithmic,
    Linear
}
