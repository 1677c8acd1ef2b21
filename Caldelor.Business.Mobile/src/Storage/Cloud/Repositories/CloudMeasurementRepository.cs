using System.Net.Http.Headers;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Services.DeviceInfo;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
using Caldelor.Presentation.MobileWebApi.DTO.Measurement;

namespace Caldelor.Business.Mobile.Storage.Cloud.Repositories;

public class CloudMeasurementRepository : BaseCloudRepository
{
    private readonly IDeviceInfoService _deviceInfoService;

    public CloudMeasurementRepository(CloudHttpClient cloudHttpClient, IDeviceInfoService deviceInfoService) : base(cloudHttpClient)
    {
        _deviceInfoService = deviceInfoService;
    }

    /// <summary>
    /// Returns the measurement as the web API stored it, with its CloudId. The web API requires
    /// device info, so a measurement without it is sent with this device's.
    /// </summary>
    public async Task<Measurement> PostMeasurementAsync(Measurement measurement)
    {
        CreateOrUpdateMeasurementDTO dto = measurement.ToDTO();
        dto.DeviceInfo ??= _deviceInfoService.GetDeviceInfo().ToDTO();
        MeasurementDTO stored = await PostAsync<CreateOrUpdateMeasurementDTO, MeasurementDTO>("/Measurement", dto);
        return stored.ToModel();
    }

    /// <summary>
    /// Sends the WAV as the recording of the measurement with this cloud id; the stream is disposed
    /// once sent.
    /// </summary>
    public async Task PostRecordingAsync(Guid cloudId, Stream wavStream)
    {
        var content = new StreamContent(wavStream);
        content.Headers.ContentType = new MediaTypeHeaderValue("audio/wav");
        using var request = new HttpRequestMessage(HttpMethod.Post, $"/Measurement/{cloudId}/Recording") { Content = content };
        using HttpResponseMessage response = await SendAsync(request);
    }
}
