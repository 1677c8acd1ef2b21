using Android.Media;
using Caldelor.Audio.Mobile;

namespace Caldelor.Presentation.Mobile.Platforms;

/// <summary>
/// The phone's microphone as mono 32-bit float samples. Each Start opens a recorder that is read on
/// its own background thread; every full buffer of bufferSize samples is raised as BufferFilled.
/// </summary>
public class Microphone : IMicrophone
{
    private readonly MicrophonePermissionHandler _permissionHandler;
    private CancellationTokenSource? _recording;

    public event EventHandler<float[]> BufferFilled;

    public int SampleRate { get; private set; } = 48000;
    public int BufferSize { get; private set; } = 1024;

    public Microphone(MicrophonePermissionHandler permissionHandler)
    {
        _permissionHandler = permissionHandler;
    }

    /// <summary>
    /// Returns at once; reading begins after the microphone permission is granted and nothing is
    /// read when it is refused. A running recording is stopped first.
    /// </summary>
    public void Start(int sampleRate, int bufferSize)
    {
        Stop();
        SampleRate = sampleRate;
        BufferSize = bufferSize;
        var recording = _recording = new CancellationTokenSource();
        _ = StartAsync(sampleRate, bufferSize, recording.Token);
    }

    /// <summary>
    /// Safe to call when not recording. A read already under way ends and is dropped.
    /// </summary>
    public void Stop()
    {
        _recording?.Cancel();
        _recording = null;
    }

    private async Task StartAsync(int sampleRate, int bufferSize, CancellationToken token)
    {
        if (!await _permissionHandler.CheckAndRequestPermission() || token.IsCancellationRequested)
        {
            return;
        }

        // The recorder's own buffer must hold at least the platform minimum and one full read.
        int minBytes = AudioRecord.GetMinBufferSize(sampleRate, ChannelIn.Mono, Encoding.PcmFloat);
        var audioRecord = new AudioRecord(AudioSource.Mic, sampleRate, ChannelIn.Mono, Encoding.PcmFloat,
            Math.Max(minBytes, bufferSize * sizeof(float)));
        new Thread(() => Read(audioRecord, bufferSize, token)) { IsBackground = true, Name = "Microphone" }.Start();
    }

    private void Read(AudioRecord audioRecord, int bufferSize, CancellationToken token)
    {
        audioRecord.StartRecording();
        try
        {
            while (!token.IsCancellationRequested)
            {
                // A blocking read can return fewer samples; the buffer is raised only when full.
                var buffer = new float[bufferSize];
                int filled = 0;
                while (filled < bufferSize && !token.IsCancellationRequested)
                {
                    int read = audioRecord.Read(buffer, filled, bufferSize - filled, ReadMode.Blocking);
                    if (read < 0)
                    {
                        return;
                    }
                    filled += read;
                }

                if (!token.IsCancellationRequested)
                {
                    BufferFilled?.Invoke(this, buffer);
                }
            }
        }
        finally
        {
            audioRecord.Stop();
            audioRecord.Release();
        }
    }
}
