/*
 * Holds a filled-in survey whose questions reuse the question shape and each add the given
 * answers.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Survey;

public class CompletedSurveyDTO
{
    public string? Id { get; set; }
    public string? Title { get; set; }
    public IList<CompletedSurveyQuestionDTO> CompletedQuestions { get; set; }
}

public class CompletedSurveyQuestionDTO : SurveyQuestionDTO
{
    /// <summary>
    /// A list, so one question can carry several answers.
    /// </summary>
    public IList<string> Response { get; set; }
}
