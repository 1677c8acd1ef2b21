using Caldelor.Business.Mobile.Storage.Local;

namespace Caldelor.Presentation.Mobile.Data.Local;

/// <summary>
/// Keeps recordings as mono 32-bit float WAV files (the samples as recorded) in the app's private
/// data folder, where no permission is needed.
/// </summary>
public class AudioStorage : IAudioStorage
{
    private static string PathOf(string filename) =>
        Path.Combine(FileSystem.AppDataDirectory, Path.ChangeExtension(filename, ".wav"));

    public Task<bool> CheckPermissions() => Task.FromResult(true);

    /// <summary>
    /// Without a filename a new unique name is used.
    /// </summary>
    public async Task<string> StoreWav(float[] measurementData, int sampleRate, string filename = "")
    {
        if (string.IsNullOrEmpty(filename))
        {
            filename = Guid.NewGuid().ToString();
        }

        using var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, System.Text.Encoding.ASCII, leaveOpen: true))
        {
            int dataBytes = measurementData.Length * sizeof(float);
            writer.Write("RIFF"u8);
            writer.Write(36 + dataBytes);
            writer.Write("WAVEfmt "u8);
            writer.Write(16);                   // fmt chunk size
            writer.Write((short)3);             // IEEE float
            writer.Write((short)1);             // mono
            writer.Write(sampleRate);
            writer.Write(sampleRate * sizeof(float));
            writer.Write((short)sizeof(float)); // block align
            writer.Write((short)32);            // bits per sample
            writer.Write("data"u8);
            writer.Write(dataBytes);
            foreach (var sample in measurementData)
            {
                writer.Write(sample);
            }
        }

        await File.WriteAllBytesAsync(PathOf(filename), stream.ToArray());
        return filename;
    }

    public Stream GetWavStream(string filename) => File.OpenRead(PathOf(filename));
}
