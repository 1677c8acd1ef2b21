namespace Caldelor.Audio.Mobile;

public static class AudioUtilities
{
    /// <summary>
    /// Reference sound pressure of 20 µPa.
    /// </summary>
    private const double ReferencePressure = 2E-5;

    /// <summary>
    /// Mean square pressure below which levels are floored (-106 dB re 20 µPa), so silence gives a
    /// finite level.
    /// </summary>
    private const double MinPower = 1E-20;

    public static float[] ApplyGain(float[] buffer, double gain)
    {
        var result = new float[buffer.Length];
        for (int i = 0; i < buffer.Length; i++) result[i] = (float)(buffer[i] * gain);
        return result;
    }

    /// <summary>
    /// A level offset in dB as a linear amplitude gain, 10^(dB/20); 0 dB gives 1.
    /// </summary>
    public static double DBOffsetToGain(float dbOffset) => Math.Pow(10, dbOffset / 20.0);

    /// <summary>
    /// Mean square pressure in Pa² as a level in dB re pRef (20 µPa unless given).
    /// </summary>
    public static double PowerToDB(double power, double pRef = ReferencePressure) =>
        10 * Math.Log10(Math.Max(power, MinPower) / (pRef * pRef));
}
