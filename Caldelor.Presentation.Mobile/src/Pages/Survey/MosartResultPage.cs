/*
 * Shows the survey's soundscape result and follows the shared survey view model's State while the
 * page is visible. It subscribes on appearing and unsubscribes on disappearing. On Start it pops
 * back, on Result it fills the result labels and image, and on Feedback it pushes the sound survey
 * page. It also checks the state once on appearing, so a state set before the page showed is still
 * acted on.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using System;
using System.ComponentModel;
using LiteDB;
using Microsoft.Maui.Graphics;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Controls;
using Caldelor.Presentation.Mobile.Resources.Localization;

namespace Caldelor.Presentation.Mobile.Pages.Survey;

public partial class MosartResultPage : BaseContentPage<SurveyViewModel>
{
	public MosartResultPage()
	{
		InitializeComponent();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();

		// Paired with the removal in OnDisappearing, so state changes made while the page is
		// hidden do not reach it.
		ViewModel.PropertyChanged += HandlePropertyChanged;

		HandleStateChange();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();

		ViewModel.PropertyChanged -= HandlePropertyChanged;
	}

	private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Changes to any other view model property are ignored.
		if (e.PropertyName == nameof(SurveyViewModel.State))
		{
			HandleStateChange();
		}
	}

	/// <summary>
	/// Any state other than the three listed does nothing.
	/// </summary>
	private async void HandleStateChange()
	{
		switch (ViewModel.State)
		{
			case SurveyState.Start:
				await Navigation.PopAsync();
				break;
			case SurveyState.Result:
				ShowSoundScapeResult();
				break;
			case SurveyState.Feedback:
				await Navigation.PushAsync(new SoundSurveyPage());
				break;
		}
	}

	private void ShowSoundScapeResult()
	{
		// A quadrant value outside these four cases leaves the labels and image unchanged.
		switch (ViewModel.SoundScapeProfileResult)
		{
			case SoundScapeProfileQuadrant.Lively:
				SoundScapeTitleLabel.Text = Localization.Lively_Title;
				SoundScapeDescriptionLabel.Text = Localization.Lively_Description;
				SoundScapeImage.Source = "soundscape_lively.png";
				break;
			case SoundScapeProfileQuadrant.Calm:
				SoundScapeTitleLabel.Text = Localization.Calm_Title;
				SoundScapeDescriptionLabel.Text = Localization.Calm_Description;
				SoundScapeImage.Source = "soundscape_calm.png";
				break;
			case SoundScapeProfileQuadrant.Boring:
				SoundScapeTitleLabel.Text = Localization.Boring_Title;
				SoundScapeDescriptionLabel.Text = Localization.Boring_Description;
				SoundScapeImage.Source = "soundscape_boring.png";
				break;
			case SoundScapeProfileQuadrant.Chaotic:
				SoundScapeTitleLabel.Text = Localization.Chaotic_Title;
				SoundScapeDescriptionLabel.Text = Localization.Chaotic_Description;
				SoundScapeImage.Source = "soundscape_chaotic.png";
				break;
		}
	}
}
