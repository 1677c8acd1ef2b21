// Stands in for the product's cloud web API, which cannot be had here: starts the local server stand-in.
namespace CloudServer;

public static class Program
{
    public static async Task Main(string[] args)
    {
        string Option(string name, string fallback)
        {
            int index = Array.IndexOf(args, name);
            return index >= 0 && index + 1 < args.Length ? args[index + 1] : fallback;
        }

        string dataFolder = Option("--data", Path.Combine(Path.GetTempPath(), "CloudServer"));
        await using var app = await ServerApp.Start(Option("--urls", "http://localhost:5180"), Option("--token", "local-dev-token"), dataFolder);
        Console.WriteLine($"Cloud server stand-in on {string.Join(", ", app.Urls)}, data folder: {Path.GetFullPath(dataFolder)}");
        await app.WaitForShutdownAsync();
    }
}
