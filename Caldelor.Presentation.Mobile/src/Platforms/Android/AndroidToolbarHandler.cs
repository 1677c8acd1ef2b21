using Microsoft.Maui.Handlers;

namespace Caldelor.Presentation.Mobile.Platforms.Android;

/// <summary>
/// The handler MauiProgram registers for every Toolbar; it keeps MAUI's own toolbar mapping.
/// </summary>
public class AndroidToolbarHandler : ToolbarHandler
{
}
