// Stands in for the Firebase bindings (Xamarin.Firebase.Common, .Analytics, .Config, .Messaging).
// Analytics prints what it receives (it is the analytics backend here); remote config keeps the defaults
// it is given and fetches values from the JSON file the host names in SourceJsonPath; messaging gives the
// service base, the received message and this install's token.
using System.Text.Json;
using Android.Content;
using Android.OS;

namespace Firebase
{
    public sealed class FirebaseApp : Java.Lang.Object
    {
        private static FirebaseApp? _default;

        public static FirebaseApp InitializeApp(Context context) => _default ??= new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    public sealed class FirebaseAnalytics : Java.Lang.Object
    {
        private static readonly FirebaseAnalytics Instance = new();

        public static FirebaseAnalytics GetInstance(Context? context) => Instance;

        public void LogEvent(string name, Bundle? parameters) =>
            Console.WriteLine($"Analytics event {name}" + (parameters == null ? "" :
                " {" + string.Join(", ", parameters.KeySet().Select(key => $"{key}={parameters.GetString(key)}")) + "}"));

        public void SetUserProperty(string name, string? value) => Console.WriteLine($"Analytics user property {name}={value}");
    }
}

namespace Firebase.RemoteConfig
{
    /// <summary>Fetches read a local file, so the stand-in keeps no fetch interval and never throttles.</summary>
    public sealed class FirebaseRemoteConfigSettings : Java.Lang.Object
    {
        public sealed class Builder : Java.Lang.Object
        {
            public Builder SetMinimumFetchIntervalInSeconds(long seconds) => this;

            public FirebaseRemoteConfigSettings Build() => new();
        }
    }

    public sealed class FirebaseRemoteConfig : Java.Lang.Object
    {
        /// <summary>
        /// Stand-in only: the JSON object a fetch reads, key to value; a string value is taken as is,
        /// any other value as its JSON text. Null fetches no values.
        /// </summary>
        public static string? SourceJsonPath { get; set; }

        public static FirebaseRemoteConfig Instance { get; } = new();

        // Each map is replaced whole, never changed, so GetString may run beside a fetch.
        private Dictionary<string, string> _defaults = new(), _fetched = new(), _active = new();

        public Task SetConfigSettingsAsync(FirebaseRemoteConfigSettings settings) => Task.CompletedTask;

        public Task SetDefaultsAsync(IDictionary<string, Java.Lang.Object> defaults)
        {
            _defaults = defaults.ToDictionary(d => d.Key, d => d.Value.ToString()!);
            return Task.CompletedTask;
        }

        public Task FetchAsync() => Task.Run(() =>
        {
            if (SourceJsonPath == null)
            {
                _fetched = new();
                return;
            }
            using var json = JsonDocument.Parse(File.ReadAllText(SourceJsonPath));
            _fetched = json.RootElement.EnumerateObject().ToDictionary(p => p.Name,
                p => p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString()! : p.Value.GetRawText());
        });

        public Android.Gms.Tasks.Task Activate()
        {
            _active = _fetched;
            return new Android.Gms.Tasks.Task(null);
        }

        /// <summary>The activated value, else the default, else the empty string.</summary>
        public string GetString(string key) =>
            _active.TryGetValue(key, out var value) || _defaults.TryGetValue(key, out value) ? value : "";
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessagingService : Android.App.Service
    {
        public virtual void OnNewToken(string token)
        {
        }

        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>
    /// A received message; the host builds it from a Bundle with the notification keys FCM uses,
    /// "gcm.notification.title" and "gcm.notification.body".
    /// </summary>
    public sealed class RemoteMessage(Bundle bundle) : Java.Lang.Object
    {
        /// <summary>Null for a data-only message.</summary>
        public Notification? GetNotification()
        {
            var title = bundle.GetString("gcm.notification.title");
            var body = bundle.GetString("gcm.notification.body");
            return title == null && body == null ? null : new Notification(title, body);
        }

        public sealed class Notification(string? title, string? body) : Java.Lang.Object
        {
            public string? Title { get; } = title;
            public string? Body { get; } = body;
        }
    }

    public sealed class FirebaseMessaging : Java.Lang.Object
    {
        private readonly string _token = Guid.NewGuid().ToString("N");

        public static FirebaseMessaging Instance { get; } = new();

        /// <summary>A finished task whose result is this install's token (a Java string).</summary>
        public Android.Gms.Tasks.Task GetToken() => new(new Java.Lang.String(_token));
    }
}
