/*
 * Builds the noise survey page in code: a grid whose progress bar, spinner and next, finish, skip
 * and redo controls show or hide through bindings on view model state.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Converters;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Converters;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Survey;

public partial class SoundSurveyPage : BaseContentPage<SurveyViewModel>
{
    /// <summary>
    /// Converters are added to Resources first, because later bindings fetch them by key and cast
    /// them at once.
    /// </summary>
    private void InitializeComponent()
    {
        Title = Localization.Noise_Awareness_Survey_Title;

        Resources.Add("AllTrue",
            new VariableMultiValueConverter
            {
                ConditionType = MultiBindingCondition.All
            }
        );
        Resources.Add("StateIsSurvey",
            new EnumToBoolConverter
            {
                TrueValues =
                {
                    SurveyState.Survey,
                    SurveyState.Survey
                }
            }
        );
        Resources.Add("IsNullConverter", new IsNullConverter());
        Resources.Add("IsNotNullConverter", new IsNotNullConverter());
        Resources.Add("InvertedBool", new InvertedBoolConverter());
        Resources.Add("ColorMapToGradientBrush", new ColorMapToGradientBrushConverter());

        Resources.Add("RadioButtonTemplate",
            new ControlTemplate
            {
                LoadTemplate = () =>
                {
                    Grid grid = new Grid
                    {
                        HorizontalOptions = LayoutOptions.Fill,
                        VerticalOptions = LayoutOptions.Fill,
                        Padding = new Thickness(Constants.ExtraSmallPadding, 0)
                    };

                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                    Border border = new Border
                    {
                        VerticalOptions = LayoutOptions.Start,
                        Style = (Style)Resources["SurveyRadioButtonBorderStyle"],
                        Content = grid
                    };
                    Grid.SetRow(border, 0);

                    Label label = new Label
                    {
                        Style = (Style)Resources["SurveyRadioButtonLabelStyle"],
                    };
                    label.SetBinding(
                        Label.TextProperty,
                        nameof(SurveyOptionViewModel.Text)
                    );
                    Grid.SetRow(label, 0);

                    grid.Add(label);

                    return border;
                }
            }
        );

        Resources.Add(new Style(typeof(RadioButton))
        {
            Setters =
            {
                new Setter
                {
                    Property = TemplatedView.ControlTemplateProperty,
                    Value = Resources["RadioButtonTemplate"]
                }
            }
        });

        Question = new Grid
        {
            Margin = new Thickness(32d),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        var progressBar = SurveyProgress = new AnimatedProgressBar
        {
            HorizontalOptions = LayoutOptions.StartAndExpand,
            Margin = new Thickness(0d, 0d, 0d, 30d)
        };
        progressBar.SetBinding(
            AnimatedProgressBar.AnimatedProgressProperty,
            nameof(ViewModel.Progress)
        );
        Grid.SetRow(progressBar, 0);
        progressBar.SetBinding(
            IsVisibleProperty,
            new MultiBinding
            {
                Converter = (VariableMultiValueConverter)Resources["AllTrue"],
                Bindings =
                {
                    new Binding(nameof(ViewModel.State))
                    {
                        Converter = (EnumToBoolConverter)Resources["StateIsSurvey"]
                    },
                    new Binding(nameof(ViewModel.CurrentSurvey))
                    {
                        Converter = (IsNotNullConverter)Resources["IsNotNullConverter"]
                    }
                }
            }
        );
        Question.Children.Add(progressBar);

        QuestionLabel = new Label
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            FontSize = Device.GetNamedSize(NamedSize.Large, typeof(Label)),
            FontAttributes = FontAttributes.Bold,
            Margin = new Thickness(0d, 8d, 0d, 16d)
        };
        Grid.SetRow(QuestionLabel, 1);
        QuestionLabel.SetDynamicResource(VisualElement.StyleProperty, "TitleStyle");
        Question.Children.Add(QuestionLabel);

        QuestionDescription = new Label
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            Margin = new Thickness(0d, 8d, 0d, 16d)
        };
        Grid.SetRow(QuestionDescription, 2);
        QuestionDescription.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
        Question.Children.Add(QuestionDescription);

        var loadingIndicator = new ActivityIndicator
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Center,
            IsRunning = true
        };
        if (Application.Current is not null
            && Application.Current.Resources.TryGetValue("Accent", out var accent)
            && accent is AppThemeColor accentColor)
        {
            loadingIndicator.SetBinding(ActivityIndicator.ColorProperty, accentColor.GetBinding());
        }
        Grid.SetRow(loadingIndicator, 3);
        loadingIndicator.SetBinding(
            IsVisibleProperty,
            new MultiBinding
            {
                Converter = (VariableMultiValueConverter)Resources["AllTrue"],
                Bindings =
                {
                    new Binding(nameof(ViewModel.State))
                    {
                        Converter = (EnumToBoolConverter)Resources["StateIsSurvey"]
                    },
                    new Binding(nameof(ViewModel.CurrentSurvey))
                    {
                        Converter = (IsNullConverter)Resources["IsNullConverter"]
                    }
                }
            }
        );
        Question.Children.Add(loadingIndicator);

        QuestionsLayout = new StackLayout
        {
            Spacing = 10d
        };
        Grid.SetRow(QuestionsLayout, 4);
        Question.Children.Add(QuestionsLayout);

        ContinueSurveyButton = new CustomButton
        {
            Text = Localization.Survey_Next_Step,
        };
        Grid.SetRow(ContinueSurveyButton, 5);
        ContinueSurveyButton.SetBinding(
            CustomButton.CommandProperty,
            path: nameof(ViewModel.ContinueCommand)
        );

        ContinueSurveyButton.VerticalOptions = LayoutOptions.EndAndExpand;
        ContinueSurveyButton.Margin = new Thickness(0d, 8d, 0d, 16d);

        ContinueSurveyButton.SetDynamicResource(
            VisualElement.StyleProperty,
            "PrimaryButtonStyle"
        );

        var multiBinding = new MultiBinding
        {
            Converter = (VariableMultiValueConverter)Resources["AllTrue"],
            Bindings =
            {
                new Binding(nameof(ViewModel.ShowNextStep)),
                new Binding(nameof(ViewModel.HasResponse)),
                new Binding(nameof(ViewModel.CanSkip))
                {
                    Converter = (InvertedBoolConverter)Resources["InvertedBool"]
                },
                new Binding(nameof(ViewModel.ShowFinalButton))
                {
                    Converter = (InvertedBoolConverter)Resources["InvertedBool"]
                }
            }
        };
        ContinueSurveyButton.SetBinding(
            CustomButton.IsVisibleProperty,
            multiBinding
        );

        ContinueDisabledSurveyButton = new CustomButton
        {
            Text = Localization.Survey_Next_Step,
            VerticalOptions = LayoutOptions.EndAndExpand,
        };
        Grid.SetRow(ContinueDisabledSurveyButton, 5);
        ContinueDisabledSurveyButton.SetDynamicResource(VisualElement.StyleProperty, "DisabledButtonStyle");
        var multiBindingDisabled = new MultiBinding
        {
            Converter = (VariableMultiValueConverter)Resources["AllTrue"],
            Bindings =
            {
                new Binding(nameof(ViewModel.ShowNextStep)),
                new Binding(nameof(ViewModel.CanSkip))
                {
                    Converter = (InvertedBoolConverter)Resources["InvertedBool"]
                },
                new Binding(nameof(ViewModel.HasResponse))
                {
                    Converter = (InvertedBoolConverter)Resources["InvertedBool"]
                },
            }
        };

        ContinueDisabledSurveyButton.SetBinding(
            CustomButton.IsVisibleProperty,
            multiBindingDisabled
        );

        FinishButton = new CustomButton
        {
            Text = Localization.Survey_Finish,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Margin = new Thickness(0d, 8d, 0d, 16d)
        };
        Grid.SetRow(FinishButton, 5);
        FinishButton.SetBinding(
            CustomButton.CommandProperty,
            path: nameof(ViewModel.ContinueCommand)
        );

        FinishButton.SetDynamicResource(
            VisualElement.StyleProperty,
            "PrimaryButtonStyle"
        );

        FinishButton.SetBinding(
            IsVisibleProperty,
            path: nameof(ViewModel.ShowFinalButton),
            mode: BindingMode.OneWay
        );

        Question.Children.Add(ContinueSurveyButton);
        Question.Children.Add(ContinueDisabledSurveyButton);
        Question.Children.Add(FinishButton);

        var skipLabel = new Label
        {
            Text = Localization.Button_Skip_Title
        };
        Grid.SetRow(skipLabel, 6);
        skipLabel.SetBinding(
            IsVisibleProperty,
            path: nameof(ViewModel.CanSkip),
            mode: BindingMode.OneWay
        );
        skipLabel.SetDynamicResource(VisualElement.StyleProperty, "SmallLabelStyle");

        skipLabel.HorizontalOptions = LayoutOptions.Center;
        skipLabel.VerticalOptions = LayoutOptions.Center;
        var skipTapGesture = new TapGestureRecognizer();
        skipTapGesture.SetBinding(
            TapGestureRecognizer.CommandProperty,
            nameof(ViewModel.ContinueCommand)
        );
        skipLabel.GestureRecognizers.Add(skipTapGesture);

        Question.Children.Add(skipLabel);

        var redoLabel = new Label
        {
            Text = Localization.CalibrationBackgroundMeasurement_Redo
        };
        Grid.SetRow(redoLabel, 6);
        redoLabel.SetBinding(
            IsVisibleProperty,
            path: nameof(ViewModel.CanRedoMeasurement),
            mode: BindingMode.OneWay
        );
        redoLabel.SetDynamicResource(VisualElement.StyleProperty, "SmallLabelStyle");

        redoLabel.HorizontalOptions = LayoutOptions.Center;
        redoLabel.VerticalOptions = LayoutOptions.Center;
        var redoTapGesture = new TapGestureRecognizer();
        redoTapGesture.SetBinding(
            TapGestureRecognizer.CommandProperty,
            nameof(ViewModel.RedoMeasurementCommand)
        );
        redoLabel.GestureRecognizers.Add(redoTapGesture);

        Question.Children.Add(redoLabel);

        Content = new CustomScrollView()
        {
            ScrollViewContent = Question
        };
    }
}
