/*
 * Contract for a service that initializes, fetches configuration and returns typed values by key.
 */
namespace Caldelor.Business.Mobile.Configuration;

public interface IConfigService
{
    Task InitializeAsync();
    
    T? GetValue<T>(string key, T? defaultValue = default);

    Task FetchAndActivateAsync();
}
