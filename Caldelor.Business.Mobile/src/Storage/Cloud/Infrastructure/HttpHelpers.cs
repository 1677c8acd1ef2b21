using System.Text;
using System.Text.Json;

namespace Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;

public static class HttpHelpers
{
    public static HttpContent ToJSONContent<T>(T value)
    {
        // Default JsonSerializer options keep the casing of the C# property names.
        return new StringContent(JsonSerializer.Serialize(value), Encoding.UTF8, "application/json");
    }
}
