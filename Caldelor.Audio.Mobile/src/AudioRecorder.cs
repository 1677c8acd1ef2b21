namespace Caldelor.Audio.Mobile;

/// <summary>
/// Collects the buffers of a running microphone until the requested duration is reached, then
/// detaches from it and raises OnRecordingStopped.
/// </summary>
public class AudioRecorder
{
    private readonly object _lock = new();
    private IMicrophone? _microphone;
    private float[] _data = [];
    private int _count;

    /// <summary>
    /// Raised once when the recording has reached its duration; not raised by Stop.
    /// </summary>
    public event EventHandler OnRecordingStopped;

    public bool IsRecording => _microphone != null;
    public bool HasRecording => !IsRecording && _count > 0;
    public int RecordingSampleRate { get; private set; }
    public float RecordingDuration => RecordingSampleRate == 0 ? 0 : (float)_count / RecordingSampleRate;

    /// <summary>
    /// Starts collecting duration seconds of samples from the (already started) microphone,
    /// dropping any earlier recording.
    /// </summary>
    public void Start(IMicrophone microphone, float duration)
    {
        Stop();
        lock (_lock)
        {
            RecordingSampleRate = microphone.SampleRate;
            _data = new float[(int)(duration * microphone.SampleRate)];
            _count = 0;
            _microphone = microphone;
            microphone.BufferFilled += OnBufferFilled;
        }
    }

    /// <summary>
    /// Detaches from the microphone; the samples collected so far stay as the recording.
    /// </summary>
    public void Stop()
    {
        lock (_lock)
        {
            if (_microphone == null) return;
            _microphone.BufferFilled -= OnBufferFilled;
            _microphone = null;
        }
    }

    public Recording GetRecording() => new()
    {
        Data = _data[.._count],
        SampleRate = RecordingSampleRate,
        Duration = RecordingDuration
    };

    private void OnBufferFilled(object? sender, float[] buffer)
    {
        lock (_lock)
        {
            if (_microphone == null) return;
            int n = Math.Min(buffer.Length, _data.Length - _count);
            Array.Copy(buffer, 0, _data, _count, n);
            _count += n;
            if (_count < _data.Length) return;
            Stop();
        }
        OnRecordingStopped?.Invoke(this, EventArgs.Empty);
    }
}
