using Caldelor.Host;
using Microsoft.Maui.Controls;

namespace Caldelor.Tests.App;

/// <summary>The app tests share the process-wide MAUI state (Application.Current, Essentials, ServiceHelper), so they run one at a time.</summary>
[CollectionDefinition("App", DisableParallelization = true)]
public class AppCollection { }

/// <summary>Starts the app as the host stand-in does, on a fresh data folder, and drives it through the host's screen.</summary>
public sealed class AppRun
{
    public Phone Phone { get; }
    public string DataFolder { get; }

    private AppRun(Phone phone, string dataFolder) => (Phone, DataFolder) = (phone, dataFolder);

    public static async Task<AppRun> Start(string? micWav = null, string? dataFolder = null, string? remoteConfigJson = null, bool denyPermissions = false)
    {
        dataFolder ??= Path.Combine(Path.GetTempPath(), "CaldelorAppTests", Guid.NewGuid().ToString());
        var phone = Phone.Install(new PhoneOptions
        {
            DataFolder = dataFolder, MicWav = micWav, RemoteConfigJson = remoteConfigJson,
            DenyPermissions = denyPermissions, Location = new Microsoft.Maui.Devices.Sensors.Location(52.09, 5.12),
        });
        await phone.Start();
        return new AppRun(phone, dataFolder);
    }

    public Task<T> Ui<T>(Func<T> func) => Phone.Ui.Invoke(func);
    public Task<string> Screen() => Ui(() => Caldelor.Host.Screen.Render(Phone.Window!));
    public Task<string> Tap(string text) => Ui(() => Caldelor.Host.Screen.Tap(Phone.Window!, text));
    public Task<string> Type(string target, string value) => Ui(() => Caldelor.Host.Screen.Type(Phone.Window!, target, value));
    public Task<string> Check(string text) => Ui(() => Caldelor.Host.Screen.Check(Phone.Window!, text));
    public Task<Page> TopPage() => Ui(() => Caldelor.Host.Screen.TopPage(Phone.Window!));

    /// <summary>Waits until the screen shows the text, or fails after the timeout.</summary>
    public async Task<string> WaitFor(string text, double seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        string screen;
        while (!(screen = await Screen()).Contains(text))
        {
            Assert.True(DateTime.UtcNow < until, $"'{text}' did not show; the screen:\n{screen}");
            await Task.Delay(100);
        }
        return screen;
    }

    /// <summary>A mono 16-bit WAV at 48 kHz with a sine of the given frequency and amplitude (1.0 = full scale = 1 Pa peak).</summary>
    public static string WriteTone(double frequency, double amplitude, double seconds)
    {
        var path = Path.Combine(Path.GetTempPath(), $"tone-{frequency}-{amplitude}-{seconds}.wav");
        int rate = 48000, count = (int)(rate * seconds);
        using var writer = new BinaryWriter(File.Create(path));
        writer.Write("RIFF"u8); writer.Write(36 + count * 2); writer.Write("WAVEfmt "u8);
        writer.Write(16); writer.Write((short)1); writer.Write((short)1); writer.Write(rate); writer.Write(rate * 2);
        writer.Write((short)2); writer.Write((short)16); writer.Write("data"u8); writer.Write(count * 2);
        for (int i = 0; i < count; i++)
            writer.Write((short)(amplitude * short.MaxValue * Math.Sin(2 * Math.PI * frequency * i / rate)));
        return path;
    }
}
