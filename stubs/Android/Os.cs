// Stands in for Android.OS and Android.Util from Mono.Android: Bundle, the OS version the stand-in phone
// reports (Android 14), logcat (written to the console) and the animatable view properties.
namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, string?> _values = new();

        public void PutString(string key, string? value) => _values[key] = value;

        public string? GetString(string key) => _values.GetValueOrDefault(key);

        public ICollection<string> KeySet() => _values.Keys;
    }

    public enum BuildVersionCodes
    {
        UpsideDownCake = 34,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.UpsideDownCake;
        }
    }
}

namespace Android.Util
{
    public static class Log
    {
        public static int Debug(string tag, string msg)
        {
            var line = $"D/{tag}: {msg}";
            Console.WriteLine(line);
            return line.Length;
        }

        public static int Debug(string tag, string format, params object?[] args) => Debug(tag, string.Format(format, args));
    }

    /// <summary>A float property of a view that an animator can set.</summary>
    public sealed class Property : Java.Lang.Object
    {
        private readonly Action<Java.Lang.Object, float> _set;

        internal Property(Action<Java.Lang.Object, float> set) => _set = set;

        internal void Set(Java.Lang.Object target, float value) => _set(target, value);
    }
}
