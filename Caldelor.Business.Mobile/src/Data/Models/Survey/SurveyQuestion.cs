/*
 * Models one survey question and lets a caller validate an answer on it. The extension method
 * passes the question and answer to the validator for the question's Type.
 */
namespace Caldelor.Business.Mobile.Data.Models.Survey;

public class SurveyQuestion
{
    public string Id { get; set; } = string.Empty;
    public string Question { get; set; } = string.Empty;
    public SurveyQuestionType Type { get; set; }
    public IList<string> Options { get; set; } = new List<string>();
    public bool IsOptional { get; set; }
}

public static class SurveyQuestionExtensions
{
    public static void ValidateResponse(this SurveyQuestion question, params string[] response)
    {
        question.Type.ValidateResponse(question, response);
    }   
}
