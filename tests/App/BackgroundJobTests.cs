/*
 * Exercises the jobs that run beside the pages: measurement sync, remote-config messages, push
 * messages and pause and resume. Each test starts the app through AppRun and reaches its services
 * through ServiceHelper. The remote-message tests go through StartAndCheck, which writes the
 * config to a temp JSON file, clears the process-wide messenger and announcement flag, starts the
 * app on that file, initializes the config service and runs one check. Dispose then clears the
 * source path and refetches, so the next test starts without this test's keys.
 */
using Caldelor.Audio.Mobile;
using Caldelor.Business.Mobile.Configuration;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Helpers;
using Caldelor.Business.Mobile.Services.Measurements;
using Caldelor.Business.Mobile.Services.Messages.RemoteUserMessaging;
using Caldelor.Business.Mobile.Services.PushMessaging;
using Caldelor.Business.Mobile.Storage.Local;
using Caldelor.Presentation.Mobile;
using Caldelor.Presentation.Mobile.Helpers;
using Caldelor.Presentation.Mobile.Pages;
using Caldelor.Presentation.Mobile.Pages.Landing;
using CommunityToolkit.Mvvm.Messaging;
using Firebase.RemoteConfig;

namespace Caldelor.Tests.App;

/// <summary>The jobs beside the pages: sync, remote messages, push messages and the lifecycle.</summary>
[Collection("App")]
public class BackgroundJobTests : IDisposable
{
    static async Task Until(Func<bool> condition, double seconds = 20)
    {
        var until = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            // The deadline is checked only after a failed poll, so a condition that holds on the
            // first call passes even with a zero timeout.
            Assert.True(DateTime.UtcNow < until, "the condition did not hold in time");
            await Task.Delay(50);
        }
    }

    /// <summary>Starts the app as a fresh process would be, fetching the given remote config, and runs one remote-message check.</summary>
    static async Task<AppRun> StartAndCheck(string remoteConfig)
    {
        // A GUID in the name means a file left by an earlier run is never read in place of this
        // one.
        var path = Path.Combine(Path.GetTempPath(), $"remote-config-{Guid.NewGuid()}.json");
        File.WriteAllText(path, remoteConfig);
        // Earlier runs' pages are still registered with the process-wide messenger, and the flag is per process.
        WeakReferenceMessenger.Default.Reset();
        Caldelor.Presentation.Mobile.App.HasDisplayedAnnouncement = false;
        var app = await AppRun.Start(remoteConfigJson: path);
        // The config service is initialized before the first check, so the check reads the values
        // from the file just written.
        await ServiceHelper.GetService<IConfigService>().InitializeAsync();
        await Check();
        return app;
    }

    /// <summary>
    /// The cast to the concrete class is needed because CheckRemoteMessagesAsync is called on
    /// RemoteUserMessagingService, not through the interface.
    /// </summary>
    static Task Check() => ((RemoteUserMessagingService)ServiceHelper.GetService<IRemoteUserMessagingService>()).CheckRemoteMessagesAsync();

    // Later runs must not see this run's remote config before they fetch their own.
    public void Dispose()
    {
        FirebaseRemoteConfig.SourceJsonPath = null;
        // Dispose cannot await, so the refetch is waited on synchronously and finishes before the
        // next test starts.
        ServiceHelper.GetService<IConfigService>().FetchAndActivateAsync().Wait();
    }

    [Fact]
    public async Task AQueuedMeasurementStaysQueuedWhileUploadsFailAndUploadsWhenConnectivityReturns()
    {
        var app = await AppRun.Start();
        var sync = ServiceHelper.GetService<IMeasurementSyncService>();
        var store = ServiceHelper.GetService<IMeasurementSyncStore>();
        var service = ServiceHelper.GetService<MeasurementService>();
        Task<Measurement> Save() => service.Save(new Measurement
        {
            Name = "Meting", StartTimestampUTC = DateTime.UtcNow, Duration = 1,
            Recording = new Recording { Data = new float[48000], SampleRate = 48000, Duration = 1 },
        });
        var measurement = await Save();
        // Save assigns LocalId; the id is kept so the queue and the repository can be checked for
        // this measurement later.
        var localId = measurement.LocalId!.Value;
        sync.AddPendingMeasurement(measurement);

        // No server: the upload fails and the measurement stays queued.
        await sync.SyncPendingMeasurements();
        Assert.Contains(localId, store.GetLocalIds());

        var serverData = Path.Combine(app.DataFolder, "server");
        // The server stores its files in a folder inside the app's data folder, so they can be
        // found by cloud id.
        await using var server = await CloudServer.ServerApp.Start("http://localhost:5180", "local-dev-token", serverData);
        // Going offline and back online is the only thing that starts the second sync here; the
        // test does not call SyncPendingMeasurements again before waiting.
        await app.Phone.Connectivity.SetOnline(false);
        await app.Phone.Connectivity.SetOnline(true);
        // The queue empties only when the upload succeeds and the entry is removed.
        await Until(() => !store.GetLocalIds().Any());

        var cloudId = ServiceHelper.GetService<ILocalMeasurementRepository>().GetMeasurement(localId)!.CloudId;
        // The server keeps the recording as the cloud id plus .wav, beside the measurement's JSON.
        Assert.True(File.Exists(Path.Combine(serverData, $"{cloudId}.wav")));

        // Uploaded, but its recording failed (as the survey queues it): queued, and the next pass
        // sends only the recording.
        var uploaded = await service.Upload(await Save());
        sync.AddPendingMeasurement(uploaded);
        Assert.Contains(uploaded.LocalId!.Value, store.GetLocalIds());
        await sync.SyncPendingMeasurements();
        // Two JSON files, for the first measurement and this one: the second pass added no new
        // measurement record.
        Assert.Equal(2, Directory.GetFiles(serverData, "*.json").Length);
        Assert.True(File.Exists(Path.Combine(serverData, $"{uploaded.CloudId}.wav")));
    }

    [Fact]
    public async Task MaintenanceWinsOverThePopupAndShowsItsPageOnce()
    {
        var app = await StartAndCheck("""
            { "maintenance_show_message": "true", "maintenance_message_text": "We zijn even weg.", "popup_show_message": "true" }
            """);
        await app.WaitFor("We zijn even weg.");
        // A second check with the same config, then a short wait for any page it would push.
        await Check();
        await Task.Delay(300);

        // A single modal shows that the second check did not push a second maintenance page.
        Assert.Single(await app.Ui(() => app.Phone.Window!.Page!.Navigation.ModalStack.ToList()));
        Assert.IsType<MaintenancePage>(await app.TopPage());
        // The popup was never shown, so the announcement flag is still false.
        Assert.False(Caldelor.Presentation.Mobile.App.HasDisplayedAnnouncement);
    }

    [Fact]
    public async Task ThePopupShowsOnceAndThePushRequestsYesAsksPermissionThenTheToken()
    {
        var app = await StartAndCheck("""
            { "popup_show_message": "true", "popup_message_title": "Nieuws", "popup_message_content": "Er is een nieuwe versie.",
              "show_push_notification_request": "true", "request_push_notification_title": "Meldingen", "request_push_notification_description": "Wilt u meldingen?" }
            """);
        Assert.Contains("Nieuws", await app.WaitFor("Er is een nieuwe versie."));
        await app.Tap("Doorgaan");
        await app.WaitFor("Wilt u meldingen?");
        await app.Tap("Ja");
        // Tapping yes asks for the permission and then fetches the token; the loop waits until the
        // manager holds one.
        await Until(() => ServiceHelper.GetService<IPushNotificationManager>().GetToken() != null);

        // The next poll brings both again; neither shows a second time.
        await Check();
        await Task.Delay(300);
        // The landing page is still on top, so neither the popup nor the push request was pushed
        // again.
        Assert.IsType<LandingPage>(await app.TopPage());
    }

    [Fact]
    public async Task APushMessageShowsItsTitleAndBody()
    {
        var app = await AppRun.Start();
        // A data-only message has no notification part to show.
        await app.Ui(() => { new FirebaseIIDService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(new Android.OS.Bundle())); return 0; });
        // Push delivers a message with a notification title and body, which the app shows on
        // screen.
        await app.Phone.Push("Stiltedag", "Vandaag meten we samen.");
        Assert.Contains("Stiltedag", await app.WaitFor("Vandaag meten we samen."));
    }

    [Fact]
    public async Task PauseAndResumeRaiseTheLifecycleEvents()
    {
        var app = await AppRun.Start();
        var raised = new List<string>();
        var lifecycle = ServiceHelper.GetService<LifecycleEventHandler>();
        lifecycle.OnBackground += () => raised.Add("background");
        lifecycle.OnForeground += () => raised.Add("foreground");

        await app.Phone.Pause();
        await app.Phone.Resume();
        // Pause raises only the background event and Resume only the foreground event, in that
        // order.
        Assert.Equal(["background", "foreground"], raised);
    }
}
