namespace Caldelor.Presentation.Mobile;

/// <summary>
/// Asks the user once for the microphone and remembers a grant for the rest of the run.
/// </summary>
public class MicrophonePermissionHandler
{
    private bool _granted;

    /// <summary>
    /// Must be called on the main thread, where the OS shows its permission dialog.
    /// </summary>
    public async Task<bool> CheckAndRequestPermission()
    {
        if (_granted)
        {
            return true;
        }

        var status = await Permissions.CheckStatusAsync<Permissions.Microphone>();
        if (status != PermissionStatus.Granted)
        {
            status = await Permissions.RequestAsync<Permissions.Microphone>();
        }

        _granted = status == PermissionStatus.Granted;
        return _granted;
    }
}
