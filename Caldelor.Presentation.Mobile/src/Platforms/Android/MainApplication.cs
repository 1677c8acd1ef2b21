using Android.App;
using Android.Runtime;

namespace Caldelor.Presentation.Mobile.Platforms.Android;

/// <summary>
/// The Android process's application object; it builds the MAUI app when the process starts.
/// </summary>
[Application]
public class MainApplication : MauiApplication
{
    public MainApplication(IntPtr handle, JniHandleOwnership ownership)
        : base(handle, ownership)
    {
    }

    protected override MauiApp CreateMauiApp() => MauiProgram.CreateMauiApp();
}
