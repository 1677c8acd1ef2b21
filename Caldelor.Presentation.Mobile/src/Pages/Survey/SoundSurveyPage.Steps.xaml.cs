using System.ComponentModel;
using Microsoft.Maui.Layouts;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Survey;

/// <summary>
/// The survey's recording step and its questions, one at a time. The page is built in code by
/// InitializeComponent; the answer area is rebuilt whenever the view model moves to another step
/// or question.
/// </summary>
public partial class SoundSurveyPage : BaseContentPage<SurveyViewModel>
{
    /// <summary>
    /// The recording step's length in seconds.
    /// </summary>
    private const float MeasurementDuration = 10f;

    private Grid Question;
    private Label QuestionLabel;
    private Label QuestionDescription;
    private StackLayout QuestionsLayout;
    private CustomButton ContinueSurveyButton;
    private CustomButton ContinueDisabledSurveyButton;
    private CustomButton FinishButton;
    private AnimatedProgressBar SurveyProgress;

    /// <summary>
    /// The view model is a singleton shared by every survey page; only the visible page acts on it.
    /// </summary>
    private bool _isShown;

    public SoundSurveyPage()
    {
        InitializeComponent();
        BuildCurrentStep();
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        _isShown = true;

        // Paired with the removals in OnDisappearing, so a page covered by the next one stays put.
        ViewModel.ContinueCompleted += HandleStepChanged;
        ViewModel.GoBackCompleted += HandleStepChanged;
        ViewModel.CurrentSurveyLoaded += HandleStepChanged;
        ViewModel.ExitSurvey += HandleExitSurvey;

        // Back from the result page steps back to the last sound question.
        if (ViewModel.State == SurveyState.Result)
        {
            ViewModel.GoBackCommand.Execute(null);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        _isShown = false;

        ViewModel.ContinueCompleted -= HandleStepChanged;
        ViewModel.GoBackCompleted -= HandleStepChanged;
        ViewModel.CurrentSurveyLoaded -= HandleStepChanged;
        ViewModel.ExitSurvey -= HandleExitSurvey;
    }

    /// <summary>
    /// Back steps back through the questions; from the recording step it returns to the start page.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        var state = ViewModel.State;
        ViewModel.GoBackCommand.Execute(null);
        return state is SurveyState.Survey or SurveyState.Feedback || base.OnBackButtonPressed();
    }

