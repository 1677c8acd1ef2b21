/*
 * Drives a survey screen through the states Start, Measurement, Survey, Result and Feedback. The
 * Continue and GoBack commands move between states or between questions of the loaded LiveSurvey.
 * Each then calls UpdateProperties to recompute progress and button flags, and raises its
 * completion event. Leaving Start starts a location lookup, and the survey is loaded once a
 * recording exists. When the last feedback question is continued, the answers, recording,
 * acoustics, calibration offset and location are saved as one measurement and uploaded in the
 * background. The flow then exits and resets.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Caldelor.Business.Mobile.Services.Analytics;
using static Caldelor.Business.Mobile.Services.Analytics.Events;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.ViewModels.Controls;
using Caldelor.Business.Mobile.Services.Acoustics;
using Caldelor.Business.Mobile.Services.Location;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.ViewModels.Surveys
{
    public partial class SurveyViewModel : BaseViewModel
    {
        private readonly ISettings _settings;
        private readonly IAnalyticsService _analyticsService;
        private readonly SurveyService _surveyService;
        private readonly AcousticsService _acousticsService;
        private readonly MeasurementService _measurementService;
        private readonly ILocationService _locationService;
        private readonly IMeasurementSyncService _measurementSyncService;
        /// <summary>
        /// Set when Continue leaves Start with location permission, and awaited in CompleteSurvey.
        /// </summary>
        private Task<Coordinates>? _currentCoordinatesTask;
        
        [ObservableProperty]
        private LiveSurvey? _currentSurvey;

        [ObservableProperty]
        private bool _resultPageShown = false;

        [ObservableProperty]
        private RecorderControlViewModel _recorderViewModel;

        [ObservableProperty]
        private SurveyState state = SurveyState.Start;

        [ObservableProperty]
        private bool canSkip;

        [ObservableProperty]
        private bool canRedoMeasurement;

        [ObservableProperty]
        private bool showNextStep = false;

        [ObservableProperty]
        private bool showBackButton;

        [ObservableProperty]
        private bool showPreviousStep = false;

        [ObservableProperty]
        private bool showFinalButton = false;

        [ObservableProperty]
        private double progress;

        [ObservableProperty]
        private bool hasResponse;

        [ObservableProperty]
        private SoundScapeProfileQuadrant soundScapeProfileResult;

        [ObservableProperty]
        private bool isDisclaimerAccepted;

        public event EventHandler<string>? OnOpenUrl;
        public event EventHandler? CurrentSurveyLoaded;
        public event EventHandler? ContinueCompleted;
        public event EventHandler? GoBackCompleted;
        public event EventHandler? ExitSurvey;
        public event EventHandler? QuestionAnswered;

        public SurveyViewModel(
            ISettings settings,
            IAnalyticsService analyticsService,
            SurveyService surveyService,
            AcousticsService acousticsService,
            MeasurementService measurementService,
            RecorderControlViewModel recorderViewModel,
            ILocationService locationService,
            IMeasurementSyncService measurementSyncService)
        {
            _settings = settings;
            _analyticsService = analyticsService;
            _surveyService = surveyService;
            _acousticsService = acousticsService;
            _measurementService = measurementService;
            _locationService = locationService;
            _measurementSyncService = measurementSyncService;

            _recorderViewModel = recorderViewModel;
            _recorderViewModel.OnRecordingCompleted -= OnRecordingCompleted;
            _recorderViewModel.OnRecordingCompleted += OnRecordingCompleted;

            // Starts fetching early; LoadSurveyInBackground later collects the result through
            // GetSurveyAsync.
            _surveyService.BeginGetSurveyAsync();
        }

        private void LoadSurveyInBackground()
        {
            // The continuation is not awaited, so Continue returns before CurrentSurvey is set and
            // listeners learn of it through CurrentSurveyLoaded. If the fetch failed,
            // surveyTask.Result throws inside the continuation.
            _surveyService.GetSurveyAsync().ContinueWith(surveyTask =>
            {
                CurrentSurvey = new LiveSurvey(surveyTask.Result);
                CurrentSurveyLoaded?.Invoke(this, null!);
            });
        }

        [RelayCommand]
        private async Task Continue()
        {
            switch (State)
            {
                case SurveyState.Start:
                    // Continue does nothing until the disclaimer is accepted; if permission is
                    // refused, the state stays Start.
                    if (!this.IsDisclaimerAccepted)
                    {
                        return;
                    }
                    if (await _locationService.HasOrRequestLocationPermission())
                    {
                        State = SurveyState.Measurement;
                        _currentCoordinatesTask = _locationService.GetLocationAsync(); 
                    }
                    break;

                case SurveyState.Measurement:
                    // Without a recording the state stays Measurement. The survey is loaded only
                    // while CurrentSurvey is null, so repeated presses start no second load.
                    State = RecorderViewModel.HasRecording
                        ? SurveyState.Survey
                        : SurveyState.Measurement;
                    if (CurrentSurvey == null) LoadSurveyInBackground();
                    break;

                case SurveyState.Survey:

                    // At the boundary between the last ordinary question and the first feedback
                    // question, the soundscape profile is computed from the answers and the state
                    // becomes Result. The pointer still advances below when HasResponse is set.
                    if (ShouldShowResultOnContinue())
                    {
                        SoundScapeProfileResult = MosartSurveyHelpers.GetSoundScapeProfile(CurrentSurvey!).Quadrant;
                        State = SurveyState.Result;
                    }

                    // A question advances only once answered. Clearing HasResponse makes the next
                    // question need its own response.
                    if (HasResponse)
                    {
                        CurrentSurvey!.GoToNextQuestion();
                        HasResponse = false;
                    }
                    break;

                case SurveyState.Result:
                    State = SurveyState.Feedback;
                    break;

                case SurveyState.Feedback:
                    // CompleteSurvey is awaited before Exit because Reset clears CurrentSurvey and
                    // the recording that the measurement is built from.
                    if (!CurrentSurvey!.HasNextQuestion())
                    {
                        await CompleteSurvey();
                        Exit();
                    }
                    else
                    {
                        CurrentSurvey!.GoToNextQuestion();
                    }
                    break;
            }

            // Runs after every transition, including the ones that left State unchanged.
            UpdateProperties();

            ContinueCompleted?.Invoke(this, null!);
        }

        private void OnRecordingCompleted(object? sender, EventArgs e)
        {
            UpdateProperties();
        }

        [RelayCommand]
        private void GoBack()
        {
            switch (State)
            {
                case SurveyState.Measurement:
                    State = SurveyState.Start;
                    break;

                case SurveyState.Survey:
                    // Progress 0 means the first question, so going back from it returns to
                    // Measurement. A null survey also compares false and falls through to
                    // Measurement.
                    if (CurrentSurvey?.Progress > 0)
                    {
                        CurrentSurvey.GoToPreviousQuestion();
                    }
                    else
                    {
                        State = SurveyState.Measurement;
                    }
                    break;

                case SurveyState.Feedback:
                    // Back in Feedback moves only between feedback questions and never returns to
                    // Result or Survey.
                    if (IsPreviousQuestionFeedback())
                    {
                        CurrentSurvey!.GoToPreviousQuestion();
                    }
                    break;

                case SurveyState.Result:
                    // Undoes the advance that Continue makes when leaving the last ordinary
                    // question with a response, so the survey reopens on that question.
                    CurrentSurvey!.GoToPreviousQuestion();
                    State = SurveyState.Survey;
                    break;
            }

            UpdateProperties();

            GoBackCompleted?.Invoke(this, null!);
        }

        private bool IsPreviousQuestionFeedback()
        {
            // Questions are classed as feedback by a case-sensitive substring match on "feedback"
            // in their Id.
            return CurrentSurvey!.HasPreviousQuestion() && CurrentSurvey!.PeekPreviousQuestion().Id.Contains("feedback");
        }

        public virtual void OnQuestionAnswered()
        {
            QuestionAnswered?.Invoke(this, EventArgs.Empty);
        }

        public void UpdateProperties()
        {
            // The back button is visible in every state except Feedback, where it is recomputed
            // below.
            ShowBackButton = true;

            if(CurrentSurvey != null)
            {
                // Without a loaded survey, Progress keeps its previous value, which is 0 after
                // Reset.
                Progress = MosartSurveyHelpers.ProgressToResult(CurrentSurvey);
            }

            if(CurrentSurvey?.CurrentQuestion != null)
            {
                CanSkip = CurrentSurvey!.CurrentQuestion.IsOptional;
            }
            
            if (State == SurveyState.Measurement)
            {
                ShowNextStep = true;
                // In Measurement, having a recording counts as the response.
                HasResponse = RecorderViewModel.HasRecording;

                CanRedoMeasurement = RecorderViewModel.HasRecording;
            }
            else
            {
                CanRedoMeasurement = false;
            }
            
            if(State == SurveyState.Feedback)
            {
                ShowBackButton = IsPreviousQuestionFeedback();
                // The final button appears on the last question, which Continue turns into
                // completion.
                ShowFinalButton = !CurrentSurvey!.HasNextQuestion();
            }

            // Derived from the Progress computed above, so it stays false until the first question
            // is passed.
            ShowPreviousStep = Progress > 0;
        }

        private async Task CompleteSurvey()
        {
            _analyticsService.TrackEvent(new SurveyCompletedEvent());
            CompletedSurvey? completedSurvey = CurrentSurvey!.Complete();
            _locationService.StopDeterminingLocation();
            // Location updates are stopped first; the coordinates come from the lookup started
            // when Start was left.
            var coordinates = await _currentCoordinatesTask!;

            Measurement measurement = new()
            {
                Name = $"Measurement for {CurrentSurvey!.Survey.Title}",
                StartTimestampUTC = DateTime.UtcNow,
                Duration = RecorderViewModel.Recording!.Duration,
                Recording = RecorderViewModel.Recording,
                MicrophoneCalibrationOffset = _settings.CalibrationSettings?.MicrophoneOffset ?? 0,
                Acoustics = _acousticsService.GetAcoustics(RecorderViewModel.Recording!),
                Survey = completedSurvey,
                Coordinates = coordinates
            };
            // Saved locally before any upload, so the measurement exists even if the network steps
            // fail.
            await _measurementService.Save(measurement);

            // Not awaited: CompleteSurvey returns after the local save. Measurement and recording
            // upload in sequence, and a failure in either step queues the whole measurement for
            // later sync, even when the first upload had already succeeded.
            Task.Run(() =>
            {
                try
                {
                    _measurementService.Upload(measurement).Wait();
                    _analyticsService.TrackEvent(new MeasurementUploadedEvent("survey_view_model"));

                    _measurementService.UploadRecording(measurement).Wait();
                    _analyticsService.TrackEvent(new RecordingUploadedEvent("survey_view_model"));
                }
                catch (Exception)
                {
                    _measurementSyncService.AddPendingMeasurement(measurement);
                }
            }).ConfigureAwait(false);
        }

        [RelayCommand]
        public void RedoMeasurement()
        {
            // Clears the recording, so UpdateProperties will report no response in Measurement
            // until a new one is made.
            RecorderViewModel.ResetRecordingCommand.Execute(null);
            CanRedoMeasurement = false;
            ShowNextStep = true;
            CanSkip = false;
            HasResponse = false;
        }

        private void Reset()
        {
            // Clearing CurrentSurvey makes the next pass through Measurement load the survey
            // again.
            State = SurveyState.Start;
            RecorderViewModel.ResetRecordingCommand.Execute(null);
            CurrentSurvey = null;
            CanSkip = false;
            ShowFinalButton = false;
            HasResponse = false;
            Progress = 0;
            ShowPreviousStep = false;
        }

        [RelayCommand]
        public void Exit()
        {
            // Raised before Reset, so handlers still see the finished state and survey.
            ExitSurvey?.Invoke(this, null!);
            Reset();
        }

        private bool ShouldShowResultOnContinue()
        {
            // True only on the last ordinary question. For questions q1, q2, feedback1, it returns
            // true on q2 and false on q1 and feedback1. CurrentQuestion is assumed non-null here.
            bool isCurrentQuestionFeedback = CurrentSurvey!.CurrentQuestion!.Id.Contains("feedback");
            bool isNextQuestionFeedback = CurrentSurvey!.HasNextQuestion() && CurrentSurvey!.PeekNextQuestion().Id.Contains("feedback");

            return !isCurrentQuestionFeedback && isNextQuestionFeedback;
        }
    }
}
