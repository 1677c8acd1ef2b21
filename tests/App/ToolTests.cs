/*
 * Opens each tool tab with a tone written by AppRun.WriteTone as microphone input and checks what
 * the tool shows: the decibel level, the spectrum's peak bin, the spectrogram's pixel colours, a
 * saved and uploaded measurement, and settings kept across a restart. Open taps a tab and closes
 * the calibration prompt when it shows, Until polls an async condition, and Canvas finds the
 * single plot canvas in the window. ToneLevel is the expected A-weighted level of a 0.1 Pa peak
 * tone at 1 kHz, and the other checks are given as offsets from it.
 */
using System.Text.Json;
using Android.Media;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Storage.Local;
using Caldelor.Presentation.Mobile.Controls.Visualization;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages.Tools;
using Caldelor.Presentation.MobileWebApi.DTO.Measurement;
using SkiaSharp;
using Visualization.Data;
using Visualization.MAUI;
using Visualization.Plot;
using Visualization.Plot.Axes;
using Visualization.Plot.PlotTypes;

namespace Caldelor.Tests.App;

/// <summary>Each tool from its tab, the microphone hearing a tone the test writes.</summary>
[Collection("App")]
public class ToolTests
{
    // 0.1 Pa peak: 20 log10(0.1 / √2 / 20 µPa) = 71.0 dB, and A-weighting is 0 dB at 1 kHz.
    const double ToneLevel = 70.97;

    /// <summary>Selects the tab by its title and closes the calibration prompt that shows once per run of the tests.</summary>
    static async Task Open(AppRun app, string tab)
    {
        await app.Tap(tab);
        // The prompt shows only once per run of the tests, so it is closed only when its bracketed
        // button is on screen.
        if ((await app.Screen()).Contains("[Annuleren]")) await app.Tap("Annuleren");
    }

