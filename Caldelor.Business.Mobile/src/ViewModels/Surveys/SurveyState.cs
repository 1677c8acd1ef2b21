/*
 * Survey states, declared in the order Start, Measurement, Survey, Result, Feedback.
 */
namespace Caldelor.Business.Mobile.ViewModels.Surveys;

public enum SurveyState
{
    Start,
    Measurement,
    Survey,
    Result,
    Feedback,
}
