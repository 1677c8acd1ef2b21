/*
 * Checks the acoustic chain on synthetic sines at 48 kHz: Leq from the level processor, the
 * A-weighting filter's gain and its state across buffers, the spectrogram's bins, the running
 * time-weighted level after a step, and the recorder stopping by itself. Every level is taken
 * against 2E-5 Pa.
 */
using Caldelor.Applications.Valtebex.Audio.Processing;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;

namespace Caldelor.Tests.Audio;

public class AudioTests
{
    private const int Rate = 48000;
    private readonly SoundLevelProcessor _processor = new();

    // A sine in pascal; amplitude 1 is about 91 dB re 20 µPa.
    private static float[] Sine(double frequency, int count, double amplitude = 1) =>
        Enumerable.Range(0, count).Select(i => (float)(amplitude * Math.Sin(2 * Math.PI * frequency * i / Rate))).ToArray();

    [Fact]
    public void Leq_OfFullScale1kHzSine_IsAbout91dB_BeforeAndAfterAWeighting_AndGainAddsItsOffset()
    {
        var sine = Sine(1000, Rate);
        // Worked number: the RMS is 1/√2 ≈ 0.7071 Pa, and 20·log10(0.7071 / 2E-5) ≈ 90.97 dB,
        // checked to one decimal place.
        Assert.Equal(90.97, _processor.CalculateLeq(sine, 2E-5), 1);
        Assert.Equal(90.97, _processor.CalculateLeq(new AWeightedFilter(Rate).Process(sine), 2E-5, 512, 256), 1);
        // A 10 dB offset is an amplitude factor of 10^(10/20) ≈ 3.16, which raises the level to
        // 100.97.
        var louder = AudioUtilities.ApplyGain(sine, AudioUtilities.DBOffsetToGain(10));
        Assert.Equal(100.97, _processor.CalculateLeq(louder, 2E-5, 512, 256), 1);
    }

    [Theory]
    [InlineData(100, -19.1)]
    [InlineData(4000, 1.0)]
    public void AWeighting_FollowsTheStandardCurve(double frequency, double expectedDb)
    {
        var sine = Sine(frequency, Rate);
        // The first half second lets the filter settle.
        var weighted = new AWeightedFilter(sine.Length).Process(sine)[(Rate / 2)..];
        // Both levels span the same last 24000 samples, so their difference is the filter's gain
        // in dB at this frequency.
        double change = _processor.CalculateLeq(weighted, 2E-5) - _processor.CalculateLeq(sine[(Rate / 2)..], 2E-5);
        Assert.InRange(change, expectedDb - 0.5, expectedDb + 0.5);
    }

    [Fact]
    public void AWeighting_InBuffersOfAnyLength_MatchesOneBuffer()
    {
        var sine = Sine(100, 5000);
        var whole = new AWeightedFilter(sine.Length).Process(sine);
        var filter = new AWeightedFilter(1024);
        // 5000 samples in chunks of 777 give six full chunks and one of 338. Exact equality needs
        // the filter to keep its state from one Process call to the next.
        var pieces = sine.Chunk(777).SelectMany(filter.Process).ToArray();
        Assert.Equal(whole, pieces);
    }

    [Fact]
    public void Spectrogram_Of1kHzSine_PeaksInThe1kHzBin_AtItsLeq()
    {
        var stft = new STFTProcessor();
        var sine = Sine(1000, 800);
        var bins = stft.CalculateSpectrogram(sine);
        double leq = _processor.CalculateLeq(sine, 2E-5);

        Assert.Equal(stft.WindowSize / 2, bins.Length);
        int peak = Array.IndexOf(bins, bins.Max());
        // The peak bin is round(f · WindowSize / Rate). A 512-sample window would give
        // round(10.67) = 11.
        Assert.Equal(Math.Round(1000.0 * stft.WindowSize / Rate), peak);
        // The Hann window spreads the sine over neighbouring bins; together they hold its power.
        Assert.InRange(AudioUtilities.PowerToDB(bins[peak]), leq - 3, leq);
        // The bins hold power on the same reference as the Leq, so their sum gives back the sine's
        // level to within 0.5 dB.
        Assert.Equal(leq, AudioUtilities.PowerToDB(bins.Sum()), 0.5);
    }

    [Fact]
    public void RunningLevel_AfterAStep_SettlesFasterForFast_AndStaysFiniteInSilence()
    {
        // Two seconds of zeros come first, then three seconds of the sine, so the step sits at
        // index 96000 of 240000.
        var step = new float[2 * Rate].Concat(Sine(1000, 3 * Rate)).ToArray();
        int SettledAt(double timeConstant)
        {
            var levels = _processor.GetRunningTimeWeightedLeq(step, Rate, timeConstant);
            Assert.True(double.IsFinite(levels.Min()));
            // This is the first index whose level passes 90 dB, just under the sine's 90.97. The
            // silence before it must still give finite levels.
            return Array.FindIndex(levels, level => level > 90);
        }

        int fast = SettledAt(0.125), slow = SettledAt(1);
        Assert.InRange(fast, 2 * Rate, 2.5 * Rate);
        Assert.True(slow > fast + Rate / 2);
    }

    [Fact]
    public void Recorder_StopsByItselfAfterDuration_RaisingItsEventOnce()
    {
        var microphone = new FakeMicrophone();
        var recorder = new AudioRecorder();
        int stops = 0;
        recorder.OnRecordingStopped += (_, _) => stops++;
        microphone.Start(Rate, 1000);
        recorder.Start(microphone, 0.1f);

        // Buffers of 1000 samples hold the values 0 to 7. 0.1 s is 4800 samples: four full buffers
        // plus 800 samples of the buffer of 4s. The recorder then stops and ignores the rest.
        for (int i = 0; i < 8; i++) microphone.Fill(i);

        Assert.Equal(1, stops);
        Assert.False(recorder.IsRecording);
        Assert.True(recorder.HasRecording);
        var recording = recorder.GetRecording();
        Assert.Equal(4800, recording.Data.Length);
        Assert.Equal(4f, recording.Data[^1]);
        Assert.Equal(0.1f, recording.Duration, 3);
        Assert.Equal(Rate, recording.SampleRate);
    }

    /// <summary>
    /// Fill raises BufferFilled synchronously, so the recorder handles each buffer inside that
    /// call.
    /// </summary>
    private class FakeMicrophone : IMicrophone
    {
        public event EventHandler<float[]> BufferFilled;
        public int SampleRate { get; private set; }
        public int BufferSize { get; private set; }
        public void Start(int sampleRate, int bufferSize) => (SampleRate, BufferSize) = (sampleRate, bufferSize);
        public void Stop() { }
        public void Fill(float value) => BufferFilled?.Invoke(this, Enumerable.Repeat(value, BufferSize).ToArray());
    }
}
