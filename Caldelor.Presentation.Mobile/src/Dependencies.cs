/*
 * Registers the app's services, repositories, plot renderers and view models in the dependency
 * injection container, giving each a lifetime. A singleton is created once per provider and shared
 * by every consumer. A transient is created anew on each resolution. Interfaces are mapped to
 * implementations so consumers can depend on the interface, while concrete classes are registered
 * as themselves. The method only adds registrations, so it must run before the collection is built
 * into a provider.
 */
using Microsoft.Extensions.DependencyInjection;
using Caldelor.Applications.Valtebex.Audio.Processing;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile;
using Caldelor.Business.Mobile.Configuration;
using Caldelor.Business.Mobile.Data.Cloud.Repositories;
using Caldelor.Business.Mobile.Services.Acoustics;
using Caldelor.Business.Mobile.Services.Analytics;
using Caldelor.Business.Mobile.Services.DeviceInfo;
using Caldelor.Business.Mobile.Services.Location;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;
using Caldelor.Business.Mobile.Services.PushMessaging;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
using Caldelor.Business.Mobile.Storage.Cloud.Repositories;
using Caldelor.Business.Mobile.Storage.Local;
using Caldelor.Business.Mobile.ViewModels;
using Caldelor.Business.Mobile.ViewModels.Calibration;
using Caldelor.Business.Mobile.ViewModels.Controls;
using Caldelor.Business.Mobile.ViewModels.Surveys;
using Caldelor.Presentation.Mobile.Configuration;
using Caldelor.Presentation.Mobile.Controls.Visualization;
using Caldelor.Presentation.Mobile.Data.Local;
using Caldelor.Presentation.Mobile.Data.Local.Repositories;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages;
using Caldelor.Presentation.Mobile.Pages.Calibration;
using Caldelor.Presentation.Mobile.Services.Analytics;
using Caldelor.Presentation.Mobile.Services.DeviceInfo;
using Caldelor.Presentation.Mobile.Services.Measurements;
using Caldelor.Presentation.Mobile.Settings;
using Visualization;
using Visualization.MAUI;
using Visualization.Plot;
using Visualization.Plot.Rendering;

namespace Caldelor.Presentation.Mobile;

public static class Dependencies
{
    /// <summary>
    /// Each service type is added once here. A second registration of the same type would become
    /// the default for single-instance resolution.
    /// </summary>
    public static void RegisterDependencies(IServiceCollection services)
    {
        // Services
        services.AddSingleton<ISettings, Settings.Settings>();
        services.AddSingleton<IDeviceInfoService, DeviceInfoService>();
        
        // LocationService is transient, so each consumer gets its own instance.
        services.AddTransient<ILocationService, LocationService>();
        services.AddSingleton<IConfigService, ConfigurationService>();

        services.AddSingleton<IAnalyticsService, AnalyticsService>();
        services.AddSingleton<IPushNotificationManager, PushNotificationManager>();
        services.AddSingleton<IRemoteUserMessagingService, RemoteUserMessagingService>();

        services.AddSingleton<ISoundLevelProcessor, SoundLevelProcessor>();
        // STFTProcessor is transient, unlike the shared ISoundLevelProcessor above, so two
        // consumers never share one processor instance.
        services.AddTransient<ISTFTProcessor, STFTProcessor>();
        
        // Each resolution of AudioRecorder creates a new recorder, while
        // MicrophonePermissionHandler is shared by all of them.
        services.AddTransient<AudioRecorder>();
        services.AddSingleton<MicrophonePermissionHandler>();
        
        services.AddSingleton<IAudioStorage, AudioStorage>();
        services.AddSingleton<ILocalMeasurementRepository, LocalMeasurementRepository>();
        
        // The token provider, the authorized handler and CloudHttpClient are all singletons, so
        // the whole app resolves one instance of each.
        services.AddSingleton<AuthorizationTokenProvider>();
        services.AddSingleton<AuthorizedHttpClientHandler>();
        services.AddSingleton<CloudHttpClient>();
        
        services.AddSingleton<SurveyRepository>();
        
        services.AddSingleton<CloudMeasurementRepository>();
        
        services.AddTransient<MeasurementService>();
        services.AddTransient<AcousticsService>();
        // The sync service, its store and its presenter are singletons, so every consumer sees the
        // same three instances for the provider's lifetime.
        services.AddSingleton<IMeasurementSyncService, MeasurementSyncService>();
        services.AddSingleton<IMeasurementSyncStore, MeasurementSyncStore>();
        services.AddSingleton<MeasurementSyncPresenter>();

        services.AddSingleton<SurveyService>();

        // Visualization Services
        services.AddTransient<MAUIPlotCanvas>();
        // The renderers and styling are transient, so each resolved plot gets its own set and no
        // two plots share them.
        services.AddTransient<IAxisRenderer, AxisRenderer>();
        services.AddTransient<IPlotRenderer, PlotRenderer>();
        services.AddTransient<IPlotStyling, DefaultPlotStyling>();
        
        // ViewModels
        services.AddTransient<LandingPageViewModel>();
        // View models are transient, so each page resolution gets a fresh view model.
        services.AddTransient<HomeViewModel>();
        services.AddTransient<DecibelViewModel>();
        services.AddTransient<SpectrumViewModel>();
        services.AddTransient<SpectrogramViewModel>();
        services.AddTransient<SettingsViewModel>();
        services.AddTransient<CalibrationOverviewViewModel>();
        services.AddTransient<MeasurementViewModel>();
        services.AddTransient<DebugViewModel>();
        
        // ViewModels Controls
        services.AddTransient<RecorderControlViewModel>();
        services.AddTransient<CalibrationDisclaimerViewModel>();
        
        // Unlike the view models above, CalibrationViewModel is a singleton. Every page that
        // resolves it gets the same instance, and that instance stays alive for the app's
        // lifetime.
        services.AddSingleton<CalibrationViewModel>();

        // SurveyViewModel is also a singleton, so one instance is shared by every page that
        // resolves it.
        services.AddSingleton<SurveyViewModel>();
    }
}
