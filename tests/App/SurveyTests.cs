/*
 * Drives the survey through the screen from start to finish. OpenSurvey starts the app with a 1
 * kHz tone as microphone input and runs the landing page's start command, Record consents and
 * records, and CompleteSurvey answers every question type in a copy of the served survey that has
 * one extra question. The full run checks the upload on a local server and the analytics lines
 * written to the console; the server-down run checks the same answers in the local queue.
 * AssertAnswers serves both runs, so the two paths must store the same responses. Other tests
 * cover the gating of Continue, the result quadrant, a denied permission and control bindings.
 */
using System.Reflection;
using System.Text.Json;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.Storage.Local;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages.Landing;
using Caldelor.Presentation.Mobile.Pages.Survey;
using Caldelor.Presentation.Mobile.Resources.Localization;
using Caldelor.Presentation.MobileWebApi.DTO.Measurement;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;

namespace Caldelor.Tests.App;

[Collection("App")]
public class SurveyTests
{
    /// <summary>
    /// FirstQuestion is the text on the first question page; Entry is the text by which Type finds
    /// the answer entry.
    /// </summary>
    const string FirstQuestion = "Waar bent u?", Entry = "Typ hier";
    /// <summary>
    /// 12 s of tone at 0.1 of full scale covers the 10 s recording; the file is written once for
    /// the class.
    /// </summary>
    static readonly string Tone = AppRun.WriteTone(1000, 0.1, 12);

    /// <summary>Starts the app and the survey as the landing page's survey button does.</summary>
    static async Task<(AppRun, SurveyViewModel)> OpenSurvey(bool denyPermissions = false)
    {
        // denyPermissions makes the phone refuse permission requests, which the denied-location
        // test relies on.
        var app = await AppRun.Start(Tone, denyPermissions: denyPermissions);
        var landing = (LandingPage)await app.TopPage();
        await app.Ui(() => { landing.ViewModel.StartSurveyCommand.Execute(null); return 0; });
        // The calibration prompt comes with the first start page of the process.
        await Task.Delay(500);
        // The screen is checked rather than assumed, because a later test in the same process may
        // not see the prompt.
        if ((await app.Screen()).Contains("Annuleren"))
            await app.Tap("Annuleren");
        await app.WaitFor("Ik ga akkoord");
        return (app, ServiceHelper.GetService<SurveyViewModel>());
    }

    /// <summary>Consents, records the 10 s and continues to the first question.</summary>
    static async Task Record(AppRun app)
    {
        await app.Check("Ik ga akkoord");
        await app.Tap("Volgende");
        await app.WaitFor("Meet het geluid");
        await app.Tap("●");
        // 20 s leaves room for the 10 s recording and its processing.
        await app.WaitFor("Opnieuw meten", 20);
        await app.Tap("Volgende");
        await app.WaitFor(FirstQuestion);
    }

    /// <summary>
    /// Returns the screen text once the next question shows, so callers can assert on it.
    /// </summary>
    static async Task<string> Next(AppRun app, string question)
    {
        await app.Tap("Volgende");
        return await app.WaitFor(question);
    }

    /// <summary>Waits until the Continue the last tap started has run.</summary>
    static async Task Continued(AppRun app, SurveyViewModel vm) => await await app.Ui(() => vm.ContinueCommand.ExecutionTask ?? Task.CompletedTask);

