/*
 * Shows a modal page with a title, content text and one or two buttons, and runs a caller-supplied
 * action for the button that was tapped. A tap only records which button was pressed and pops the
 * modal without animation. The matching action runs later, in OnNavigatedFrom, once a pop is
 * reported, so it fires after the modal has left the stack.
 */
namespace Caldelor.Presentation.Mobile.Pages.Modals;

public partial class GeneralModalTemplate
{
    /// <summary>
    /// Defaults to true, but the constructor always overwrites it from whether secondary text was
    /// given.
    /// </summary>
    public static readonly BindableProperty HasSecondaryButtonProperty = BindableProperty.Create(
        nameof(HasSecondaryButton),
        typeof(bool),
        typeof(GeneralModalTemplate),
        defaultValue: true
    );

    public bool HasSecondaryButton
    {
        get => (bool)GetValue(HasSecondaryButtonProperty);
        set => SetValue(HasSecondaryButtonProperty, value);
    }
    
    private readonly Action? _primaryAction;
    private readonly Action? _secondaryAction;
    /// <summary>
    /// Stays None until a button is tapped, so a pop by any other route runs no action.
    /// </summary>
    private protected ButtonPressed _buttonPressed;

    public GeneralModalTemplate(
        string title,
        string content,
        string primaryButtonText,
        Action? primaryAction,
        string? secondaryButtonText = null,
        Action? secondaryAction = null
    )
    {
        InitializeComponent();
        TitleLabel.Text = title;
        ContentLabel.Text = content;
        PrimaryActionButton.Text = primaryButtonText;
        SecondaryActionButton.Text = secondaryButtonText;
        // False when no secondary text is passed, even if a secondary action is.
        HasSecondaryButton = secondaryButtonText is not null;
        _primaryAction = primaryAction;
        _secondaryAction = secondaryAction;
        BackgroundColor = Helpers.ColorHelper.SemiTransparent;
    }

    protected void OnPrimaryActionClicked(object sender, EventArgs e)
    {
        _buttonPressed = ButtonPressed.Primary;
        Navigation.PopModalAsync(false);
    }

    protected void OnSecondaryActionClicked(object sender, EventArgs e)
    {
        _buttonPressed = ButtonPressed.Secondary;
        Navigation.PopModalAsync(false);
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);

        // A modal pushed on top navigates from this page too; the actions wait until it is popped.
        if (args.NavigationType != NavigationType.Pop)
        {
            return;
        }

        switch (_buttonPressed)
        {
            case ButtonPressed.None:
                break;
            
            case ButtonPressed.Primary:
                _primaryAction?.Invoke();
                break;
            
            case ButtonPressed.Secondary:
                _secondaryAction?.Invoke();
                break;
            
            default:
                break;
        }
    }

    private protected enum ButtonPressed
    {
        None,
        Primary,
        Secondary
    }
}
