// Stands in for the phone itself: installs the platform (Essentials, permissions, UI thread,
// microphone and remote-config sources) and starts the app the way Android starts it.
using System.Reflection;
using Android.Media;
using Firebase.RemoteConfig;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Storage;
using SkiaSharp;
using Caldelor.Presentation.Mobile;
using Caldelor.Presentation.Mobile.Platforms.Android;

namespace Caldelor.Host;

public sealed class PhoneOptions
{
    public string DataFolder { get; set; } = "phone-data";
    public string? MicWav { get; set; }
    public Location? Location { get; set; }
    public string? RemoteConfigJson { get; set; }
    public bool DenyPermissions { get; set; }
    /// <summary>The extras of the launch intent, as when the app is opened by tapping a notification.</summary>
    public Dictionary<string, string>? LaunchExtras { get; set; }
}

public sealed class Phone
{
    static UiThread? _ui;

    public static Phone? Current { get; private set; }

    public PhoneOptions Options { get; }
    public UiThread Ui { get; }
    public SwitchableConnectivity Connectivity { get; }
    /// <summary>The last address handed to the browser or launcher.</summary>
    public Uri? LastOpenedUri { get; internal set; }
    public Window? Window { get; private set; }
    public MainActivity? Activity { get; private set; }

    Phone(PhoneOptions options, UiThread ui)
    {
        Options = options;
        Ui = ui;
        Connectivity = new SwitchableConnectivity(ui);
    }

    /// <summary>Sets up the platform for one app run; the UI thread and the permission patch are shared per process.</summary>
    public static Phone Install(PhoneOptions options)
    {
        var folder = Directory.CreateDirectory(options.DataFolder).FullName;
        _ui ??= new UiThread();
        var phone = Current = new Phone(options, _ui);

        DispatcherProvider.SetCurrent(_ui);
        CallInternal(typeof(MainThread), "SetCustomImplementation", (Func<bool>)(() => _ui.IsCurrent), (Action<Action>)(a => _ui.Dispatch(a)));
        CallInternal(typeof(Preferences), "SetDefault", new FilePreferences(folder));
        CallInternal(typeof(SecureStorage), "SetDefault", new FileSecureStorage(folder));
        CallInternal(typeof(FileSystem), "SetCurrent", new FolderFileSystem(folder));
        CallInternal(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
        CallInternal(typeof(Microsoft.Maui.Networking.Connectivity), "SetCurrent", phone.Connectivity);
        CallInternal(typeof(Geolocation), "SetDefault", new FixedGeolocation(options.Location));
        var browser = new PrintingBrowser(phone);
        CallInternal(typeof(Browser), "SetDefault", browser);
        CallInternal(typeof(Launcher), "SetDefault", browser);
        PermissionPatch.Apply();
        DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new AndroidFontSizes());

        AudioRecord.SourceWavPath = options.MicWav;
        FirebaseRemoteConfig.SourceJsonPath = options.RemoteConfigJson;
        return phone;
    }

    static void CallInternal(Type type, string name, params object[] args) =>
        type.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic)!.Invoke(null, args);

    /// <summary>Starts MainApplication and MainActivity and opens the app's window.</summary>
    public Task Start() => Ui.Invoke(() =>
    {
        var application = new MainApplication(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
        application.OnCreate();
        var platform = IPlatformApplication.Current!;
        var app = (Application)platform.Application;
        var context = HeadlessWindowHandler.Context(platform.Services, Ui);
        app.Handler = new HeadlessWindowHandler.App(context);

        Activity = new MainActivity();
        if (Options.LaunchExtras != null)
        {
            var extras = new Android.OS.Bundle();
            foreach (var (key, value) in Options.LaunchExtras) extras.PutString(key, value);
            Activity.Intent!.PutExtras(extras);
        }
        new Android.App.Instrumentation().CallActivityOnCreate(Activity, null);

        Window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
        Window.Handler = new HeadlessWindowHandler(context);
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    });

    // The system raises the activity's lifecycle through MAUI's lifecycle event service.
    void Raise<TDelegate>(Action<TDelegate> call) where TDelegate : Delegate =>
        IPlatformApplication.Current!.Services.GetRequiredService<ILifecycleEventService>().InvokeEvents(typeof(TDelegate).Name, call);

    /// <summary>The home button: the activity pauses and stops.</summary>
    public Task Pause() => Ui.Invoke(() =>
    {
        Raise<AndroidLifecycle.OnPause>(d => d(Activity!));
        ((IWindow)Window!).Deactivated();
        ((IWindow)Window!).Stopped();
    });

    /// <summary>Back to the app: the activity restarts and resumes.</summary>
    public Task Resume() => Ui.Invoke(() =>
    {
        ((IWindow)Window!).Resumed();
        Raise<AndroidLifecycle.OnResume>(d => d(Activity!));
        ((IWindow)Window!).Activated();
    });

    /// <summary>The back button; false when nothing in the app handled it (the phone would leave the app).</summary>
    public Task<bool> Back() => Ui.Invoke(() => ((IWindow)Window!).BackButtonClicked());

    /// <summary>A push message arriving through the app's Firebase messaging service.</summary>
    public Task Push(string title, string body) => Ui.Invoke(() =>
    {
        var data = new Android.OS.Bundle();
        data.PutString("gcm.notification.title", title);
        data.PutString("gcm.notification.body", body);
        new FirebaseIIDService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(data));
    });

    /// <summary>Saves the last image of each visible plot canvas as PNG; returns the files.</summary>
    public Task<List<string>> Snapshot(string folder) => Ui.Invoke(() =>
    {
        Directory.CreateDirectory(folder);
        var saved = new List<string>();
        var page = Screen.TopPage(Window!).GetType().Name;
        foreach (var canvas in Screen.Canvases(Window!))
        {
            if (canvas.LastImage is not { } image) continue;
            var file = Path.Combine(folder, $"{page}-{saved.Count + 1}.png");
            using var png = image.Encode(SKEncodedImageFormat.Png, 100);
            File.WriteAllBytes(file, png.ToArray());
            saved.Add(file);
        }
        return saved;
    });
}
