namespace Caldelor.Presentation.Mobile;

/// <summary>
/// Asks the user for the microphone when it is not granted yet.
/// </summary>
public class MicrophonePermissionHandler
{
    /// <summary>
    /// Must be called on the main thread, where the OS shows its permission dialog.
    /// </summary>
    public async Task<bool> CheckAndRequestPermission()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
        if (status != PermissionStatus.Granted)
        {
            status = await Permissions.RequestAsync<Permissions.Microphone>();
        }

        return status == PermissionStatus.Granted;
    }
}
