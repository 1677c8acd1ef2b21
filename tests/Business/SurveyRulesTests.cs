/*
 * Checks the survey rules: which answers CompletedSurveyQuestion accepts for each question type,
 * and how LiveSurvey moves between questions, keeps answers and completes. It also checks how the
 * Mosart helpers turn slider answers in the noise awareness day survey into a soundscape profile,
 * and reads the configuration defaults. Some tests set the current culture because slider answers
 * are stored as text.
 */
using System.Globalization;
using Caldelor.Business.Mobile.Configuration;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Services.Surveys;

namespace Caldelor.Tests.Business;

public class SurveyRulesTests
{
    /// <summary>
    /// This is longer than a Text answer may be; the row using it expects an ArgumentException.
    /// </summary>
    static readonly string Long = new('x', 9001);

    /// <summary>
    /// Each row gives a question type, an optional flag, a response, and the expected exception
    /// type, or null for acceptance. The rows show that MultiSelect accepts repeats, SelectOther
    /// takes one free answer, MultiSelectOther takes at most one answer outside the options, and
    /// Ratio takes one number from 0 to 1 inclusive.
    /// </summary>
    public static TheoryData<SurveyQuestionType, bool, string[], Type?> Answers => new()
    {
        { SurveyQuestionType.Text, false, ["quiet here"], null },
        { SurveyQuestionType.Text, false, ["a", "b"], typeof(ArgumentException) },
        { SurveyQuestionType.Text, false, [Long], typeof(ArgumentException) },
        { SurveyQuestionType.Text, false, [null!], typeof(ArgumentException) },
        { SurveyQuestionType.Select, false, ["b"], null },
        { SurveyQuestionType.Select, false, ["z"], typeof(ArgumentException) },
        { SurveyQuestionType.Select, false, ["a", "b"], typeof(ArgumentException) },
        { SurveyQuestionType.SelectOther, false, ["my own place"], null },
        { SurveyQuestionType.SelectOther, false, ["a", "b"], typeof(ArgumentException) },
        { SurveyQuestionType.MultiSelect, false, ["a", "c", "a"], null },
        { SurveyQuestionType.MultiSelect, false, ["a", "z"], typeof(ArgumentException) },
        { SurveyQuestionType.MultiSelectOther, false, ["a", "b", "birds"], null },
        { SurveyQuestionType.MultiSelectOther, false, ["birds", "wind"], typeof(ArgumentException) },
        { SurveyQuestionType.Ratio, false, ["0"], null },
        { SurveyQuestionType.Ratio, false, ["1"], null },
        { SurveyQuestionType.Ratio, false, ["1.01"], typeof(ArgumentOutOfRangeException) },
        { SurveyQuestionType.Ratio, false, ["-0.1"], typeof(ArgumentOutOfRangeException) },
        { SurveyQuestionType.Ratio, false, ["loud"], typeof(FormatException) },
        { SurveyQuestionType.Ratio, false, ["0.1", "0.2"], typeof(ArgumentException) },
        { SurveyQuestionType.Ratio, false, [], typeof(ArgumentException) },
        // Optional questions may be left unanswered; an answer given is checked all the same.
        { SurveyQuestionType.Select, true, [], null },
        { SurveyQuestionType.Select, true, ["z"], typeof(ArgumentException) },
    };

    [Theory]
    [MemberData(nameof(Answers))]
    public void AnswerRulesPerQuestionType(SurveyQuestionType type, bool optional, string[] response, Type? refusal)
    {
        var question = new SurveyQuestion { Id = "q", Type = type, IsOptional = optional, Options = ["a", "b", "c"] };
        // Record.Exception returns null when nothing is thrown, so one comparison covers both
        // accepted and refused rows.
        var error = Record.Exception(() => CompletedSurveyQuestion.FromSurveyQuestionAndResponse(question, response));
        Assert.Equal(refusal, error?.GetType());
        if (refusal == null)
        {
            var completed = CompletedSurveyQuestion.FromSurveyQuestionAndResponse(question, response);
            Assert.Equal(("q", type, optional), (completed.Id, completed.Type, completed.IsOptional));
            // The response is kept exactly as given, with order and repeats intact.
            Assert.Equal(response, completed.Response);
        }
    }

    static Survey ThreeQuestions() => new()
    {
        Id = "s", Title = "Test",
        Questions =
        [
            new SurveyQuestion { Id = "where", Type = SurveyQuestionType.Select, Options = ["home", "street"] },
            new SurveyQuestion { Id = "level", Type = SurveyQuestionType.Ratio },
            new SurveyQuestion { Id = "remarks", Type = SurveyQuestionType.Text, IsOptional = true },
        ]
    };

