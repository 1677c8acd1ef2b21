/*
 * Describes a survey and its questions, each with a free-text type, a list of options and an
 * optional flag.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Survey;

public class SurveyDTO
{
    public string? Id { get; set; }
    public string? Title { get; set; }
    public IList<SurveyQuestionDTO> Questions { get; set; }
}

public class SurveyQuestionDTO
{
    public string? Id { get; set; }
    public string? Type { get; set; }
    public string? Question { get; set; }
    public IList<string> Options { get; set; }
    /// <summary>
    /// Defaults to false, so a question counts as required unless set.
    /// </summary>
    public bool IsOptional { get; set; }
}
