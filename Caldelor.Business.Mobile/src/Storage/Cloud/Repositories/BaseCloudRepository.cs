/*
 * Base for cloud repositories that send HTTP requests and read JSON replies as typed results.
 * GetAsync and PostAsync build a request. The typed SendAsync passes it through the untyped
 * SendAsync and then deserializes the body. Any status outside the success range becomes an
 * exception carrying the response body, so callers never see a failed response object.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
namespace Caldelor.Business.Mobile.Storage.Cloud.Repositories
{
    public class BaseCloudRepository
    {
        protected readonly HttpClient _client;

        /// <summary>
        /// Matches property names regardless of case, so a JSON "cloudId" fills a CloudId property.
        /// </summary>
        private readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            PropertyNameCaseInsensitive = true
        };

        public BaseCloudRepository(CloudHttpClient cloudHttpClient)
        {
            // Assigning to this HttpClient field means CloudHttpClient derives from HttpClient.
            _client = cloudHttpClient;
        }

        protected async Task<T> GetAsync<T>(string uri)
        {
            return await SendAsync<T>(new HttpRequestMessage(HttpMethod.Get, uri));
        }

        protected async Task<TResponse> PostAsync<TRequest, TResponse>(string uri, TRequest objectToPost)
        {
            return await SendAsync<TResponse>(new HttpRequestMessage(HttpMethod.Post, uri)
            {
                Content = HttpHelpers.ToJSONContent(objectToPost)
            });
        }

        protected async Task<T> SendAsync<T>(HttpRequestMessage httpMessage)
        {
            return await DeserializeResponse<T>(await SendAsync(httpMessage));
        }

        protected async Task<HttpResponseMessage> SendAsync(HttpRequestMessage httpMessage)
        {
            HttpResponseMessage httpResponseMessage = await _client.SendAsync(httpMessage);
            // IsSuccessStatusCode covers 200–299. A 404, for example, has its body read and thrown
            // instead of returned.
            if (!httpResponseMessage.IsSuccessStatusCode)
            {
                throw await ConvertToException(httpResponseMessage);
            }
            return httpResponseMessage;
        }

        private async Task<T> DeserializeResponse<T>(HttpResponseMessage response)
        {
            // A body of the JSON literal null gives default(T); an empty or malformed body makes
            // JsonSerializer throw JsonException.
            return JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync(), jsonOptions);
        }

        private async Task<Exception> ConvertToException(HttpResponseMessage response)
        {
            return new Exception("The server experienced the following error: " + await response.Content.ReadAsStringAsync());
        }
    }
}