    /// <summary>
    /// Polls every 100 ms for at most 300 tries, about 30 s, and fails with the given message.
    /// </summary>
    static async Task Until(Func<bool> done, string what)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i < 300, what);
            await Task.Delay(100);
        }
    }

    /// <summary>Answers every question type, passes the result page, gives feedback (one rating skipped) and finishes.</summary>
    static async Task CompleteSurvey()
    {
        var (app, vm) = await OpenSurvey();
        await Record(app);
        // The served survey has no plain MultiSelect question: this run's copy gets one before the text question.
        await app.Ui(() =>
        {
            // The new list keeps the first six questions, puts the multi-select at index 6 and
            // appends the rest; the served survey's own list is not changed.
            var survey = vm.CurrentSurvey!.Survey;
            var multiSelect = new SurveyQuestion { Id = "nad_sources", Question = "Waar komt het vandaan?", Type = SurveyQuestionType.MultiSelect, Options = ["Dichtbij", "Veraf", "Geen"] };
            return vm.CurrentSurvey = new LiveSurvey(new Survey { Id = survey.Id, Title = survey.Title, Questions = [.. survey.Questions.Take(6), multiSelect, .. survey.Questions.Skip(6)] });
        });

        // Picks the first question's other option and types its text, which AssertAnswers expects
        // to find under nad_location_string.
        await app.Check("Anders");
        await app.Type(Entry, "Bos");
        await Next(app, "plezierigheid");
        // Each pair is a slider value and the text of the question that follows; the first value,
        // 0.2, is checked later as the pleasantness answer.
        foreach (var (ratio, next) in new[] { ("0.2", "levendigheid"), ("0.3", "kalmte"), ("0.8", "drukte"), ("0.1", "Welke geluiden") })
        {
            await app.Type("slider", ratio);
            await Next(app, next);
        }
        await app.Check("Natuurgeluiden");
        var page = await app.TopPage();
        await app.Ui(() => page.GetVisualTreeDescendants().OfType<CheckBox>().Last().IsChecked = true); // "other" has no label
        await app.Type(Entry, "Wind");
        await Next(app, "Waar komt het vandaan?");
        // Tapping the first option twice unchecks it again, so only the second option remains, as
        // AssertAnswers expects.
        foreach (var option in new[] { "Dichtbij", "Veraf", "Dichtbij" })
            await app.Check(option);
        await Next(app, "Wilt u iets kwijt");
        await app.Type(Entry, "Vogels");
        await Next(app, "Uw resultaat");
        await Next(app, "invullen van de vragen");

        // The answer stored for this face is "satisfied".
        await app.Tap("🙂");
        await app.WaitFor("calibreren");
        // Skipping leaves feedback_calibration_satisfaction unanswered; AssertAnswers checks that
        // it is absent.
        await app.Tap("Overslaan");
        await app.WaitFor("Zou u");
        await app.Check("Ja");
        await app.WaitFor("feedback");
        await app.Type(Entry, "Leuk");
        await app.Tap("Afronden");

        // The modal closes and the survey starts over next time.
        await app.WaitFor("Welkom");
        Assert.IsType<LandingPage>(await app.TopPage());
        // The view model is a shared service, so the next survey opened relies on this reset to
        // Start with no survey.
        Assert.Equal(SurveyState.Start, vm.State);
        Assert.Null(vm.CurrentSurvey);
    }

    static void AssertAnswers(IEnumerable<(string Id, string Type, IList<string> Response)> answers)
    {
        // ToDictionary throws on a repeated id, so each question may appear only once in the
        // answers.
        var byId = answers.ToDictionary(a => a.Id);
        // The names are taken in enum order and kept only when some answer has that type, so the
        // answers must hold exactly these six types and no other.
        Assert.Equal(["Text", "Select", "SelectOther", "MultiSelect", "MultiSelectOther", "Ratio"], Enum.GetNames<SurveyQuestionType>().Where(t => byId.Values.Any(a => a.Type == t)));
        Assert.Equal(["Bos"], byId["nad_location_string"].Response);
        Assert.Equal(["0.2"], byId["nad_experience_mosart[pleasantness]"].Response);
        Assert.Equal(["Natuurgeluiden", "Wind"], byId["nad_noises"].Response);
        Assert.Equal(["Veraf"], byId["nad_sources"].Response);
        Assert.Equal(["Vogels"], byId["nad_sound_comments"].Response);
        Assert.Equal(["satisfied"], byId["feedback_survey_satisfaction"].Response);
        Assert.Equal(["Ja"], byId["feedback_participate_again"].Response);
        Assert.Equal(["Leuk"], byId["feedback_nad"].Response);
        Assert.False(byId.ContainsKey("feedback_calibration_satisfaction"));
    }

    [Fact]
    public async Task FullRunAnsweringEveryQuestionTypeUploadsTheMeasurementWithItsAnswersAndRecording()
    {
        var folder = Path.Combine(Path.GetTempPath(), "CaldelorSurveyServer", Guid.NewGuid().ToString());
        // No other server is started here, so this one receives the upload and writes it to the
        // folder.
        await using var server = await CloudServer.ServerApp.Start("http://localhost:5180", "local-dev-token", folder);
        // Analytics events and crashes (what would end the app on a phone) reach the console.
        var (output, error) = (Console.Out, Console.Error);
        var text = new StringWriter();
        // App threads write to the console at the same time; Log locks the same wrapper object
        // that the synchronized writer locks on, so a read never overlaps a write.
        var log = TextWriter.Synchronized(text);
        string Log() { lock (log) return text.ToString(); }
        Console.SetOut(log);
        Console.SetError(log);
        try
        {
            await CompleteSurvey();
            // The test waits for the recording's upload event, so the server folder is complete
            // before it is read.
            await Until(() => Log().Contains("recording_uploaded"), "the recording was not uploaded");
        }
        finally
        {
            // Restoring the console in finally keeps later tests' output out of this log even when
            // the survey fails.
            Console.SetOut(output);
            Console.SetError(error);
        }
        // The crash marker would mean an exception that ends the app on a phone.
        Assert.DoesNotContain("[crash]", Log());

        foreach (var line in new[] { "survey_started {source=landing_page_button}", "survey_completed", "measurement_uploaded {source=survey_view_model}" })
            Assert.Contains("Analytics event " + line, Log());
        // Single fails when the server stored more or fewer than one measurement.
        var stored = Directory.GetFiles(folder, "*.json").Single();
        var measurement = JsonSerializer.Deserialize<MeasurementDTO>(File.ReadAllText(stored))!;
        Assert.True(measurement.HasAudioRecording);
        Assert.Equal(10f, measurement.Duration);
        Assert.InRange(measurement.Acoustics!.LAeq, 70, 72); // the tone: 0.1 Pa peak at 1 kHz
        // These coordinates are the location that AppRun gives the phone.
        Assert.Equal((52.09, 5.12), (measurement.Coordinates!.Latitude, measurement.Coordinates.Longitude));
        Assert.NotNull(measurement.DeviceInfo);
        Assert.Equal("noise_awareness_day", measurement.Survey!.Id);
        AssertAnswers(measurement.Survey.CompletedQuestions.Select(q => (q.Id, q.Type, q.Response)));
        // More than 10 s of 16-bit mono at 48 kHz: 10 · 48000 · 2 = 960000 bytes.
        Assert.True(new FileInfo(Path.ChangeExtension(stored, "wav")).Length > 10 * 48000 * 2);
    }

    [Fact]
    public async Task WithTheServerDownTheCompletedSurveyIsSavedAndQueuedForTheSync()
    {
        // No server is started, so the upload fails and the measurement must stay local.
        await CompleteSurvey();

        var queue = ServiceHelper.GetService<IMeasurementSyncStore>();
        await Until(() => queue.GetLocalIds().Any(), "the measurement was not queued");
        var measurement = ServiceHelper.GetService<ILocalMeasurementRepository>().GetMeasurement(queue.GetLocalIds().Single())!;
        Assert.Null(measurement.CloudId);
        Assert.NotNull(measurement.Acoustics);
        Assert.NotNull(measurement.Coordinates);
        // The local answer type is an enum; ToString gives the same names as the uploaded DTO, so
        // AssertAnswers can check both.
        AssertAnswers(measurement.Survey!.CompletedQuestions.Select(q => (q.Id, q.Type.ToString(), q.Response)));
    }

    [Fact]
    public async Task ContinueWaitsForConsentAndARequiredAnswerAndTheResultShowsTheQuadrantOfTheRatios()
    {
        var (app, vm) = await OpenSurvey();
        // Continue runs without consent and the start page stays on top.
        await app.Tap("Volgende");
        await Continued(app, vm);
        Assert.IsType<StartSurveyPage>(await app.TopPage());
        object? completedRecording = null;
        // The handler keeps the recording that exists when the completed event fires, to show that
        // the event came with a recording.
        vm.RecorderViewModel.OnRecordingCompleted += (_, _) => completedRecording = vm.RecorderViewModel.Recording;
        await Record(app);
        Assert.NotNull(completedRecording);
        // Moving on with the required first question unanswered leaves the index at 0.
        await app.Tap("Volgende");
        Assert.Equal((FirstQuestion, 0), (vm.CurrentSurvey!.CurrentQuestion.Question, vm.CurrentSurvey.CurrentQuestionIndex));
        await app.Check("Op straat");
        await Next(app, "plezierigheid");

        // Pleasant or not, eventful or not; livelyness and calmness alike. Back returns to the first ratio.
        foreach (var (pleasant, eventful, quadrant) in new[] { ("0.1", "0.1", "lively"), ("0.1", "0.9", "calm"), ("0.9", "0.9", "boring"), ("0.9", "0.1", "chaotic") })
        {
            // Each value is typed on one ratio question and moves on: pleasantness, then two
            // middle values of 0.4, then eventfulness, which the quadrant depends on.
            foreach (var ratio in new[] { pleasant, "0.4", "0.4", eventful })
            {
                await app.Type("slider", ratio);
                await app.Tap("Volgende");
            }
            await app.Check("Natuurgeluiden");
            await Next(app, "Wilt u iets kwijt");
            await app.Type(Entry, "-");
            var screen = await Next(app, "Uw resultaat");
            // "lively" becomes "Lively", the prefix of the Lively_Title and Lively_Description
            // resource keys.
            var name = char.ToUpper(quadrant[0]) + quadrant[1..];
            Assert.Contains(Localization.ResourceManager.GetString(name + "_Title")!, screen);
            Assert.Contains(Localization.ResourceManager.GetString(name + "_Description")!, screen);
            Assert.Equal($"soundscape_{quadrant}.png", ((FileImageSource)(await app.TopPage()).FindByName<Image>("SoundScapeImage").Source).File);

            // Back from the result first returns the state to Survey; five more backs step through
            // the questions in reverse to the first ratio question, which the next pass answers
            // again.
            await app.Phone.Back();
            await Until(() => vm.State == SurveyState.Survey, "back did not leave the result");
            foreach (var question in new[] { "Welke geluiden", "drukte", "kalmte", "levendigheid", "plezierigheid" })
            {
                await app.Phone.Back();
                await app.WaitFor(question);
            }
        }
    }

    [Fact]
    public async Task DeniedLocationPermissionKeepsTheStartPage()
    {
        var (app, vm) = await OpenSurvey(denyPermissions: true);
        await app.Check("Ik ga akkoord");
        await app.Tap("Volgende");
        await Continued(app, vm);
        // With the location refused, Continue leaves the state at Start even with consent given.
        Assert.Equal(SurveyState.Start, vm.State);
        Assert.IsType<StartSurveyPage>(await app.TopPage());
    }

    [Fact]
    public async Task TheLinkTextTheRecordingDurationAndThePageHandlerSurviveABoundOrNewValue()
    {
        var app = await AppRun.Start();
        var (text, duration) = await app.Ui(() =>
        {
            var label = new HyperlinkFormattedLabel { HyperlinkFormattedText = "Zie https://example.nl" };
            // Setting the colour after the text must not lose the spans built from the text.
            label.HyperlinkColor = Colors.Red;
            var recorder = new RecorderControl();
            // A binding to a constant 7.5f must reach the recorder's view model through
            // DurationProperty.
            recorder.SetBinding(RecorderControl.DurationProperty, new Binding(".", source: 7.5f));
            return (string.Concat(label.FormattedText.Spans.Select(span => span.Text)), recorder.ViewModel.Duration);
        });
        Assert.Equal(("Zie https://example.nl", 7.5f), (text, duration));

        // A page whose context is cleared takes the survey's view model again, and its handler once.
        var handlers = await app.Ui(() =>
        {
            var page = new SoundSurveyPage();
            page.BindingContext = null;
            // Reads the private backing field of ObservableObject's PropertyChanged event by
            // reflection, to count the handlers whose target is this page.
            var changed = (Delegate)typeof(ObservableObject).GetField(nameof(ObservableObject.PropertyChanged), BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(page.ViewModel)!;
            return changed.GetInvocationList().Count(h => h.Target == page);
        }).WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(1, handlers);
    }
}
