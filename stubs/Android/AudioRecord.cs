// Stands in for Android.Media.AudioRecord from Mono.Android, the phone's microphone: it hears the WAV file
// the host names in SourceWavPath (16-bit PCM or 32-bit float, channels mixed to mono, nearest-sample
// resampled to the requested rate) from its start on each StartRecording, then silence, and Read blocks
// until the samples it returns have lasted in real time.
using System.Diagnostics;

namespace Android.Media;

public enum AudioSource
{
    Mic = 1,
}

public enum ChannelIn
{
    Mono = 16,
}

public enum Encoding
{
    PcmFloat = 4,
}

public enum ReadMode
{
    Blocking = 0,
}

public class AudioRecord : Java.Lang.Object
{
    /// <summary>Stand-in only: the WAV file the microphone hears; null or a missing file is silence.</summary>
    public static string? SourceWavPath { get; set; }

    private readonly int _sampleRate;
    private readonly Stopwatch _clock = new();
    private float[] _samples = [];
    private long _position;

    public AudioRecord(AudioSource audioSource, int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat, int bufferSizeInBytes)
    {
        _sampleRate = sampleRateInHz;
    }

    /// <summary>Bytes of 20 ms of mono float samples.</summary>
    public static int GetMinBufferSize(int sampleRateInHz, ChannelIn channelConfig, Encoding audioFormat) =>
        sampleRateInHz / 50 * sizeof(float);

    public void StartRecording()
    {
        _samples = SourceWavPath is { } path && File.Exists(path) ? ReadWav(path, _sampleRate) : [];
        _position = 0;
        _clock.Restart();
    }

    public int Read(float[] audioData, int offsetInFloats, int sizeInFloats, ReadMode readMode)
    {
        var heard = (int)Math.Clamp(_samples.Length - _position, 0, sizeInFloats);
        if (heard > 0)
            Array.Copy(_samples, _position, audioData, offsetInFloats, heard);
        Array.Clear(audioData, offsetInFloats + heard, sizeInFloats - heard);
        _position += sizeInFloats;

        var wait = TimeSpan.FromSeconds((double)_position / _sampleRate) - _clock.Elapsed;
        if (wait > TimeSpan.Zero)
            Thread.Sleep(wait);
        return sizeInFloats;
    }

    public void Stop() => _clock.Stop();

    public void Release() => _samples = [];

    private static float[] ReadWav(string path, int sampleRate)
    {
        using var reader = new BinaryReader(File.OpenRead(path));
        reader.BaseStream.Position = 12; // past "RIFF", the size and "WAVE"
        int format = 1, channels = 1, fileRate = sampleRate;
        while (true)
        {
            var id = reader.ReadUInt32();
            var size = reader.ReadInt32();
            var next = reader.BaseStream.Position + size + (size & 1);
            if (id == 0x20746d66) // "fmt "
            {
                format = reader.ReadUInt16();
                channels = reader.ReadUInt16();
                fileRate = reader.ReadInt32();
                reader.ReadBytes(8); // byte rate, block align, bits per sample
                if (format == 0xFFFE) // WAVE_FORMAT_EXTENSIBLE: the sub-format GUID starts with the format code
                {
                    reader.ReadBytes(8);
                    format = reader.ReadUInt16();
                }
            }
            else if (id == 0x61746164) // "data"
            {
                var frames = size / (format == 3 ? 4 : 2) / channels;
                var mono = new float[frames];
                for (var i = 0; i < frames; i++)
                {
                    float sum = 0;
                    for (var c = 0; c < channels; c++)
                        sum += format == 3 ? reader.ReadSingle() : reader.ReadInt16() / 32768f;
                    mono[i] = sum / channels;
                }
                if (fileRate == sampleRate)
                    return mono;
                var resampled = new float[(long)frames * sampleRate / fileRate];
                for (var i = 0; i < resampled.Length; i++)
                    resampled[i] = mono[(long)i * fileRate / sampleRate];
                return resampled;
            }
            reader.BaseStream.Position = next;
        }
    }
}
