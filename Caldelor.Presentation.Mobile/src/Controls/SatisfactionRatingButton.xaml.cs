/*
 * Five-choice satisfaction picker laid out in a row. The constructor loads the XAML layout and
 * ties each of its five buttons to one SatisfactionRating, from Very_Unsatisfied to
 * Very_Satisfied. A click stores that rating in UserRating, which starts as Neutral, and then
 * raises RatingSelected with it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Caldelor.Business.Mobile.Enums;

namespace Caldelor.Presentation.Mobile.Controls;

public partial class SatisfactionRatingButton : HorizontalStackLayout
{
    public static readonly BindableProperty SourceProperty =
        BindableProperty.Create(nameof(Source), typeof(string), typeof(SatisfactionRatingButton), default(string), BindingMode.OneWay);

    public string Source
    {
        get { return (string)GetValue(SourceProperty); }
        set { SetValue(SourceProperty, value); }
    }

    public static readonly BindableProperty UserRatingProperty =
        BindableProperty.Create(nameof(UserRating), typeof(SatisfactionRating), typeof(SatisfactionRatingButton), SatisfactionRating.Neutral, BindingMode.OneWay);

    public SatisfactionRating UserRating
    {
        get { return (SatisfactionRating)GetValue(UserRatingProperty); }
        set { SetValue(UserRatingProperty, value); }
    }

    public SatisfactionRatingButton()
	{
		InitializeComponent();

		// Each lambda captures a fixed rating, so no handler has to inspect the sender to know
		// which button was pressed.
		VeryMadButton.Clicked += (s, e) => HandleRating(SatisfactionRating.Very_Unsatisfied);
		MadButton.Clicked += (s, e) => HandleRating(SatisfactionRating.Unsatisfied);
		NeutralButton.Clicked += (s, e) => HandleRating(SatisfactionRating.Neutral);
		HappyButton.Clicked += (s, e) => HandleRating(SatisfactionRating.Satisfied);
		VeryHappyButton.Clicked += (s, e) => HandleRating(SatisfactionRating.Very_Satisfied);
	}

    public event EventHandler<SatisfactionRating>? RatingSelected;

    private void HandleRating(SatisfactionRating rating)
    {
        // Storing before raising means handlers that read UserRating already see the new value;
        // clicking the current rating again still raises the event.
        UserRating = rating;
        RatingSelected?.Invoke(this, rating);
    }
}
