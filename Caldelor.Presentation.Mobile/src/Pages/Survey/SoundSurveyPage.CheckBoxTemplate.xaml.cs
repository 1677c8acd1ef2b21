/*
 * Builds, in code, a control template for selectable items: a round marker in a narrow first
 * column and the templated control's content beside it. The marker is an outline ring with an
 * inner dot whose opacity follows the Checked and Unchecked visual states. Colours are looked up
 * first in the page's resources and then in the application's, and become theme bindings where the
 * resource is a theme colour or object.
 */
using CommunityToolkit.Maui;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Controls.Xaml;
using Caldelor.Business.Mobile.ViewModels.Surveys;

namespace Caldelor.Presentation.Mobile.Pages.Survey;

public partial class SoundSurveyPage : BaseContentPage<SurveyViewModel>
{
    /// <summary>
    /// The factory lambda runs each time the template is applied, so every templated control gets
    /// its own grid, name scope and marker.
    /// </summary>
    private ControlTemplate CreateCheckBoxTemplate()
    {
        return new ControlTemplate(() =>
        {
            #region Grid
            // Column 0 is 32 wide to hold the 20-wide marker plus its 12 right margin exactly (20
            // + 12 = 32); column 1 takes the remaining width.
            var grid = new Grid
            {
                ColumnDefinitions =
                [
                    new ColumnDefinition { Width = new GridLength(32) },
                    new ColumnDefinition { Width = GridLength.Star }
                ],
                Margin = new Thickness(6, 0, 0, 0)
            };

            // The Setters below find the dot by TargetName "check", which resolves through this
            // name scope; StyleId does not register a name, hence the RegisterName call further
            // down.
            var nameScope = new NameScope();
            NameScope.SetNameScope(grid, nameScope);

            // Entering Checked sets the dot's opacity to 1 and Unchecked sets it to 0, while the
            // ring stays visible in both states.
            VisualStateManager.SetVisualStateGroups(grid, new VisualStateGroupList
            {
                new VisualStateGroup
                {
                    Name = "CheckedStates",
                    States =
                    {
                        new VisualState
                        {
                            Name = "Checked",
                            Setters =
                            {
                                new Setter
                                {
                                    TargetName = "check",
                                    Property = VisualElement.OpacityProperty,
                                    Value = 1d
                                }
                            }
                        },
                        new VisualState
                        {
                            Name = "Unchecked",
                            Setters =
                            {
                                new Setter
                                {
                                    TargetName = "check",
                                    Property = VisualElement.OpacityProperty,
                                    Value = 0d
                                }
                            }
                        }
                    }
                }
            });
            #endregion

            #region Checkbox
            var checkbox = new Grid
            {
                Margin = new Thickness(0, 4, 12, 4),
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(checkbox, 0);

            var outline = new Ellipse
            {
                Fill = Brush.Transparent,
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            // When TextDark is missing or is not a theme colour or object, the binding is null and
            // the ring's stroke is left unset.
            var strokeBinding = GetAppThemeBinding("TextDark");
            if (strokeBinding is not null)
            {
                outline.SetBinding(Shape.StrokeProperty, strokeBinding);
            }
            checkbox.Children.Add(outline);

            // At 16 wide and centred inside the 20-wide ring, the dot leaves 2 units on each side.
            var check = new Ellipse
            {
                StyleId = "check",
                WidthRequest = 16,
                HeightRequest = 16,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            ((INameScope)nameScope).RegisterName("check", check);

            // Default and Oorzaak take the PrimaryLight theme binding, while Valtebex takes the
            // DefaultGradientBrush resource as it is.
            IMarkupExtension fillVariant = new MarkupExtensions.ForVariant
            {
                Default = GetAppThemeBinding("PrimaryLight"),
                Valtebex = FindResource("DefaultGradientBrush"),
                Oorzaak = GetAppThemeBinding("PrimaryLight")
            };
            // The variant's value is read once, when the template is built: a theme binding is
            // bound to the fill, anything else must be a Brush.
            var fill = fillVariant.ProvideValue(null!);
            if (fill is BindingBase fillBinding)
            {
                check.SetBinding(Shape.FillProperty, fillBinding);
            }
            else
            {
                check.Fill = (Brush)fill;
            }
            checkbox.Children.Add(check);
            #endregion

            grid.Children.Add(checkbox);

            // Shows the templated control's own content in column 1, vertically centred beside the
            // marker.
            var contentPresenter = new ContentPresenter
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(contentPresenter, 1);
            grid.Children.Add(contentPresenter);

            return grid;
        });
    }

    /// <summary>
    /// Returns a binding only for AppThemeColor and AppThemeObject resources; any other value, a
    /// plain Brush or a missing key gives null.
    /// </summary>
    private BindingBase? GetAppThemeBinding(string key) => FindResource(key) switch
    {
        AppThemeColor color => color.GetBinding(),
        AppThemeObject theme => theme.GetBinding(),
        _ => null
    };

    private object? FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var local))
        {
            return local;
        }

        // Reached only when the page's Resources lack the key; with no current application or no
        // match there, the result is null.
        return Application.Current?.Resources.TryGetValue(key, out var resource) == true ? resource : null;
    }
}
