// Stands in for the Android-only part of Microsoft.Maui (net10.0-android): MauiApplication,
// MauiAppCompatActivity, the Android lifecycle events and Platform.CurrentActivity. The host plays the
// system: it calls MauiApplication.OnCreate, creates the activity through Instrumentation and raises
// pause/resume through ILifecycleEventService.InvokeEvents.
using Android.App;
using Android.OS;
using Android.Runtime;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;

namespace Microsoft.Maui
{
    public abstract class MauiApplication : global::Android.App.Application, IPlatformApplication
    {
        protected MauiApplication(IntPtr handle, JniHandleOwnership ownership) : base(handle, ownership)
        {
        }

        public IServiceProvider Services { get; protected set; } = null!;

        public IApplication Application { get; protected set; } = null!;

        protected abstract MauiApp CreateMauiApp();

        /// <summary>Builds the app and makes it the current platform application, as MAUI does on Android.</summary>
        public override void OnCreate()
        {
            Services = CreateMauiApp().Services;
            IPlatformApplication.Current = this;
            Application = Services.GetRequiredService<IApplication>();
            base.OnCreate();
        }
    }

    public class MauiAppCompatActivity : Activity
    {
        protected internal override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AndroidPlatform.CurrentActivity = this;
            IPlatformApplication.Current?.Services.GetService<ILifecycleEventService>()?
                .InvokeEvents<AndroidLifecycle.OnCreate>(nameof(AndroidLifecycle.OnCreate), del => del(this, savedInstanceState));
        }
    }
}

namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>Adds CurrentActivity to the cross-platform Platform class, which lacks it on net10.0.</summary>
    public static class AndroidPlatform
    {
        internal static Activity? CurrentActivity;

        extension(Platform)
        {
            public static Activity? CurrentActivity => AndroidPlatform.CurrentActivity;
        }
    }
}

namespace Microsoft.Maui.LifecycleEvents
{
    public static class AndroidLifecycle
    {
        public delegate void OnCreate(Activity activity, Bundle? savedInstanceState);
        public delegate void OnPause(Activity activity);
        public delegate void OnResume(Activity activity);
    }

    public interface IAndroidLifecycleBuilder : ILifecycleBuilder
    {
    }

    public static class AndroidLifecycleExtensions
    {
        public static ILifecycleBuilder AddAndroid(this ILifecycleBuilder builder, Action<IAndroidLifecycleBuilder> configureDelegate)
        {
            configureDelegate(new AndroidLifecycleBuilder(builder));
            return builder;
        }

        // Each delegate is registered under its type's name, as MAUI's own lifecycle events are.
        public static IAndroidLifecycleBuilder OnCreate(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnCreate del) => builder.On(del);

        public static IAndroidLifecycleBuilder OnPause(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnPause del) => builder.On(del);

        public static IAndroidLifecycleBuilder OnResume(this IAndroidLifecycleBuilder builder, AndroidLifecycle.OnResume del) => builder.On(del);

        private static IAndroidLifecycleBuilder On<TDelegate>(this IAndroidLifecycleBuilder builder, TDelegate del) where TDelegate : Delegate
        {
            builder.AddEvent(typeof(TDelegate).Name, del);
            return builder;
        }

        private sealed class AndroidLifecycleBuilder(ILifecycleBuilder builder) : IAndroidLifecycleBuilder
        {
            public void AddEvent<TDelegate>(string eventName, TDelegate action) where TDelegate : Delegate => builder.AddEvent(eventName, action);
        }
    }
}
