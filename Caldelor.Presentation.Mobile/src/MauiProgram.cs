using Android.App;
using CommunityToolkit.Maui;
using Firebase;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.LifecycleEvents;
using Microsoft.Maui.Media;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using SkiaSharp.Views.Maui.Controls.Hosting;
using Caldelor.Applications.Valtebex.Audio.Processing;
using Caldelor.Audio.Mobile;
using Caldelor.Audio.Mobile.Processing;
using Caldelor.Business.Mobile.Helpers;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;
using Caldelor.Business.Mobile.Settings;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
using Caldelor.Presentation.Mobile.Data.Local;
using Caldelor.Presentation.Mobile.Data.Local.Repositories;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Platforms;
using Caldelor.Presentation.Mobile.Platforms.Android;
using Caldelor.Presentation.Mobile.Services.Analytics;
using Caldelor.Presentation.Mobile.Services.DeviceInfo;
using Caldelor.Presentation.Mobile.Services.Measurements;
using Caldelor.Presentation.Mobile.Settings;
using System.Reflection;
using System.Globalization;

namespace Caldelor.Presentation.Mobile;

public static class MauiProgram
{
    public static MauiApp CreateMauiApp()
    {
        MauiAppBuilder builder = MauiApp.CreateBuilder()
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .UseSkiaSharp()
            .RegisterFirebase()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("Satoshi-Regular.otf", "SatoshiRegular");
                fonts.AddFont("Satoshi-Bold.otf", "SatoshiBold");
                fonts.AddFont("Satoshi-Italic.otf", "SatoshiItalic");

                fonts.AddFont("Mulish-Regular.ttf", "MulishRegular");
                fonts.AddFont("Mulish-Bold.ttf", "MulishBold");
                fonts.AddFont("Mulish-Black.ttf", "MulishBlack");

                fonts.AddFont("GT-Walsheim-Pro-Bold.ttf", "WalsheimBold");
                fonts.AddFont("GT-Walsheim-Pro-Light.ttf", "WalsheimLight");

                fonts.AddFont("ITC-Officina-Sans-Std-Book.otf", "OfficinaBook");
                fonts.AddFont("OfficinaSans-Bold.otf", "OfficinaBold");
            })
            .ConfigureMauiHandlers(AddPlatformSpecificToolBarHandler)
            ;

        // The Entry mapper is static and global, so this changes every Entry in the app. It must
        // be appended before any Entry handler is created.
        RemoveBorderFromInputFields();
        
        // The handler must exist before RegisterLifecycleEvents, which registers this same
        // instance and captures it in the pause and resume callbacks.
        _lifecycleEventHandler = new LifecycleEventHandler();
        SetAppCulture();
        
        // Settings must be bound before the services that consume the cloud configuration are
        // registered.
        builder.ConfigureAppSettings();
        
        builder.RegisterPlatformSpecificDependencies();

        Dependencies.RegisterDependencies(builder.Services);

        builder.RegisterLifecycleEvents();
        
        // ServiceHelper can only be initialized with the built provider, and the sync service is
        // resolved through ServiceHelper, so these three steps must keep this order.
        var builtMauiApp = builder.Build();
        ServiceHelper.Initialize(builtMauiApp.Services);

        InitializeMeasurementSyncService();
        
        return builtMauiApp;
    }

    /// <summary>
    /// These values match the segments used in the embedded settings resource names below.
    /// </summary>
    public const string Environment = "production";
    public const string Variant = "valtebex";
    
    private static MauiAppBuilder RegisterFirebase(this MauiAppBuilder builder)
    {
        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddAndroid(android => android.OnCreate((activity, savedInstanceState) =>
            {
                // Firebase is initialized against the activity in OnCreate, before the activity
                // finishes starting.
                FirebaseApp.InitializeApp(activity);
            }));
        });
        return builder;
    }
    
    private static void ConfigureAppSettings(this MauiAppBuilder builder)
    {
        var configBuilder = new ConfigurationBuilder();

        var assembly = Assembly.GetExecutingAssembly();
        // Later streams override keys from earlier ones, so the order runs base, variant,
        // environment, then secrets with the most specific last. For example, a key set in both
        // the base file and the valtebex production secrets file takes the secrets value.
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.json"); // base
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.valtebex.json");
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.production.json"); // environment
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.valtebex.production.json");
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.valtebex.secrets.json"); // variant specific secrets
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.production.secrets.json"); // environment specific secrets
        AddJsonStreamIfExists(configBuilder, assembly, "Caldelor.Presentation.Mobile.AppSettings.appsettings.valtebex.production.secrets.json"); // variant + environment specific secrets

        var config = configBuilder.Build();

        builder.Configuration.AddConfiguration(config);
        
        // The CloudConnection section is bound to options. The singleton below unwraps the value
        // once, so consumers can inject CloudConnectionConfiguration directly.
        builder.Services.Configure<CloudConnectionConfiguration>(
            builder.Configuration.GetSection("CloudConnection"));

        builder.Services.AddSingleton(sp =>
            sp.GetRequiredService<IOptions<CloudConnectionConfiguration>>().Value);
    }
    
    private static void AddJsonStreamIfExists(
        this ConfigurationBuilder configBuilder, Assembly assembly, string resourceName)
    {
        // A resource that is not embedded returns null and is simply skipped, so every file is
        // optional.
        var stream = assembly.GetManifestResourceStream(resourceName);
        if (stream != null)
        {
            configBuilder.AddJsonStream(stream);
        }
    }

    private static void RegisterLifecycleEvents(this MauiAppBuilder builder)
    {
        // The same instance is registered and raised by the Android pause and resume callbacks, so
        // subscribers that resolve it receive these events.
        builder.Services.AddSingleton(_lifecycleEventHandler);
        
        builder.ConfigureLifecycleEvents(events =>
        {
            events.AddAndroid(android => android
            .OnPause((activity) =>
            {
                _lifecycleEventHandler.RaiseOnBackground();
            })
            .OnResume((activity) =>
            {
                _lifecycleEventHandler.RaiseOnForeground();
            })
            );
        });
    }
    
    private static LifecycleEventHandler _lifecycleEventHandler;
    
    private static void RegisterPlatformSpecificDependencies(this MauiAppBuilder builder)
    {
        builder.Services.AddSingleton<IMicrophone, Microphone>();
    }

    private static void AddPlatformSpecificToolBarHandler(IMauiHandlersCollection handlers)
    {
        handlers.AddHandler(typeof(Microsoft.Maui.Controls.Toolbar), typeof(AndroidToolbarHandler));
    }

    private static void RemoveBorderFromInputFields()
    {
        EntryHandler.Mapper.AppendToMapping("Entry", (handler, view) =>
        {
#if ANDROID
            // Remove underline border
            handler.PlatformView.BackgroundTintList = Android.Content.Res.ColorStateList.ValueOf(Android.Graphics.Color.Transparent);

            // Set cursor color
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.Q)
                handler.PlatformView.TextCursorDrawable.SetTint(ColorHelper.Accent.ToPlatform());
#endif
        });
    }

    private static void SetAppCulture()
    {
        // Create a copy of Netherlands's culture info
        CultureInfo culture = (CultureInfo)CultureInfo.GetCultureInfo("nl-NL").Clone();

        // Change to dot
        culture.NumberFormat.NumberDecimalSeparator = ".";

        // Set culture
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;
    }

    private static void InitializeMeasurementSyncService()
    {
        ServiceHelper.GetService<IMeasurementSyncService>().Initialize();
    }
}
