namespace Caldelor.Presentation.Mobile.Pages.Survey;

/// <summary>
/// The binding context of an option drawn with SoundSurveyPage's RadioButtonTemplate.
/// </summary>
public class SurveyOptionViewModel
{
    public string Text { get; set; } = string.Empty;
}
