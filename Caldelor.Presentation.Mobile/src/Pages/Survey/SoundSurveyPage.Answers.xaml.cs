/*
 * Builds the answer controls for each kind of survey question and ties them to the survey view
 * model. When the binding context changes, the page resolves a SurveyViewModel if none is set,
 * subscribes to its property changes, builds the current step and recomputes the skip and
 * finish-button flags. The Add methods append option rows, sliders, rating buttons or text entries
 * to QuestionsLayout and attach handlers. Most handlers pass the chosen values to
 * CurrentSurvey.Respond, then call OnAnswerChanged or execute ContinueCommand to move on. Choice
 * questions whose last option stands for free text show an entry when that option is checked.
 * Multiselect answers are gathered in a set and merged with any typed text by
 * CombineAnswerForMultiselect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caldelor.Business.Mobile.Enums;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Extensions;
using Caldelor.Presentation.Mobile.Helpers;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Caldelor.Presentation.Mobile.Resources.Localization;
using Caldelor.Business.Mobile.Services;


namespace Caldelor.Presentation.Mobile.Pages.Survey;

/// <summary>
/// Code behind for SoundSurveyPage
/// </summary>
public partial class SoundSurveyPage : BaseContentPage<SurveyViewModel>
{
    /// <summary>
    /// React on changes to ViewModel
    /// </summary>
    protected override void OnBindingContextChanged()
    {
        // When no view model has been assigned yet, the page resolves one from the root service
        // provider. If that fails for any reason, including a missing provider, the page stays
        // without a binding context.
        base.OnBindingContextChanged();

        if (ViewModel == null)
        {
            try
            {
                if (ServiceHelper.Services == null)
                {
                    throw new InvalidOperationException("RootServiceProvider not initialized");
                }

                // Set while the context is changing, the new value applies after this handler, so
                // reading ViewModel back here would queue a null context again.
                BindingContext = ViewModel = ServiceHelper.Services.GetRequiredService<SurveyViewModel>();
            }
            catch
            {
            }
        }

        if (ViewModel != null)
        {
            // Detach before attaching, so a context set again leaves the handler subscribed once.
            ViewModel.PropertyChanged -= ViewModelPropertyChanged;
            ViewModel.PropertyChanged += ViewModelPropertyChanged;
            // The current step is built first; the container is reset right afterwards to be
            // fully visible and unshifted.
            BuildCurrentStep();
            // Ensure initial state after building
            if (Question != null)
            {
                Question.TranslationX = 0;
                Question.Opacity = 1;
            }
        }

        if (FinishButton != null && ViewModel != null)
        {
            // Ensure CanSkip gets proper value by trying FinishButton first, then fallback to ViewModel
            var buttonIsVisible = FinishButton.IsVisible;
            // CanSkip reads the old ShowFinalButton before the next line overwrites it. For
            // example, a hidden FinishButton with ShowFinalButton true yields CanSkip true, then
            // ShowFinalButton false.
            ViewModel.CanSkip = buttonIsVisible || ViewModel.ShowFinalButton;
            ViewModel.ShowFinalButton = buttonIsVisible && ViewModel.ShowFinalButton;
            
                     
            // Force ViewModel to recalculate visibility properties
            ViewModel.UpdateProperties();
        }
    }

    /// <summary>
    /// Adds one radio-style row per option, with the options in reverse order. With five options
    /// the first row holds Options[4] and the last holds Options[0]. An empty list adds no rows
    /// because lastIndex is -1.
    /// </summary>
    private void AddLikertSurveyAnswers()
    {
        var options = ViewModel.CurrentSurvey.CurrentQuestion.Options;

        var lastIndex = options.Count - 1;
        for (int i = 0; i <= lastIndex; i++)
        {
            var grid = CreateOptionGridLayout();

            var option = options[lastIndex - i];

            var button = CreateOptionButton(option);

            button.CheckedChanged += (sender, e) =>
            {
                // Only a newly checked button responds; the event raised when a button is cleared
                // is ignored.
                if (e.Value)
                {
                    // For this question id, answering also advances to the next step at once,
                    // before OnAnswerChanged runs.
                    if (ViewModel.CurrentSurvey.CurrentQuestion.Id.Equals("feedback_participate_again"))
                    {
                        ViewModel.CurrentSurvey.Respond(new[] { option });
                        ViewModel.ContinueCommand.Execute(null);
                    }
                    else
                    {
                        ViewModel.CurrentSurvey.Respond(new[] { option });
                    }

                    OnAnswerChanged();
                }
            };

            grid.Add(button);

            var optionText = CreateOptionLabel(option);
            grid.Add(optionText, 1);

            QuestionsLayout.Add(grid);
        }
    }
    /// <summary>
    /// Single choice where the last option stands for free text. Checking that option shows an
    /// entry instead of responding, and the answer is sent only when the entry's Completed event
    /// fires.
    /// </summary>
    private void AddSingleChoiceSurveyAnswers()
    {
        var currentOptions = ViewModel.CurrentSurvey.CurrentQuestion.Options;

        foreach (var option in currentOptions)
        {
            var grid = CreateOptionGridLayout();

            var button = CreateOptionButton(option);

            button.CheckedChanged += (sender, e) =>
            {
                // The last option is matched by string value, so an earlier option with the same
                // text also takes this path.
                if (option == currentOptions[currentOptions.Count - 1])
                {
                    if (e.Value)
                    {
                        // An entry found under a StackLayout child of Question is shown again
                        // instead of adding a second one.
                        var existingEntry = Question.Children
                            .OfType<StackLayout>()
                            .SelectMany(x => x.Children.OfType<CustomEntry>())
                            .FirstOrDefault();

                        if (existingEntry != null)
                        {
                            existingEntry.IsVisible = true;
                            return;
                        }

                        var otherEntry = new CustomEntry
                        {
                            Placeholder = Localization.Custom_Entry_Placeholder,
                            WidthRequest = 300,
                            HeightRequest = 100,
                            Keyboard = Keyboard.Text,
                            IsVisible = true
                        };

                        QuestionsLayout.Add(otherEntry);

                        otherEntry.Completed += (sender, text) =>
                        {
                            // A null text sends no response, so the question keeps whatever answer
                            // it already had.
                            if (otherEntry.Text == null)
                            {
                                return;
                            }

                            ViewModel.CurrentSurvey.Respond(new[] { otherEntry.Text });

                            OnAnswerChanged();
                        };
                        return;
                    }

                    // Clearing the last option hides the entry but leaves its text and any answer
                    // it already sent.
                    var hiddenEntry = Question.Children
                        .OfType<StackLayout>()
                        .SelectMany(x => x.Children.OfType<CustomEntry>())
                        .FirstOrDefault();

                    if (hiddenEntry != null)
                    {
                        hiddenEntry.IsVisible = false;
                    }
                }
                else if (e.Value)
                {
                    ViewModel.CurrentSurvey.Respond(new[] { option });

                    OnAnswerChanged();
                }
            };

            grid.Add(button);

            var label = CreateOptionLabel(option);
            grid.Add(label, 1);

            QuestionsLayout.Add(grid);
        }
    }
    /// <summary>
    /// Builds a slider captioned with the first and last option texts, with a row of numbers
    /// underneath, one per whole step up to the slider's maximum.
    /// </summary>
    private void AddSliderAnswers()
    {
        var sliderLayout = CreateLikertItemLayout();

        var caption = CreateLabelText(ViewModel.CurrentSurvey.CurrentQuestion.Options[0] + " - " +
                                         ViewModel.CurrentSurvey.CurrentQuestion.Options[^1]);

        var slider = CreateSlider();

        slider.ValueChanged += (sender, finalValue) =>
        {
            // Each value change is sent as a float response.
            ViewModel.CurrentSurvey.Respond((float)finalValue.NewValue);
            OnAnswerChanged();
        };

        // The cast truncates: a maximum of 5 gives labels 1 to 5, and a maximum of 4.5 would give
        // 1 to 4.
        var rangeNumbers = (int)slider.Maximum;

        // With a maximum of 2, the caption is rebuilt in bold from Options[0] and Options[1], so
        // this branch needs at least two options.
        if ((int)slider.Maximum == 2)
        {
            caption = CreateLabelBoldText(ViewModel.CurrentSurvey.CurrentQuestion.Options[rangeNumbers - 2] + " - "
                                           + ViewModel.CurrentSurvey.CurrentQuestion.Options[rangeNumbers - 1]);
        }

        sliderLayout.Add(caption);
        sliderLayout.Add(slider);

        QuestionsLayout.Add(sliderLayout);

        var sliderNumbers = CreateLabelContainerLayout(rangeNumbers);

        for (int i = 1; i <= rangeNumbers; i++)
        {
            sliderNumbers.Add(new Label { Text = i.ToString() });
        }

        QuestionsLayout.Add(sliderNumbers);
    }
    /// <summary>
    /// Five emoji buttons share one handler that maps the rating to an option and moves on at once,
    /// without calling OnAnswerChanged.
    /// </summary>
    private void AddSatisfactionSurveyAnswers()
    {
        EventHandler<SatisfactionRating> ratingSelected = (sender, rating) =>
        {
            // The enum's numeric value is used as a one-based index, so a rating worth 1 picks
            // Options[0]. Options must hold an entry for every rating used.
            var answer = ViewModel.CurrentSurvey.CurrentQuestion.Options[(int)rating - 1];
            ViewModel.CurrentSurvey.Respond(new[] { answer });
            ViewModel.ContinueCommand.Execute(null);
        };

        var veryUnsatisfiedButton = CreateSatisfactionButton("😡", SatisfactionRating.Very_Unsatisfied, ratingSelected);
        var unsatisfiedButton = CreateSatisfactionButton("🙁", SatisfactionRating.Unsatisfied, ratingSelected);
        var neutralButton = CreateSatisfactionButton("😑", SatisfactionRating.Neutral, ratingSelected);
        var satisfiedButton = CreateSatisfactionButton("🙂", SatisfactionRating.Satisfied, ratingSelected);
        var verySatisfiedButton = CreateSatisfactionButton("😀", SatisfactionRating.Very_Satisfied, ratingSelected);

        // Buttons are added worst to best, matching the poor label at the start and the awesome
        // label at the end of the row below.
        var firstRowLayout = CreateHorizontalLayout();
        firstRowLayout.Add(veryUnsatisfiedButton);
        firstRowLayout.Add(unsatisfiedButton);
        firstRowLayout.Add(neutralButton);
        firstRowLayout.Add(satisfiedButton);
        firstRowLayout.Add(verySatisfiedButton);

        var unsatisfiedLabel = CreateLabelText(Localization.Poor_Rating_Text);
        unsatisfiedLabel.HorizontalOptions = LayoutOptions.Start;

        var satisfiedLabel = CreateLabelText(Localization.Awesome_Rating_Text);
        satisfiedLabel.HorizontalOptions = LayoutOptions.End;

        QuestionsLayout.Add(firstRowLayout);
        QuestionsLayout.Add(CreateLabelContainerLayout(unsatisfiedLabel, satisfiedLabel));
    }
    /// <summary>
    /// Adds a single free-text entry; the question argument is only used for the layout check at
    /// the end.
    /// </summary>
    private void AddTextMultipleSurveyAnswer(string? question)
    {
        var textEntry = new CustomEntry
        {
            Placeholder = Localization.Custom_Entry_Placeholder,
            WidthRequest = 300,
            HeightRequest = 50,
            Keyboard = Keyboard.Text
        };

        textEntry.Completed += (sender, text) =>
        {
            // A null text is turned into an empty string before responding, so this entry never
            // passes null to Respond.
            if (textEntry.Text == null)
            {
                textEntry.Text = string.Empty;
            }
            else if (ViewModel.CurrentSurvey.CurrentQuestion.Id.Contains("feedback") && textEntry.Text == null)
            {
                textEntry.Text = string.Empty;
            }

            ViewModel.CurrentSurvey.Respond(new[] { textEntry.Text });

            OnAnswerChanged();
        };

        QuestionsLayout.Add(textEntry);

        // For the name question, the content is pushed down 75 units and the progress bar is set
        // to full.
        if(question == Localization.Sound_Feedback_Name_Text)
        {
            Question.Padding = new Thickness(0, 75, 0, 0);

            SurveyProgress.Progress = 1;
        }
    }
    /// <summary>
    /// Multiple choice with the options in the order InRandomOrder returns. The set holds every
    /// checked option, and the whole set is resent on each change.
    /// </summary>
    private void AddMultipleChoiceSurveyAnswers()
    {
        var answers = new HashSet<string>();

        foreach (var option in ViewModel.CurrentSurvey.CurrentQuestion.Options.InRandomOrder())
        {
            var grid = CreateOptionGridLayout();

            var button = CreateOptionButton(option);

            button.CheckedChanged += (sender, e) =>
            {
                if (e.Value)
                {
                    // Equal option texts share one slot in the set, so checking two such buttons
                    // and then clearing one drops the answer for both.
                    answers.Add(option);
                }
                else
                {
                    answers.Remove(option);
                }

                // Clearing the last checked option sends an empty array rather than skipping the
                // response.
                ViewModel.CurrentSurvey.Respond(answers.ToArray());

                OnAnswerChanged();
            };

            grid.Add(button);

            // The comparison uses the last option of the unshuffled list, so that option gets a
            // button without a label wherever it lands in the shuffled order.
            if (option != ViewModel.CurrentSurvey.CurrentQuestion.Options.LastOrDefault())
            {
                var label = CreateOptionLabel(option);

                label.HorizontalOptions = LayoutOptions.Center;

                grid.Add(label, 1);
            }

            QuestionsLayout.Add(grid);
        }

        QuestionsLayout.Add(new BoxView { HeightRequest = 300 }); // added to fix alignment of question

    }
    /// <summary>
    /// Multiselect where the last option is free text. Checked regular options live in
    /// optionAnswers and the typed text in otherAnswer; every handler captures both, and
    /// CombineAnswerForMultiselect merges them.
    /// </summary>
    private void AddMultipleChoiceSelectionSurveyAnswers()
    {
        string otherAnswer = "";

        var currentOptions = ViewModel.CurrentSurvey.CurrentQuestion.Options;

        var optionAnswers = new HashSet<string>();
        foreach (var option in currentOptions)
        {
            var grid = CreateOptionGridLayout();

            var button = CreateOptionButton(option);

            button.CheckedChanged += (sender, e) =>
            {
                if (option == currentOptions.Last())
                {
                    if (e.Value)
                    {
                        var otherEntry = new CustomEntry
                        {
                            Placeholder = Localization.Custom_Entry_Placeholder,
                            WidthRequest = 300,
                            HeightRequest = 100,
                            Keyboard = Keyboard.Text
                        };

                        // The entry goes after the trailing spacer, which lets the unchecked
                        // branch find it with QuestionsLayout.Last().
                        QuestionsLayout.Add(otherEntry);

                        otherEntry.Completed += (sender, text) =>
                        {
                            if (otherEntry.Text == null)
                            {
                                return;
                            }

                            otherAnswer = otherEntry.Text;

                            CombineAnswerForMultiselect(optionAnswers.ToArray(), otherAnswer);
                        };
                    }
                    else
                    {
                        // This removes whatever child is last, which is the entry as long as
                        // nothing was appended after it.
                        QuestionsLayout.Remove(QuestionsLayout.Last());

                        otherAnswer = "";
                    }
                }
                else if (e.Value)
                {
                    optionAnswers.Add(option);
                }
                else
                {
                    optionAnswers.Remove(option);

                    // When no regular option remains checked, HasResponse is cleared before the
                    // combined response below is sent.
                    if (optionAnswers.Count < 1)
                    {
                        ViewModel.HasResponse = false;
                    }
                }

                // Runs for every change, including toggles of the last option, so clearing that
                // option resends the regular options without the typed text.
                CombineAnswerForMultiselect(optionAnswers.ToArray(), otherAnswer);
            };

            grid.Add(button);

            if (option != currentOptions.LastOrDefault())
            {
                var label = CreateOptionLabel(option);

                label.HorizontalOptions = LayoutOptions.Center;

                grid.Add(label, 1);
            }

            QuestionsLayout.Add(grid);
        }

        QuestionsLayout.Add(new BoxView { HeightRequest = 300 }); // added to fix alignment of question

    }
    private void AddBooleanSurveyAnswers()
    {
    }

    /// <summary>
    /// Sends the checked options, appends the typed text last when it is non-empty, then notifies
    /// the page. For example, ["A"] with "x" sends ["A", "x"], and ["A"] with "" sends ["A"].
    /// </summary>
    private void CombineAnswerForMultiselect(string[] answers, string otherAnswer)
    {
        if (string.IsNullOrEmpty(otherAnswer))
        {
            ViewModel.CurrentSurvey.Respond(answers);
        }
        else
        {
            var allAnswers = answers.Concat(new[] { otherAnswer }).ToArray();
            ViewModel.CurrentSurvey.Respond(allAnswers);
        }

        OnAnswerChanged();
    }
}
