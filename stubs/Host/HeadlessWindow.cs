// Stands in for the phone's window: a window handler without a platform view whose MauiContext
// serves the app's elements what they look up through it, animations ticking on the UI thread;
// the application's handler with the same context; and the display's named font sizes (Android's sizes in sp).
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Caldelor.Host;

sealed class HeadlessWindowHandler : WindowHandler
{
    public HeadlessWindowHandler(IMauiContext context) => SetMauiContext(context);

    protected override object CreatePlatformElement() => new object();

    /// <summary>The app's own handler, serving its MauiContext to elements not (yet) on the window, as Android's application handler does.</summary>
    public sealed class App : ApplicationHandler
    {
        public App(IMauiContext context) => SetMauiContext(context);

        protected override object CreatePlatformElement() => new object();
    }

    public static MauiContext Context(IServiceProvider services, UiThread ui) =>
        new(new WindowServices(services, new AnimationManager(new UiTicker(ui))));

    sealed class WindowServices(IServiceProvider services, IAnimationManager animations) : IServiceProvider
    {
        public object? GetService(Type serviceType) =>
            serviceType == typeof(IAnimationManager) ? animations : services.GetService(serviceType);
    }

    /// <summary>The display's frame clock: fires at MaxFps on the UI thread while animations run.</summary>
    sealed class UiTicker(UiThread ui) : ITicker
    {
        IDispatcherTimer? _timer;

        public bool IsRunning => _timer != null;
        public bool SystemEnabled => true;
        public int MaxFps { get; set; } = 60;
        public Action? Fire { get; set; }

        public void Start()
        {
            _timer = ui.CreateTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(1000.0 / MaxFps);
            _timer.Tick += (_, _) => Fire?.Invoke();
            _timer.Start();
        }

        public void Stop()
        {
            _timer?.Stop();
            _timer = null;
        }
    }
}

#pragma warning disable CS0612 // NamedSize is obsolete, yet XAML font sizes such as "Small" still go through it
sealed class AndroidFontSizes : IFontNamedSizeService
{
    // The app names Large (SoundSurveyPage) and Small (XAML); other sizes get Small's.
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size == NamedSize.Large ? 22 : 14;
}