    /// <summary>
    /// Polls every 100 ms until the condition holds, for 15 s by default.
    /// </summary>
    static async Task Until(Func<Task<bool>> done, string what, double seconds = 15)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!await done())
        {
            Assert.True(DateTime.UtcNow < until, what);
            await Task.Delay(100);
        }
    }

    /// <summary>
    /// Single fails if the window holds more than one plot canvas, or none.
    /// </summary>
    static Task<MAUIPlotCanvas> Canvas(AppRun app) => app.Ui(() => Caldelor.Host.Screen.Canvases(app.Phone.Window!).OfType<MAUIPlotCanvas>().Single());

    [Fact]
    public async Task DecibelMeterReadsTheToneLevelAndFollowsTheInput()
    {
        var app = await AppRun.Start(AppRun.WriteTone(1000, 0.1, 30));
        await app.Tap("Decibelmeter");
        var page = (DecibelPage)await app.TopPage();
        // Reads the level on the UI thread each time it polls.
        async Task Reads(Func<double, bool> level, string what) => await Until(() => app.Ui(() => level(page.ViewModel.DbLevel)), what);
        await Reads(l => Math.Abs(l - ToneLevel) < 0.1, "the 1 kHz tone reads 71.0 dB(A)");
        // The screen shows the level with one decimal and the unit on the next line.
        Assert.Contains("\n71.0\ndB(A)\n", await app.Screen());

        // A new input is heard when the page opens again: ten times the pressure is 20 dB more, silence reads low.
        AudioRecord.SourceWavPath = AppRun.WriteTone(1000, 1, 30);
        await app.Tap("LandingPage");
        await app.Tap("Decibelmeter");
        // Amplitude 1 against 0.1 is ten times the pressure: 20 · log10(10) = 20 dB, so 70.97 + 20
        // = 90.97.
        await Reads(l => Math.Abs(l - ToneLevel - 20) < 0.1, "the louder tone reads 91.0 dB(A)");
        // Clearing the path leaves the microphone with no tone, so the level drops.
        AudioRecord.SourceWavPath = null;
        await app.Tap("LandingPage");
        await app.Tap("Decibelmeter");
        await Reads(l => l < 20, "silence reads low");
        await app.Tap("LandingPage");
    }

    [Fact]
    public async Task SpectrumPeaksInTheBinOfTheTone()
    {
        // 1500 Hz is the centre of bin 16 (48000 / 512 = 93.75 Hz a bin); the plot's steps are whole hertz.
        var app = await AppRun.Start(AppRun.WriteTone(1500, 0.1, 30));
        await Open(app, "Frequentiespectrum");
        var plot = (GraphPlot)(await Canvas(app)).Plot;
        // 256 points is half of a 512-point FFT.
        await Until(() => app.Ui(() => plot._data.Length == 256), "the spectrum arrives");
        await Task.Delay(500);
        var data = await app.Ui(() => plot._data.ToArray());
        var peak = Array.FindIndex(data, p => p.Y == data.Max(q => q.Y));
        // Bin 16 is at 16 · 93.75 = 1500 Hz, plotted as 16 · 93 = 1488 because the step is cut to
        // whole hertz.
        Assert.Equal((16, 16 * 93f), (peak, data[peak].X));
        // A-weighting adds 1 dB at 1.5 kHz; the Hann window keeps two thirds of the power in the centre bin.
        Assert.InRange(data[peak].Y, ToneLevel + 1 - 1.76 - 0.5, ToneLevel + 1 - 1.76 + 0.5);
        // Bin 100, at about 9.3 kHz, must be at least 40 dB below the peak.
        Assert.True(data[100].Y < data[peak].Y - 40);

        // A reading with more or fewer bins than the last (another FFT size) is plotted as it comes.
        var (grown, shrunk) = await app.Ui(() =>
        {
            // A spectrum built off screen; OnActivate is called first so that its Content holds
            // the plot canvas.
            var spectrum = new Spectrum { FrequencyScaleType = FrequencyScale.Linear, SampleRate = 48000, FrequencyBins = 256 };
            spectrum.OnActivate();
            var graph = (GraphPlot)((MAUIPlotCanvas)spectrum.Content).Plot;
            spectrum.SpectrumData = [new(100, 60)];
            spectrum.SpectrumData = [new(100, 70), new(200, 50)];
            // ToArray copies the two points before the next assignment replaces them.
            var grown = graph._data.ToArray();
            spectrum.SpectrumData = [new(100, 80)];
            return (grown, graph._data);
        });
        Assert.Equal([new SKPoint(100, 70), new SKPoint(200, 50)], grown);
        Assert.Equal([new SKPoint(100, 80)], shrunk);
        await app.Tap("LandingPage");
    }

    [Fact]
    public async Task SpectrogramAppendsFramesInTheStoredColourMap()
    {
        var app = await AppRun.Start(AppRun.WriteTone(1000, 0.1, 30));
        await app.Tap("Instellingen");
        await app.Type("Kleurenschaal", "Magma");
        await Open(app, "Spectrogram");
        var canvas = await Canvas(app);
        // The expected colours are built from the stored map the same way, so the comparison is
        // colour by colour.
        var map = ColorGradient.CreateGradientColors(ColorMap.Magma.ToGradient());
        Assert.Equal(map, ((WaterfallPlot)canvas.Plot).ColorMap);

        // Pixels of the plot (above its legend) in the map's louder half: the tone's line, growing as frames arrive.
        var loud = map[128..].Select(c => (uint)c).ToHashSet();
        Task<int> Loud() => app.Ui(() =>
        {
            // LastImage is null until the first frame is drawn, which counts as no loud pixels.
            if (canvas.LastImage is null) return 0;
            using var bitmap = SKBitmap.FromImage(canvas.LastImage);
            // Pixels are counted row by row from the top, so taking rows · width drops the legend
            // rows at the bottom.
            var rows = bitmap.Height - (int)canvas.PlotRenderer.BottomUISpace;
            return bitmap.Pixels.Take(rows * bitmap.Width).Count(p => loud.Contains((uint)p));
        });
        await Until(async () => await Loud() > 0, "the tone shows in Magma's loud colours");
        var first = await Loud();
        await Task.Delay(1000);
        // Over 100 more loud pixels after one more second shows that frames are added, not redrawn
        // in place.
        Assert.True(await Loud() > first + 100, "later frames widen the tone's line");

        await app.Tap("Wat ziet u?");
        await app.WaitFor("De kleur lichtoranje betekent een hard geluid, de kleur zwart een zacht geluid.");
        await app.Tap("LandingPage");
    }

    [Fact]
    public async Task MeasurementIsSavedWithItsRecordingAndUploadedToTheServer()
    {
        var server = Path.Combine(Path.GetTempPath(), "CaldelorAppTests", Guid.NewGuid().ToString());
        await using var cloud = await CloudServer.ServerApp.Start("http://localhost:5180", "local-dev-token", server);
        var app = await AppRun.Start(AppRun.WriteTone(1000, 0.1, 30));
        await app.Tap("Meting");
        await app.Tap("Start meting");
        // The 15 s wait covers the measurement's recording.
        await app.WaitFor("Meting versturen", 15);
        // Uploading an unsaved measurement saves it first (10 s for the location).
        await app.Tap("Meting versturen");
        var screen = await app.WaitFor("Verstuurd:", 30);
        // The level shows with one decimal, as on the decibel page.
        Assert.Contains("LAeq: 71.0 dB(A)", screen);

        var saved = await app.Ui(() => ServiceHelper.GetService<ILocalMeasurementRepository>().GetMeasurements().Single());
        Assert.Contains($"Verstuurd: {saved.CloudId}", screen);
        Assert.Equal(ToneLevel, saved.Acoustics.LAeq, 0.1);
        Assert.Equal(52.09, saved.Coordinates.Latitude, 3);
        var wav = File.ReadAllBytes(Path.Combine(app.DataFolder, "files", $"{saved.LocalId}.wav"));
        // A 44-byte header plus 6 s of 32-bit float samples at 48 kHz: 44 + 6 · 48000 · 4 =
        // 1152044 bytes.
        Assert.Equal(44 + 6 * 48000 * sizeof(float), wav.Length);

        var uploaded = JsonSerializer.Deserialize<MeasurementDTO>(File.ReadAllText(Path.Combine(server, $"{saved.CloudId}.json")))!;
        Assert.True(uploaded.HasAudioRecording);
        Assert.Equal(saved.Acoustics.LAFmax, uploaded.Acoustics!.LAFmax);
        Assert.NotNull(uploaded.DeviceInfo);
        // The server's file must be byte for byte the saved recording.
        Assert.Equal(wav, File.ReadAllBytes(Path.Combine(server, $"{saved.CloudId}.wav")));
    }

    [Fact]
    public async Task SettingsAreReadBackAfterARestartAndReset()
    {
        var app = await AppRun.Start();
        await app.Tap("Instellingen");
        await app.Type("Verversingssnelheid", "Fast");
        await app.Type("Frequentieschaal", "Logarithmic");
        await app.Type("Kleurenschaal", "Grey");

        // Starting again on the same data folder reads back what the first run stored.
        app = await AppRun.Start(dataFolder: app.DataFolder);
        await app.Tap("Instellingen");
        Assert.Contains("<Verversingssnelheid: Fast ▾", await app.Screen());
        Assert.Contains("<Frequentieschaal: Logarithmic ▾", await app.Screen());
        Assert.Contains("<Kleurenschaal: Grey ▾", await app.Screen());
        await Open(app, "Frequentiespectrum");
        // The stored frequency scale must reach the spectrum plot's X axis, not only the settings
        // page.
        Assert.Equal(ScaleType.Logarithmic, ((GraphPlot)(await Canvas(app)).Plot).XAxis.ScaleType);

        await app.Tap("Instellingen");
        // After the reset, the screen and the stored settings must both show the defaults Slow,
        // Linear and Jet.
        await app.Tap("Standaardinstellingen herstellen");
        var screen = await app.Screen();
        Assert.Contains("<Verversingssnelheid: Slow ▾", screen);
        Assert.Contains("<Frequentieschaal: Linear ▾", screen);
        Assert.Contains("<Kleurenschaal: Jet ▾", screen);
        var settings = await app.Ui(() => ServiceHelper.GetService<ISettings>());
        Assert.Equal((UpdateRate.Slow, FrequencyScale.Linear, ColorMap.Jet), (settings.UpdateRate, settings.FrequencyScale, settings.ColorMap));
    }
}
