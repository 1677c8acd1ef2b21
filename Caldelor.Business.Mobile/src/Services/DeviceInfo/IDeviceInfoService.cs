/*
 * Provides an async device id, a way to reset it, and device details.
 */
using Caldelor.Business.Mobile.Data.Models;

namespace Caldelor.Business.Mobile.Services.DeviceInfo;

public interface IDeviceInfoService
{
    Task<string> GetDeviceId();
    void ResetDeviceId();
    DeviceInformation GetDeviceInfo();
}
