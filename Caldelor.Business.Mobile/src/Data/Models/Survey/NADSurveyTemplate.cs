/*
 * Holds a fixed Dutch survey for Noise Awareness Day. It asks where the user is, gives four
 * sound-experience ratings, asks which sounds are heard, collects free comments and ends with
 * feedback questions. Each question's Type decides how
 * SurveyQuestionTypeExtensions.ValidateResponse checks the answer given to it.
 */
namespace Caldelor.Business.Mobile.Data.Models.Survey;

/// <summary>
/// The four Ratio questions expect a number from 0 to 1, parsed with the invariant culture. "0.25"
/// passes, "Prettig" fails with FormatException, and "1.5" fails with ArgumentOutOfRangeException.
/// Validation never reads their two Options.
/// </summary>
public static class NADSurveyTemplate
{

    /// <summary>
    /// There is one shared instance: every reader gets the same Survey and question list, so a
    /// change made through this field is seen everywhere. The optional Select feedback questions
    /// accept only an exact option string such as "neutral", or no answer at all. The two Text
    /// questions are required, so each needs exactly one entry, though it may be empty text.
    /// nad_noises accepts any number of listed options plus at most one other string, and an empty
    /// selection also passes.
    /// </summary>
    public static Survey noise_awareness_day = new Survey
    {
        Id = "noise_awareness_day",
        Title = "Noise Awareness Day",
        Questions = new List<SurveyQuestion>
        {
            new SurveyQuestion
            {
                // SelectOther only requires a single entry and does not compare it with Options,
                // so a typed-in place passes as well as one of the four listed ones.
                Id = "nad_location_string",
                Question = "Waar bent u?",
                Type = SurveyQuestionType.SelectOther,
                Options = new List<string>
                {
                    "In de natuur",
                    "Op straat",
                    "Op festival of evenement buiten",
                    "Anders"
                }
            },
            new SurveyQuestion
            {
                Id = "nad_experience_mosart[pleasantness]",
                Question = "Hoe ervaart u de plezierigheid van het omgevingsgeluid?",
                Type = SurveyQuestionType.Ratio,
                Options = new List<string> {"Prettig", "Onprettig"}
            },
            new SurveyQuestion
            {
                Id = "nad_experience_mosart[livelyness]",
                Question = "Hoe ervaart u de levendigheid van het omgevingsgeluid?",
                Type = SurveyQuestionType.Ratio,
                Options = new List<string> {"Levendig", "Saai"}
            },
            new SurveyQuestion
            {
                Id = "nad_experience_mosart[calmness]",
                Question = "Hoe ervaart u de kalmte van het omgevingsgeluid?",
                Type = SurveyQuestionType.Ratio,
                Options = new List<string> {"Kalm", "Chaotisch"}
            },
            new SurveyQuestion
            {
                Id = "nad_experience_mosart[eventfulness]",
                Question = "Hoe ervaart u de drukte van het omgevingsgeluid?",
                Type = SurveyQuestionType.Ratio,
                Options = new List<string> {"Druk", "Rustig"}
            },
            new SurveyQuestion
            {
                Id = "nad_noises",
                Question = "Welke geluiden hoort u?",
                Type = SurveyQuestionType.MultiSelectOther,
                Options = new List<string>
                {
                    "Geluid door mensen",
                    "Geluid door muziek",
                    "Natuurgeluiden",
                    "Verkeergeluid",
                    "Machines of apparaten",
                    "Anders"
                }
            },
            new SurveyQuestion
            {
                Id = "nad_sound_comments",
                Question = "Wilt u iets kwijt over het geluid dat u hoort?",
                Type = SurveyQuestionType.Text
            },
            new SurveyQuestion
            {
                Id = "feedback_survey_satisfaction",
                Question = "Hoe was uw ervaring tijdens het invullen van de vragen",
                Type = SurveyQuestionType.Select,
                Options = new List<string>
                {
                    "very_unsatisfied",
                    "unsatisfied",
                    "neutral",
                    "satisfied",
                    "very_satisfied"
                },
                IsOptional = true
            },
            new SurveyQuestion
            {
                Id = "feedback_calibration_satisfaction",
                Question = "Hoe was uw ervaring tijdens het calibreren van de microfoon?",
                Type = SurveyQuestionType.Select,
                Options = new List<string>
                {
                    "very_unsatisfied",
                    "unsatisfied",
                    "neutral",
                    "satisfied",
                    "very_satisfied"
                },
                IsOptional = true
            },
            new SurveyQuestion
            {
                Id = "feedback_participate_again",
                Question = "Zou u in het vervolg weer mee doen met meetdagen?",
                Type = SurveyQuestionType.Select,
                Options = new List<string>
                {
                    "Ja",
                    "Nee",
                    "Weet ik niet"
                },
                IsOptional = true
            },
            new SurveyQuestion
            {
                Id = "feedback_nad",
                Question = "Hoe vindt u het om deel te nemen aan de Nationale Geluidmeetdag Heeft u nog feedback?",
                Type = SurveyQuestionType.Text
            },
          
        }
    };
    
}
