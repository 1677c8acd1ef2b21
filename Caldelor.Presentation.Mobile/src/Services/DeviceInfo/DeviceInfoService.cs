/*
 * Provides a per-install device identifier and a snapshot of device details. The identifier is a
 * random GUID, created on first request and stored under one key. Emulators keep it in plain
 * Preferences and physical devices in SecureStorage. The constructor fixes that choice once, and
 * GetAsync, SetAsync and ResetDeviceId all branch on the same flag.
 */
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Services.DeviceInfo;

namespace Caldelor.Presentation.Mobile.Services.DeviceInfo;

public class DeviceInfoService : IDeviceInfoService
{
    const string deviceIdKey = "device_id";
    private bool isVirtual;

    public DeviceInfoService()
    {
        // Unknown device types count as physical, so they use SecureStorage.
        isVirtual = Microsoft.Maui.Devices.DeviceInfo.Current.DeviceType switch
        {
            Microsoft.Maui.Devices.DeviceType.Physical => false,
            Microsoft.Maui.Devices.DeviceType.Virtual => true,
            _ => false,
        };
    }

    public async Task<string> GetDeviceId()
    {
        try
        {
            string existingDeviceId = await GetAsync(deviceIdKey);

            // The first call finds no value, creates a GUID and stores it. Later calls return the
            // stored value.
            if (existingDeviceId == null)
            {
                existingDeviceId = Guid.NewGuid().ToString();
                await SetAsync(deviceIdKey, existingDeviceId);
            }

            return existingDeviceId;
        }
        catch (Exception)
        {
            // A failed read or write clears the stored id before rethrowing, so the next
            // successful call generates a fresh GUID.
            ResetDeviceId();
            throw;
        }
    }

    public void ResetDeviceId()
    {
        if (isVirtual)
            Preferences.Remove(deviceIdKey);
        else
            SecureStorage.Default.Remove(deviceIdKey);
    }
    private async Task<string?> GetAsync(string key)
    {
        if (isVirtual)
            return Preferences.Get(key, null);
        else
            return await SecureStorage.Default.GetAsync(key);
    }
    private async Task SetAsync(string key, string value)
    {
        if (isVirtual)
            Preferences.Set(key, value);
        else
            await SecureStorage.Default.SetAsync(key, value);
    }

    public DeviceInformation GetDeviceInfo()
    {
        var info = Microsoft.Maui.Devices.DeviceInfo.Current;
        // Enum values such as idiom and platform are stored by name via ToString.
        return new DeviceInformation
        {
            Model = info.Model,
            Manufacturer = info.Manufacturer,
            Idiom = info.Idiom.ToString(),
            DeviceType = info.DeviceType.ToString(),
            Platform = info.Platform.ToString(),
            VersionString = info.VersionString,
        };
    }
}
