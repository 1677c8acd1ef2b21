namespace Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;

/// <summary>
/// Bound from the "CloudConnection" section of the app settings: where the web API is and the
/// bearer token the app presents to it.
/// </summary>
public class CloudConnectionConfiguration
{
    public string BaseUrl { get; set; } = string.Empty;
    public string Token { get; set; } = string.Empty;
}
