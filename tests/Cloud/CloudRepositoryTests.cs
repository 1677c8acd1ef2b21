/*
 * Runs the app's cloud repositories and the survey service against the server, started in-process
 * on a port the system picks and with a data folder of its own. xUnit calls InitializeAsync before
 * each test and DisposeAsync after it, so each test gets a fresh server and folder. Client
 * defaults to the server's token and first URL; tests pass another token or address to provoke
 * failures.
 */
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Caldelor.Business.Mobile.Data.Cloud.Repositories;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Services.DeviceInfo;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
using Caldelor.Business.Mobile.Storage.Cloud.Repositories;
using CloudServer;
using Microsoft.AspNetCore.Builder;

namespace Caldelor.Tests.Cloud;

/// <summary>
/// The app's cloud repositories against the server stand-in, started in-process on a free localhost port.
/// </summary>
public class CloudRepositoryTests : IAsyncLifetime
{
    private const string Token = "test-token";
    /// <summary>
    /// A new GUID per test instance keeps runs from sharing files.
    /// </summary>
    private readonly string _dataFolder = Path.Combine(Path.GetTempPath(), "CloudTests", Guid.NewGuid().ToString());
    private WebApplication _server;

    public async Task InitializeAsync() => _server = await ServerApp.Start("http://127.0.0.1:0", Token, _dataFolder);

    public async Task DisposeAsync()
    {
        await _server.DisposeAsync();
        // The folder is deleted only after the server is disposed, since the server writes
        // uploaded recordings into it.
        Directory.Delete(_dataFolder, true);
    }

    private CloudHttpClient Client(string token = Token, string? baseUrl = null)
    {
        var configuration = new CloudConnectionConfiguration { BaseUrl = baseUrl ?? _server.Urls.First(), Token = token };
        return new CloudHttpClient(new AuthorizedHttpClientHandler(new AuthorizationTokenProvider(configuration)), configuration);
    }

    [Fact]
    public async Task ServedSurveyMapsToTheBuiltInTemplate()
    {
        var repository = new SurveyRepository(Client());

        var surveys = await repository.GetSurveysAsync();
        var survey = await repository.GetSurveyAsync("noise_awareness_day");

        Assert.Equal("noise_awareness_day", Assert.Single(surveys).Id);
        // Same ids, texts, question types, options and optional flags as the app's own template.
        Assert.Equal(JsonSerializer.Serialize(NADSurveyTemplate.noise_awareness_day), JsonSerializer.Serialize(survey));
    }

    /// <summary>
    /// Supplies fixed device details for the repository to attach to uploads; ResetDeviceId does
    /// nothing.
    /// </summary>
    private class ThisPhone : IDeviceInfoService
    {
        public Task<string> GetDeviceId() => Task.FromResult("device");
        public void ResetDeviceId() { }
        public DeviceInformation GetDeviceInfo() => new() { Model = "Pixel 8", Manufacturer = "Google" };
    }

    [Fact]
    public async Task MeasurementRoundTripsWithItsCloudIdThenItsRecording()
    {
        // The measurement has no device info: the repository adds this phone's, which the web API requires.
        var repository = new CloudMeasurementRepository(Client(), new ThisPhone());
        // These are arbitrary bytes; the server must store them unchanged.
        byte[] wav = [82, 73, 70, 70, 1, 2, 3, 4];

        var uploaded = await repository.PostMeasurementAsync(new Measurement
        {
            Name = "m", StartTimestampUTC = DateTime.UtcNow, Duration = 6,
            Acoustics = new Acoustics { LAeq = 55 }
        });
        // The upload returns the measurement with the id the server assigned, and the recording is
        // then posted under that id.
        await repository.PostRecordingAsync(uploaded.CloudId!.Value, new MemoryStream(wav));

        Assert.Equal(("m", 55.0, "Pixel 8"), (uploaded.Name, uploaded.Acoustics!.LAeq, uploaded.DeviceInfo!.Model));
        // The server saves the recording in its data folder, named as the cloud id plus ".wav".
        Assert.Equal(wav, File.ReadAllBytes(Path.Combine(_dataFolder, $"{uploaded.CloudId}.wav")));
    }

    [Fact]
    public async Task RefusalsSurfaceAsRepositoryExceptions()
    {
        // xUnit's ThrowsAsync matches the exact type, so the repositories must throw plain
        // Exception carrying the server's message.
        async Task<string> Refusal(Func<Task> call) => (await Assert.ThrowsAsync<Exception>(call)).Message;
        // Null is passed for the device service. These calls get by without it because the posted
        // measurement brings its own DeviceInfo.
        var measurements = new CloudMeasurementRepository(Client(), null!);

        Assert.Contains("Survey 'unknown' not found", await Refusal(() => new SurveyRepository(Client()).GetSurveyAsync("unknown")));
        // The default StartTimestampUTC lies in year 1, which the server refuses.
        Assert.Contains("Start timestamp must be after the year 2000",
            await Refusal(() => measurements.PostMeasurementAsync(new Measurement { Duration = 6, DeviceInfo = new DeviceInformation() })));
        Assert.Contains("not found", await Refusal(() => measurements.PostRecordingAsync(Guid.NewGuid(), new MemoryStream([1]))));
    }

    [Fact]
    public async Task SurveyServiceFallsBackToTheTemplateWhenTheServerFailsOrIsSlow()
    {
        // Accepts connections but never answers.
        using var silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        async Task<Survey> Fetch(CloudHttpClient client)
        {
            using (client)
            {
                var service = new SurveyService(new SurveyRepository(client));
                // BeginGetSurveyAsync starts the fetch, and GetSurveyAsync then waits for its
                // outcome.
                _ = service.BeginGetSurveyAsync();
                return await service.GetSurveyAsync();
            }
        }

        // A served survey is a new object, so NotSame shows that the server's copy was used.
        Assert.NotSame(NADSurveyTemplate.noise_awareness_day, await Fetch(Client()));
        // The wrong token is refused, and the service hands back the template instance itself.
        Assert.Same(NADSurveyTemplate.noise_awareness_day, await Fetch(Client("wrong")));
        // The silent listener leaves the request hanging, so the template can only come back if
        // the service stops waiting.
        Assert.Same(NADSurveyTemplate.noise_awareness_day, await Fetch(Client(baseUrl: $"http://{silent.LocalEndpoint}/")));
    }
}
