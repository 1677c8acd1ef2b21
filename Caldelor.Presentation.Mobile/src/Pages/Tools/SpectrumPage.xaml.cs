/*
 * Starts the spectrum control whenever the page appears, possibly prompting for calibration, and
 * stops it when the page disappears.
 */
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Presentation.Mobile.Extensions;

namespace Caldelor.Presentation.Mobile.Pages.Tools;

public partial class SpectrumPage : BaseContentPage<SpectrumViewModel>
{
	public SpectrumPage()
	{
		InitializeComponent();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		spectrum.OnActivate();

		this.ShowCalibrationPromptIfNeeded();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		// Undoes the OnActivate call made in OnAppearing.
		spectrum.OnDeactivate();
	}
}
