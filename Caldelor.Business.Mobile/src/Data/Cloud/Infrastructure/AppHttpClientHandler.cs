/*
 * HTTP handler type that adds nothing to HttpClientHandler.
 */
namespace Caldelor.Business.Mobile.Data.Cloud.Infrastructure;

public class AppHttpClientHandler : HttpClientHandler
{
    public AppHttpClientHandler()
    {
    }
}
