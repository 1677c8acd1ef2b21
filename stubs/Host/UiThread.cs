// Stands in for the phone's main (UI) thread: one thread running a message loop with its own
// SynchronizationContext, offered to MAUI as its dispatcher and to Essentials as MainThread.
using System.Collections.Concurrent;
using Microsoft.Maui.Dispatching;

namespace Caldelor.Host;

public sealed class UiThread : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    readonly BlockingCollection<Action> _queue = new();
    readonly Thread _thread;

    public UiThread()
    {
        _thread = new Thread(Loop) { IsBackground = true, Name = "phone-ui" };
        _thread.Start();
    }

    public bool IsCurrent => Thread.CurrentThread == _thread;

    void Loop()
    {
        SetSynchronizationContext(this);
        // An exception nothing catches would end the app on a phone; here it is logged and the loop
        // goes on, so the screen can still be read.
        foreach (var work in _queue.GetConsumingEnumerable())
            try { work(); } catch (Exception e) { Console.Error.WriteLine($"[crash] {e}"); }
    }

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add(() => d(state));

    /// <summary>Runs the work on the UI thread; completes when it, and all it awaits, is done.</summary>
    public Task<T> Invoke<T>(Func<Task<T>> work)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(async _ =>
        {
            try { done.SetResult(await work()); }
            catch (Exception e) { done.SetException(e); }
        }, null);
        return done.Task;
    }

    public Task<T> Invoke<T>(Func<T> work) => Invoke(() => Task.FromResult(work()));
    public Task Invoke(Action work) => Invoke(() => { work(); return true; });

    IDispatcher? IDispatcherProvider.GetForCurrentThread() => this;

    public bool IsDispatchRequired => !IsCurrent;

    public bool Dispatch(Action action)
    {
        Post(_ => action(), null);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => Dispatch(action));
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    sealed class UiTimer(UiThread ui) : IDispatcherTimer
    {
        Timer? _timer;

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning => _timer != null;
        public event EventHandler? Tick;

        public void Start()
        {
            Stop();
            _timer = new Timer(_ => ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        void OnTick()
        {
            if (_timer == null) return;
            if (!IsRepeating) Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
