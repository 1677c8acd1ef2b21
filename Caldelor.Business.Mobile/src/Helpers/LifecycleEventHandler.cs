/*
 * Relays app lifecycle transitions: calling a Raise method fires the matching event, but only when
 * some handler is subscribed.
 */
namespace Caldelor.Business.Mobile.Helpers
{
    public class LifecycleEventHandler
    {
        public event OnBackgroundEventHandler OnBackground;

        public event OnForegroundEventHandler OnForeground;

        public void RaiseOnBackground()
        {
            this.OnBackground?.Invoke();
        }

        public void RaiseOnForeground()
        {
            this.OnForeground?.Invoke();
        }
    }
}
