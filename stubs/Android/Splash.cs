// Stands in for Android.Window's splash screen API, Android.Views.View and the property animation classes
// (Android.Animation, Android.Views.Animations) from Mono.Android. The animator runs on the thread pool at
// about 60 frames a second, sets the view's properties and raises AnimationEnd when its duration is over.
using System.Diagnostics;
using Android.Animation;
using Android.Util;
using Android.Views;

namespace Android.Window
{
    public interface ISplashScreen
    {
        void SetOnExitAnimationListener(ISplashScreenOnExitAnimationListener listener);
    }

    public interface ISplashScreenOnExitAnimationListener
    {
        void OnSplashScreenExit(SplashScreenView view);
    }

    public sealed class SplashScreenView : Android.Views.View
    {
        /// <summary>
        /// Only writes a log line. The Android SplashScreenView.Remove takes the splash view off
        /// the screen.
        /// </summary>
        public void Remove() => Log.Debug(nameof(SplashScreenView), "Splash screen removed");
    }

    internal sealed class SystemSplashScreen : Java.Lang.Object, ISplashScreen
    {
        private ISplashScreenOnExitAnimationListener? _listener;

        public void SetOnExitAnimationListener(ISplashScreenOnExitAnimationListener listener) => _listener = listener;

        internal void Exit() => _listener?.OnSplashScreenExit(new SplashScreenView());
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public static readonly Property ScaleXs = new((view, value) => ((View)view).ScaleX = value);
        public static readonly Property ScaleYs = new((view, value) => ((View)view).ScaleY = value);

        public float ScaleX { get; set; } = 1f;
        public float ScaleY { get; set; } = 1f;
    }
}

namespace Android.Views.Animations
{
    public sealed class AccelerateInterpolator(float factor) : Java.Lang.Object, ITimeInterpolator
    {
        public float GetInterpolation(float input) => (float)Math.Pow(input, 2 * factor);
    }
}

namespace Android.Animation
{
    public interface ITimeInterpolator
    {
        float GetInterpolation(float input);
    }

    public sealed class PropertyValuesHolder : Java.Lang.Object
    {
        private readonly Property _property;
        private readonly float[] _values;

        private PropertyValuesHolder(Property property, float[] values) => (_property, _values) = (property, values);

        public static PropertyValuesHolder OfFloat(Property property, params float[] values) => new(property, values);

        // The values are evenly spaced key frames; the fraction picks the point between two of them.
        internal void Animate(Java.Lang.Object target, float fraction)
        {
            var position = fraction * (_values.Length - 1);
            var i = Math.Min((int)position, _values.Length - 2);
            _property.Set(target, _values[i] + (position - i) * (_values[i + 1] - _values[i]));
        }
    }

    public sealed class ObjectAnimator : Java.Lang.Object
    {
        private readonly Java.Lang.Object _target;
        private readonly PropertyValuesHolder[] _holders;
        private ITimeInterpolator? _interpolator;
        private long _duration = 300;

        private ObjectAnimator(Java.Lang.Object target, PropertyValuesHolder[] holders) => (_target, _holders) = (target, holders);

        public event EventHandler? AnimationEnd;

        public static ObjectAnimator OfPropertyValuesHolder(Java.Lang.Object target, params PropertyValuesHolder[] values) => new(target, values);

        public void SetInterpolator(ITimeInterpolator? value) => _interpolator = value;

        public ObjectAnimator SetDuration(long duration)
        {
            _duration = duration;
            return this;
        }

        /// <summary>
        /// Runs the frames on a thread-pool task and raises AnimationEnd there. Android animators
        /// instead run, and call their listeners, on the Looper of the thread that started them.
        /// </summary>
        public void Start() => _ = Task.Run(async () =>
        {
            var clock = Stopwatch.StartNew();
            float elapsed;
            do
            {
                elapsed = _duration > 0 ? Math.Min(1f, clock.ElapsedMilliseconds / (float)_duration) : 1f;
                var fraction = _interpolator?.GetInterpolation(elapsed) ?? elapsed;
                foreach (var holder in _holders)
                    holder.Animate(_target, fraction);
                if (elapsed < 1f)
                    await Task.Delay(16);
            } while (elapsed < 1f);
            AnimationEnd?.Invoke(this, EventArgs.Empty);
        });
    }
}
