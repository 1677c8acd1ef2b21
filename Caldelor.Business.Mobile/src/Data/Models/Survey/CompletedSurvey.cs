namespace Caldelor.Business.Mobile.Data.Models.Survey;

public class CompletedSurvey
{
    public string Id { get; set; } = string.Empty;
    public string Title { get; set; } = string.Empty;
    public IList<CompletedSurveyQuestion> CompletedQuestions { get; set; } = new List<CompletedSurveyQuestion>();

    /// <summary>
    /// Null entries stand for unanswered questions and are left out.
    /// </summary>
    public static CompletedSurvey FromSurveyAndCompletedQuestions(Survey survey, IEnumerable<CompletedSurveyQuestion> completedQuestions)
    {
        // ToList builds a new list, so later changes to the passed sequence do not reach the
        // result.
        return new CompletedSurvey
        {
            Id = survey.Id,
            Title = survey.Title,
            CompletedQuestions = completedQuestions.Where(q => q != null).ToList()
        };
    }
}
