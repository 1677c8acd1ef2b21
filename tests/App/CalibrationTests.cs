using System.Collections.ObjectModel;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Business.Mobile.ViewModels.Calibration;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages;
using Caldelor.Presentation.Mobile.Pages.Calibration;
using Microsoft.Maui.Controls;

namespace Caldelor.Tests.App;

[Collection("App")]
public class CalibrationTests
{
    // 1 kHz at 1% of full scale (0.01 Pa peak): about 51 dB(A).
    static readonly string Tone = AppRun.WriteTone(1000, 0.01, 40);

    static Task<CalibrationSettings?> Stored(AppRun app) => app.Ui(() => ServiceHelper.GetService<ISettings>().CalibrationSettings);

    static Task<CalibrationViewModel> Calibration(AppRun app) => app.Ui(() => ServiceHelper.GetService<CalibrationViewModel>());

    static async Task<List<BoxView>> Bars(AppRun app)
    {
        var page = await app.TopPage();
        return await app.Ui(() => ((IVisualTreeElement)page).GetVisualTreeDescendants().OfType<AudioTrackVisualizer>().Single().Children.Cast<BoxView>().ToList());
    }

    /// <summary>From the intro: the 10 s background measurement, whose bars fill to 34, then on to the measurement page.</summary>
    static async Task MeasureBackground(AppRun app)
    {
        await app.Tap("Beginnen");
        await app.Tap("●");
        await app.WaitFor("Opnieuw meten");
        await Task.Delay(500); // the last bar's animation
        var bars = await Bars(app);
        Assert.Equal(34, bars.Count);
        Assert.All(bars, bar => Assert.True(bar.ScaleY > 2));
        await app.Tap("Doorgaan");
        await app.WaitFor("afronden");
    }

    [Fact]
    public async Task BarsShowTheSampleAtTheirIndexWhateverTheCollectionDoes()
    {
        var app = await AppRun.Start();
        // 42 of a neutral 42 scales a bar to (15 + 5 · e^1.7) / 15 = 2.82; 0 keeps it at 1.
        var (updated, cleared) = await app.Ui(() =>
        {
            var samples = new ObservableCollection<float> { 42 };
            var visualizer = new AudioTrackVisualizer { MaxSampleCount = 2, NeutralHeight = 15, NeutralSampleValue = 42, Samples = samples };
            double[] Scales() => visualizer.Children.Select(bar => Math.Round(((BoxView)bar).ScaleY, 2)).ToArray();
            samples[0] = 42;
            samples.Add(0);
            samples.Add(42); // no third bar
            var updated = Scales();
            samples.Clear();
            return (updated, Scales());
        });
        Assert.Equal([2.82, 1], updated);
        Assert.Equal([1, 1], cleared);
    }

    [Fact]
    public async Task WithAMeterTheOffsetIsTheTypedValueMinusTheMeasuredOneAndTheDecibelLevelRisesByIt()
    {
        var app = await AppRun.Start(Tone);
        await app.Tap("Decibelmeter");
        await Task.Delay(1500);
        var decibel = ((BaseContentPage<DecibelViewModel>)await app.TopPage()).ViewModel;
        var before = decibel.DbLevel;

        await app.Tap("Kalibratie starten");
        await app.Tap("Ja");
        Assert.Contains("naast uw geluidsmeter", await app.Screen());
        await MeasureBackground(app);

        // Empty or non-numeric: no reference level, Finish stays disabled.
        var calibration = await Calibration(app);
        Assert.False(calibration.FinishCalibrationCommand.CanExecute(null));
        await app.Type("Waarde geluidsmeter", "abc");
        Assert.Null(calibration.CalibratedDbMeasurement);
        Assert.False(calibration.FinishCalibrationCommand.CanExecute(null));
        await app.Type("Waarde geluidsmeter", "70");
        await app.Tap("Kalibratie afronden");
        await app.WaitFor("Kalibratie geslaagd");
        await app.Tap("Doorgaan");

        // Back on the decibel page, the modal closed.
        await app.WaitFor("=== Decibelmeter");
        var stored = (await Stored(app))!;
        Assert.InRange(stored.UncalibratedMeasurement, 50, 52);
        Assert.Equal(70 - stored.UncalibratedMeasurement, stored.MicrophoneOffset, 3);
        await Task.Delay(1500);
        Assert.Equal(before + stored.MicrophoneOffset, decibel.DbLevel, 0.3);

        // Calibrating again: the closed flow's bars (handlers disconnected) follow the new
        // measurement too, without an animation manager; the new bars grow.
        await app.Tap("Kalibratie starten");
        await app.Tap("Ja");
        await app.Tap("Beginnen");
        await app.Tap("●");
        await Task.Delay(1500);
        Assert.True((await Bars(app))[0].ScaleY > 2);
        await app.Phone.Back(); // stops the recording
    }

    [Fact]
    public async Task WithoutAMeterFromTheOverviewTab40DbIsTheReferenceAndTheOverviewShowsTheValues()
    {
        var app = await AppRun.Start(Tone);
        // A flow begun from the landing page's disclaimer and left during its measurement: its bars
        // stay bound to the shared view model while the next flow measures, and the microphone's
        // next user (a 6 s measurement) is not stopped by the abandoned one.
        await app.Tap("niet gekalibreerd");
        Assert.Contains("40 dB", await app.Screen());
        await app.Tap("Beginnen");
        await app.Tap("●");
        await Task.Delay(5000);
        await app.Phone.Back();
        await app.Phone.Back();
        await app.Tap("Meting");
        await app.Tap("Start meting");
        await app.WaitFor("Meting opslaan", 15);

        await app.Tap("Kalibratie");
        await app.Tap("Kalibratie starten");
        await app.Tap("Nee");
        Assert.Contains("40 dB", await app.Screen());
        await MeasureBackground(app);

        Assert.True((await Calibration(app)).FinishCalibrationCommand.CanExecute(null));
        await app.Tap("Kalibratie afronden");
        await app.WaitFor("Kalibratie geslaagd");
        await app.Tap("Doorgaan");

        // Popped to the overview, which shows the stored values; the disclaimer is gone.
        var screen = await app.WaitFor("Correctie");
        Assert.IsType<CalibrationOverviewPage>(await app.TopPage());
        var stored = (await Stored(app))!;
        Assert.Equal(40 - stored.UncalibratedMeasurement, stored.MicrophoneOffset, 3);
        Assert.Contains($"{stored.MicrophoneOffset:0.0} dB", screen.Replace(',', '.'));
        await app.Tap("LandingPage");
        Assert.DoesNotContain("niet gekalibreerd", await app.Screen());
    }
}
