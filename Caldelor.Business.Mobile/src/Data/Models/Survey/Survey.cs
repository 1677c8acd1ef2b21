/*
 * Survey with Id and Title defaulting to empty; Questions stays null until assigned.
 */
namespace Caldelor.Business.Mobile.Data.Models.Survey;

public class Survey
{
    public string Id { get; set; } = String.Empty;
    public string Title { get; set; } = String.Empty;
    public IList<SurveyQuestion> Questions { get; set; }
}
