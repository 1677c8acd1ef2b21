/*
 * Parameterless delegate types for handlers of foreground and background events.
 */
namespace Caldelor.Business.Mobile.Helpers;

public delegate void OnForegroundEventHandler();
public delegate void OnBackgroundEventHandler();
