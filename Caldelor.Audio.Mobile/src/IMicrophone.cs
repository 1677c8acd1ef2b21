namespace Caldelor.Audio.Mobile;

/// <summary>
/// A source of sound pressure samples in pascal, delivered in buffers of BufferSize samples.
/// </summary>
public interface IMicrophone
{
    /// <summary>
    /// Raised with each filled buffer of samples.
    /// </summary>
    event EventHandler<float[]> BufferFilled;

    int SampleRate { get; }
    int BufferSize { get; }

    void Start(int sampleRate, int bufferSize);
    void Stop();
}
