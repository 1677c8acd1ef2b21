namespace Caldelor.Audio.Mobile;

/// <summary>
/// Recorded samples in pascal with their sample rate and duration in seconds.
/// </summary>
public class Recording
{
    public float[] Data { get; set; }
    public int SampleRate { get; set; }
    public float Duration { get; set; }
}