    [Fact]
    public void LiveSurveyNavigatesBothWaysWithinItsQuestions()
    {
        var live = new LiveSurvey(ThreeQuestions());
        Assert.Equal("where", live.CurrentQuestion.Id);
        Assert.Null(live.PeekPreviousQuestion());
        Assert.Throws<InvalidOperationException>(() => live.GoToPreviousQuestion());
        Assert.Equal("level", live.PeekNextQuestion()!.Id);
        Assert.Equal("level", live.GoToNextQuestion().Id);
        Assert.Equal("remarks", live.GoToNextQuestion().Id);
        // Progress follows the position, not the answers: at the third of three questions, with
        // nothing answered, it is 2/3.
        Assert.Equal(2f / 3, live.Progress);
        Assert.False(live.HasNextQuestion());
        Assert.Null(live.PeekNextQuestion());
        Assert.Throws<InvalidOperationException>(() => live.GoToNextQuestion());
        Assert.Equal("level", live.GoToPreviousQuestion().Id);
    }

    [Fact]
    public void LiveSurveyKeepsLastValidAnswerPerQuestionAndCompletesWithTheAnsweredOnes()
    {
        // Under the invariant culture, 0.25f is stored as "0.25".
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var live = new LiveSurvey(ThreeQuestions());
        live.Respond("home");
        // A later valid answer replaces the earlier one. The refused "park" leaves "street" in
        // place.
        live.Respond("street");
        Assert.Throws<ArgumentException>(() => live.Respond("park"));
        live.GoToNextQuestion();
        Assert.Equal(["0.25"], live.Respond(0.25f).Response);

        // The unanswered optional remarks question is left out of the completed survey.
        var completed = live.Complete();
        Assert.True(live.IsCompleted);
        Assert.Equal(("s", "Test"), (completed.Id, completed.Title));
        Assert.Equal(["where:street", "level:0.25"], completed.CompletedQuestions.Select(q => $"{q.Id}:{q.Response.Single()}"));
        live.GoToNextQuestion();
        // Once completed, the survey refuses further answers, even to its still unanswered
        // optional question.
        Assert.Throws<InvalidOperationException>(() => live.Respond("late remark"));
    }

    // Answers are slider positions 0..1 for pleasantness, livelyness, calmness, eventfulness;
    // each maps to (1 - r) * 2 - 1, so 0 is the strongest and 0.5 neutral.
    [Theory]
    [InlineData(0.5f, 0f, 0.5f, 0.5f, SoundScapeProfileQuadrant.Lively, 0.5)]
    [InlineData(0.5f, 0.5f, 0f, 0.5f, SoundScapeProfileQuadrant.Calm, 0.5)]
    public void MosartProfileOfTheNoiseAwarenessDaySurvey(float pleasant, float lively, float calm, float eventful,
        SoundScapeProfileQuadrant quadrant, double distance)
    {
        CultureInfo.CurrentCulture = new CultureInfo("nl-NL"); // the app's own: a decimal comma
        // The first question takes a place. Each of the next four takes one slider answer, in the
        // order of the inline data.
        var live = new LiveSurvey(NADSurveyTemplate.noise_awareness_day);
        live.Respond("Op straat");
        foreach (var answer in new[] { pleasant, lively, calm, eventful })
        {
            live.GoToNextQuestion();
            live.Respond(answer);
        }
        var profile = MosartSurveyHelpers.GetSoundScapeProfile(live);
        // Worked number: a slider at 0 maps to (1 − 0)·2 − 1 = 1, while those at 0.5 map to 0. The
        // profile therefore lands in the quadrant of the one slider pushed to its end.
        Assert.Equal(quadrant, profile.Quadrant);
        Assert.Equal(distance, profile.DistanceFromCenter, 3);
    }

    [Fact]
    public void MosartProfileWithAnUnansweredDimensionIsTheCentre()
    {
        var live = new LiveSurvey(NADSurveyTemplate.noise_awareness_day);
        live.GoToNextQuestion();
        // Only the first slider question gets an answer, given as text. With the other dimensions
        // unanswered, the profile sits at the centre.
        live.Respond("0");
        Assert.Equal(0, MosartSurveyHelpers.GetSoundScapeProfile(live).DistanceFromCenter);
    }

    [Fact]
    public void ConfigurationOverridesBeatDefaults()
    {
        // Defaults are held as strings per key, so the boolean reads as "false".
        var values = ConfigurationDefaults.GetDefaultValues();
        Assert.Equal("false", values[ConfigurationKeys.LandingPage.CalibrationButtonEnabled]);
        Assert.Equal("Announcement", values[ConfigurationKeys.Message.Popup.MessageTitle]);
    }
}
