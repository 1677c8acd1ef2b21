// Stand-in for CommunityToolkit.Maui.Core's StatusBarStyle: the text/icon colour scheme of the status bar.
namespace CommunityToolkit.Maui.Core;

public enum StatusBarStyle
{
    LightContent,
    DarkContent,
}
