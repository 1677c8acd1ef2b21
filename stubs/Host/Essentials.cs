// Stands in for the phone's Essentials implementations (Preferences, SecureStorage, FileSystem,
// DeviceInfo, Connectivity, Geolocation, Browser, Launcher); Phone.Install installs them.
using System.Globalization;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Caldelor.Host;

/// <summary>A JSON file of string values by group (shared name) and key; written on every change.</summary>
sealed class JsonStore(string path)
{
    readonly Dictionary<string, Dictionary<string, string>> _groups =
        File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(path))! : new();

    public string? Get(string? group, string key)
    {
        lock (_groups) return _groups.GetValueOrDefault(group ?? "")?.GetValueOrDefault(key);
    }

    public void Set(string? group, string? key, string? value)
    {
        lock (_groups)
        {
            if (key == null) _groups.Remove(group ?? "");
            else if (value == null) _groups.GetValueOrDefault(group ?? "")?.Remove(key);
            else (_groups.TryGetValue(group ?? "", out var g) ? g : _groups[group ?? ""] = new())[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(_groups));
        }
    }
}

sealed class FilePreferences(string folder) : IPreferences
{
    readonly JsonStore _store = new(Path.Combine(folder, "preferences.json"));
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    public bool ContainsKey(string key, string? sharedName) => _store.Get(sharedName, key) != null;
    public void Remove(string key, string? sharedName) => _store.Set(sharedName, key, null);
    public void Clear(string? sharedName) => _store.Set(sharedName, null, null);

    public void Set<T>(string key, T value, string? sharedName) =>
        _store.Set(sharedName, key, value is DateTime or DateTimeOffset ? ((IFormattable)value).ToString("o", Inv) : (value as IConvertible)?.ToString(Inv));

    public T Get<T>(string key, T defaultValue, string? sharedName)
    {
        if (_store.Get(sharedName, key) is not { } text) return defaultValue;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(DateTime)) return (T)(object)DateTime.Parse(text, Inv, DateTimeStyles.RoundtripKind);
        if (type == typeof(DateTimeOffset)) return (T)(object)DateTimeOffset.Parse(text, Inv);
        return (T)Convert.ChangeType(text, type, Inv);
    }
}

/// <summary>
/// Keeps values as plain JSON text in a file, unlike MAUI's SecureStorage, which encrypts them with
/// the platform key store.
/// </summary>
sealed class FileSecureStorage(string folder) : ISecureStorage
{
    readonly JsonStore _store = new(Path.Combine(folder, "securestorage.json"));

    public Task<string?> GetAsync(string key) => Task.FromResult(_store.Get(null, key));
    public Task SetAsync(string key, string value) { _store.Set(null, key, value); return Task.CompletedTask; }
    public bool Remove(string key) { var had = _store.Get(null, key) != null; _store.Set(null, key, null); return had; }
    public void RemoveAll() => _store.Set(null, null, null);
}

sealed class FolderFileSystem(string folder) : IFileSystem
{
    public string AppDataDirectory { get; } = Directory.CreateDirectory(Path.Combine(folder, "files")).FullName;
    public string CacheDirectory { get; } = Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;

    // The app package is the app's build output folder.
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(Path.Combine(AppContext.BaseDirectory, filename)));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(Path.Combine(AppContext.BaseDirectory, filename)));
}

/// <summary>This machine, presented as the (virtual) Android phone the app expects.</summary>
sealed class HostDeviceInfo : IDeviceInfo
{
    public string Model => "Headless host";
    public string Manufacturer => "Caldelor host stand-in";
    public string Name => Environment.MachineName;
    public string VersionString => Version.ToString();
    public Version Version => Environment.OSVersion.Version;
    /// <summary>
    /// Platform, idiom and type are fixed to a virtual Android phone whatever this machine is,
    /// while Version comes from the host operating system.
    /// </summary>
    public DevicePlatform Platform => DevicePlatform.Android;
    public DeviceIdiom Idiom => DeviceIdiom.Phone;
    public DeviceType DeviceType => DeviceType.Virtual;
}

/// <summary>Online or offline as the host is told; a switch raises ConnectivityChanged on the UI thread.</summary>
public sealed class SwitchableConnectivity(UiThread ui) : IConnectivity
{
    bool _online = true;

    public NetworkAccess NetworkAccess => _online ? NetworkAccess.Internet : NetworkAccess.None;
    public IEnumerable<ConnectionProfile> ConnectionProfiles => _online ? [ConnectionProfile.WiFi] : [];
    public event EventHandler<ConnectivityChangedEventArgs>? ConnectivityChanged;

    public Task SetOnline(bool online) => ui.Invoke(() =>
    {
        if (_online == online) return;
        _online = online;
        ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    });
}

/// <summary>The position given with --location; without one, location services are off.</summary>
sealed class FixedGeolocation(Location? location) : IGeolocation
{
    public bool IsEnabled => location != null;
    public bool IsListeningForeground => false;
    public event EventHandler<GeolocationLocationChangedEventArgs>? LocationChanged;
    public event EventHandler<GeolocationListeningFailedEventArgs>? ListeningFailed;

    public Task<Location?> GetLastKnownLocationAsync() => Task.FromResult(Fix());

    /// <summary>
    /// Ignores the request's accuracy and timeout. Every fix is the given point stamped with the
    /// current time and accuracy 10, where MAUI asks the device's location provider.
    /// </summary>
    public async Task<Location?> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
    {
        // A fix takes a moment on a phone; a cancel during it ends the request.
        await Task.Delay(200, cancelToken);
        return Fix() ?? throw new FeatureNotEnabledException("Location services are not enabled on the device.");
    }

    Location? Fix() => location == null ? null : new Location(location.Latitude, location.Longitude, DateTimeOffset.UtcNow) { Accuracy = 10 };

    /// <summary>
    /// Unlike MAUI on Android, which can stream position updates, this stub throws.
    /// </summary>
    public Task<bool> StartListeningForegroundAsync(GeolocationListeningRequest request) => throw new NotSupportedException("The host gives single fixes only.");
    public void StopListeningForeground() { }
}

/// <summary>Browser and Launcher: print the address and remember it, as if the phone opened it.</summary>
sealed class PrintingBrowser(Phone phone) : IBrowser, ILauncher
{
    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Open("browser", uri);
    public Task<bool> OpenAsync(Uri uri) => Open("launcher", uri);
    public Task<bool> TryOpenAsync(Uri uri) => Open("launcher", uri);
    /// <summary>
    /// Any absolute address counts as openable, with no check for an app that handles it.
    /// </summary>
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(uri.IsAbsoluteUri);
    public Task<bool> OpenAsync(OpenFileRequest request) => Open("launcher", new Uri(request.File!.FullPath));

    Task<bool> Open(string by, Uri uri)
    {
        Console.WriteLine($"[{by}] {uri}");
        phone.LastOpenedUri = uri;
        return Task.FromResult(true);
    }
}
