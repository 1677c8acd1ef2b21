namespace Caldelor.Business.Mobile.Data.Models.Survey;

/// <summary>
/// Repeats the question fields so the answer travels with the text and options it answered.
/// </summary>
public class CompletedSurveyQuestion : SurveyQuestion
{
    public IList<string> Response { get; set; } = new List<string>();

    /// <summary>
    /// Throws the exception of ValidateResponse when the answer breaks the question's rules.
    /// </summary>
    public static CompletedSurveyQuestion FromSurveyQuestionAndResponse(SurveyQuestion question, string[] responses)
    {
        question.ValidateResponse(responses);
        return new CompletedSurveyQuestion
        {
            Id = question.Id,
            Question = question.Question,
            Type = question.Type,
            Options = question.Options.ToList(),
            IsOptional = question.IsOptional,
            Response = responses.ToList()
        };
    }
}
