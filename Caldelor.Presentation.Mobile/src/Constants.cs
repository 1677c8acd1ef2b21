namespace Caldelor.Presentation.Mobile;

/// <summary>
/// Layout sizes shared by views built in code.
/// </summary>
public static class Constants
{
    public const double ExtraSmallPadding = 4d;
}
