namespace Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;

/// <summary>
/// The client every cloud repository uses: relative URIs resolve against the configured base URL
/// and every request passes the authorizing handler. The handler is shared, so it is not disposed
/// with the client.
/// </summary>
public class CloudHttpClient : HttpClient
{
    public CloudHttpClient(AuthorizedHttpClientHandler handler, CloudConnectionConfiguration configuration)
        : base(handler, disposeHandler: false)
    {
        BaseAddress = new Uri(configuration.BaseUrl);
    }
}
