namespace Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;

/// <summary>
/// The app has one token for the web API, taken from the cloud connection configuration.
/// </summary>
public class AuthorizationTokenProvider
{
    private readonly CloudConnectionConfiguration _configuration;

    public AuthorizationTokenProvider(CloudConnectionConfiguration configuration)
    {
        _configuration = configuration;
    }

    public string GetToken() => _configuration.Token;
}
