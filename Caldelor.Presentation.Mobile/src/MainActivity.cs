/*
 * Launcher activity for the MAUI app, shown first with a splash theme. On Android 12 (API 31) and
 * later it registers itself to animate the system splash screen away. The configuration changes
 * listed in the attribute are handled without recreating the activity. On creation it logs every
 * extra carried by the launch intent.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.OS;
using Android.Util;

namespace Caldelor.Presentation.Mobile;

[Activity(Theme = "@style/AppTheme.SplashTheme.Valtebex", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
public class MainActivity : MauiAppCompatActivity, Android.Window.ISplashScreenOnExitAnimationListener
{
    static readonly string TAG = "MainActivity";

    protected override void OnCreate(Bundle? savedInstanceState)
    {
        base.OnCreate(savedInstanceState);
        // SplashScreen and its exit listener exist only from API 31, so older devices keep the
        // default splash behaviour.
        if ((int)Build.VERSION.SdkInt >= 31)
            SplashScreen.SetOnExitAnimationListener(this);

        if (Intent.Extras != null)
        {
            foreach (var key in Intent.Extras.KeySet())
            {
                // Bundle.GetString returns null for extras that are not strings, so those are
                // logged with an empty value.
                var value = Intent.Extras.GetString(key);
                Android.Util.Log.Debug(TAG, "Key: {0} Value: {1}", key, value);
            }
        }
    }

    public void OnSplashScreenExit(Android.Window.SplashScreenView view)
    {
        if ((int)Build.VERSION.SdkInt >= 31)
        {
            // The splash view grows from 1x to 8x on both axes over 320 ms on a steeply
            // accelerating curve. It is removed only when the animation ends, which hands the
            // screen to the app.
            var objAnim = Android.Animation.ObjectAnimator.OfPropertyValuesHolder(view,
                Android.Animation.PropertyValuesHolder.OfFloat(Android.Views.View.ScaleXs, 1f, 8f),
                Android.Animation.PropertyValuesHolder.OfFloat(Android.Views.View.ScaleYs, 1f, 8f));

            objAnim.SetInterpolator(new Android.Views.Animations.AccelerateInterpolator(3f));
            objAnim.SetDuration(320);
            objAnim.AnimationEnd += (e, args) => view.Remove();
            objAnim.Start();
        }
    }
}
