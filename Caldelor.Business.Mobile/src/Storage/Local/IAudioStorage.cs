/*
 * Checks storage permission, writes float samples at a given sample rate as WAV, and opens WAV
 * streams by file name.
 */
namespace Caldelor.Business.Mobile.Storage.Local;

public interface IAudioStorage
{
    Task<bool> CheckPermissions();
    Task<string> StoreWav(float[] measurementData, int sampleRate, string filename = "");

    Stream GetWavStream(string filename);
}
