namespace Caldelor.Presentation.Mobile.Helpers;

/// <summary>
/// Gives code that is not built by the container (pages, views, Android services) access to the
/// app's service provider. MauiProgram sets it once, right after the app is built.
/// </summary>
public static class ServiceHelper
{
    public static IServiceProvider? Services { get; private set; }

    public static void Initialize(IServiceProvider serviceProvider) => Services = serviceProvider;

    /// <summary>
    /// Throws when T is not registered, so a missing registration shows at the call site.
    /// </summary>
    public static T GetService<T>() where T : notnull => Services!.GetRequiredService<T>();
}
