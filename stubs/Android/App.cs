// Stands in for Android.App, Android.Content(.PM) and Android.Runtime from Mono.Android: the application,
// activity and service bases, their manifest attributes, the launch intent, and Instrumentation, through
// which the host (playing the system) creates an activity.
using Android.OS;
using Android.Window;

namespace Android.Runtime
{
    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenLayout = 0x100,
        UiMode = 0x200,
        ScreenSize = 0x400,
        SmallestScreenSize = 0x800,
        Density = 0x1000,
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
    }

    public class Intent : Java.Lang.Object
    {
        public Bundle? Extras { get; private set; }

        /// <summary>The host puts the extras a tapped notification carries into the launch intent.</summary>
        public Intent PutExtras(Bundle extras)
        {
            Extras = extras;
            return this;
        }
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.Content.PM;
    using Android.Runtime;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string? Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute(string[] actions) : Attribute
    {
        public string[] Actions { get; } = actions;
    }

    public class Application : Context
    {
        protected Application(IntPtr javaReference, JniHandleOwnership transfer)
        {
        }

        public virtual void OnCreate()
        {
        }
    }

    public class Activity : Context
    {
        internal readonly SystemSplashScreen SystemSplashScreen = new();

        public Intent? Intent { get; } = new();

        public ISplashScreen SplashScreen => SystemSplashScreen;

        protected internal virtual void OnCreate(Bundle? savedInstanceState)
        {
        }
    }

    public class Service : Context
    {
    }

    public class Instrumentation : Java.Lang.Object
    {
        /// <summary>
        /// Creates the activity as the system does; the app's first frame follows at once here, so the
        /// system splash screen then leaves through the app's exit listener.
        /// </summary>
        public virtual void CallActivityOnCreate(Activity activity, Bundle? icicle)
        {
            activity.OnCreate(icicle);
            activity.SystemSplashScreen.Exit();
        }
    }
}