    private void ViewModelPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Continuing from the last sound question shows the soundscape result.
        if (_isShown && e.PropertyName == nameof(SurveyViewModel.State) && ViewModel.State == SurveyState.Result)
        {
            RunOnMainThread(async () => await Navigation.PushAsync(new MosartResultPage()));
        }
    }

    private void HandleStepChanged(object? sender, EventArgs e) => RunOnMainThread(BuildCurrentStep);

    /// <summary>
    /// Finishing the survey closes the modal the survey was opened in.
    /// </summary>
    private void HandleExitSurvey(object? sender, EventArgs e) => RunOnMainThread(async () => await Navigation.PopModalAsync());

    /// <summary>
    /// View model events can arrive on the microphone or a loader thread.
    /// </summary>
    private void RunOnMainThread(Action action)
    {
        if (Dispatcher.IsDispatchRequired)
        {
            Dispatcher.Dispatch(action);
        }
        else
        {
            action();
        }
    }

    /// <summary>
    /// Builds the current step: the recorder in the measurement step, else the current question.
    /// Called once from the base constructor before the page exists, which is skipped.
    /// </summary>
    private void BuildCurrentStep()
    {
        if (QuestionsLayout == null)
        {
            return;
        }

        QuestionsLayout.Clear();
        Question.Padding = 0;
        QuestionLabel.Text = null;
        QuestionDescription.Text = null;

        if (ViewModel.State == SurveyState.Measurement)
        {
            QuestionLabel.Text = Localization.Survey_Measurement_Title;
            QuestionDescription.Text = Localization.Survey_Measurement_Description;
            // The control works on the survey's own recorder, so the survey receives the recording.
            QuestionsLayout.Add(new RecorderControl { ViewModel = ViewModel.RecorderViewModel, Duration = MeasurementDuration });
        }
        else if (ViewModel.State is SurveyState.Survey or SurveyState.Feedback && ViewModel.CurrentSurvey != null)
        {
            var question = ViewModel.CurrentSurvey.CurrentQuestion;
            QuestionLabel.Text = question.Question;
            // A new question starts unanswered; its answer area starts empty too.
            ViewModel.HasResponse = false;
            AddSurveyAnswers(question);
        }
    }

    private void AddSurveyAnswers(SurveyQuestion question)
    {
        switch (question.Type)
        {
            case SurveyQuestionType.Text:
                AddTextMultipleSurveyAnswer(question.Question);
                break;
            case SurveyQuestionType.Select when question.Id.StartsWith("feedback") && question.Id.EndsWith("satisfaction"):
                AddSatisfactionSurveyAnswers();
                break;
            case SurveyQuestionType.Select:
                AddLikertSurveyAnswers();
                break;
            case SurveyQuestionType.SelectOther:
                AddSingleChoiceSurveyAnswers();
                break;
            case SurveyQuestionType.MultiSelect:
                AddMultipleChoiceSurveyAnswers();
                break;
            case SurveyQuestionType.MultiSelectOther:
                AddMultipleChoiceSelectionSurveyAnswers();
                break;
            case SurveyQuestionType.Ratio:
                AddSliderAnswers();
                break;
        }
    }

    /// <summary>
    /// Continue needs an answer that is not empty; the answer itself is already recorded.
    /// </summary>
    private void OnAnswerChanged()
    {
        var survey = ViewModel.CurrentSurvey;
        var response = survey.CompletedQuestions[survey.CurrentQuestionIndex]?.Response;
        ViewModel.HasResponse = response?.Any(r => !string.IsNullOrEmpty(r)) == true;
        ViewModel.OnQuestionAnswered();
    }

    private static Grid CreateOptionGridLayout() => new()
    {
        ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) },
        ColumnSpacing = 8
    };

    /// <summary>
    /// A check box per option. For the single-answer types checking one option unchecks the others.
    /// </summary>
    private CheckBox CreateOptionButton(string option)
    {
        var checkBox = new CustomCheckbox();
        checkBox.SetDynamicResource(StyleProperty, "CustomCheckboxStyle");
        if (ViewModel.CurrentSurvey.CurrentQuestion.Type is SurveyQuestionType.Select or SurveyQuestionType.SelectOther)
        {
            checkBox.CheckedChanged += (sender, e) =>
            {
                if (!e.Value)
                {
                    return;
                }
                foreach (var other in QuestionsLayout.OfType<Grid>().SelectMany(g => g.OfType<CheckBox>()).Where(c => c != checkBox))
                {
                    other.IsChecked = false;
                }
            };
        }
        return checkBox;
    }

    private static Label CreateOptionLabel(string option) => CreateStyledLabel(option, "LabelStyle");

    private static Label CreateLabelText(string text) => CreateStyledLabel(text, "LabelStyle");

    private static Label CreateLabelBoldText(string text) => CreateStyledLabel(text, "BoldStyle");

    private static Label CreateStyledLabel(string text, string style)
    {
        var label = new Label { Text = text, VerticalOptions = LayoutOptions.Center };
        label.SetDynamicResource(StyleProperty, style);
        return label;
    }

    private static VerticalStackLayout CreateLikertItemLayout() => new() { Spacing = 8 };

    /// <summary>
    /// The ratio questions answer from 0 to 1; the slider starts halfway.
    /// </summary>
    private static Slider CreateSlider()
    {
        var slider = new CustomSlider { Minimum = 0, Maximum = 1, Value = 0.5 };
        slider.SetDynamicResource(StyleProperty, "CustomSliderStyle");
        return slider;
    }

    /// <summary>
    /// Spreads the given number of labels evenly over the width.
    /// </summary>
    private static FlexLayout CreateLabelContainerLayout(int labelCount) => new()
    {
        JustifyContent = labelCount > 1 ? FlexJustify.SpaceBetween : FlexJustify.Center
    };

    private static FlexLayout CreateLabelContainerLayout(Label start, Label end) => new()
    {
        JustifyContent = FlexJustify.SpaceBetween,
        Children = { start, end }
    };

    private static HorizontalStackLayout CreateHorizontalLayout() => new()
    {
        Spacing = 8,
        HorizontalOptions = LayoutOptions.Center
    };

    private View CreateSatisfactionButton(string emoji, SatisfactionRating rating, EventHandler<SatisfactionRating> ratingSelected)
    {
        var button = new Button { Text = emoji, FontSize = 28, BackgroundColor = Colors.Transparent };
        button.Clicked += (sender, e) => ratingSelected(this, rating);
        return button;
    }
}
