namespace Caldelor.Business.Mobile.Enums;

/// <summary>
/// Kinds of tool page: Decibel, Spectrum, Spectrogram and Measurement.
/// </summary>
public enum ToolPageType
{
    Decibel,
    Spectrum,
    Spectrogram,
    Measurement
}
