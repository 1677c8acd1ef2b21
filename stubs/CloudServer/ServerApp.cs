// Stands in for the product's cloud web API, which cannot be had here: serves the surveys from its data
// file, checks and stores posted measurements and their recordings in a data folder, behind a bearer token.
using System.ComponentModel.DataAnnotations;
using System.Text.Json;
using Caldelor.Presentation.MobileWebApi.DTO.Errors;
using Caldelor.Presentation.MobileWebApi.DTO.Measurement;
using Caldelor.Presentation.MobileWebApi.DTO.Survey;

namespace CloudServer;

public static class ServerApp
{
    /// <summary>
    /// Builds and starts the server on the given url; dispose the result to stop it.
    /// </summary>
    public static async Task<WebApplication> Start(string url, string token, string dataFolder)
    {
        Directory.CreateDirectory(dataFolder);
        var surveys = JsonSerializer.Deserialize<List<SurveyDTO>>(
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "surveys.json")),
            new JsonSerializerOptions(JsonSerializerOptions.Web) { ReadCommentHandling = JsonCommentHandling.Skip })!;

        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(url);
        builder.Logging.ClearProviders();
        var app = builder.Build();

        app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization != $"Bearer {token}")
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                await context.Response.WriteAsJsonAsync(new ErrorResultDTO { Message = "Missing or invalid bearer token" });
                return;
            }
            await next(context);
        });

        app.MapGet("/Survey", () => surveys);
        app.MapGet("/Survey/{id}", (string id) => surveys.FirstOrDefault(s => s.Id == id) is { } survey
            ? Results.Ok(survey)
            : Results.NotFound(new ErrorResultDTO { Message = $"Survey '{id}' not found" }));

        app.MapPost("/Measurement", (CreateOrUpdateMeasurementDTO measurement) =>
        {
            var errors = new List<ValidationResult>();
            Validate(measurement, errors);
            if (errors.Count > 0)
                return Results.BadRequest(new ErrorResultDTO { Message = string.Join(" ", errors.Select(e => e.ErrorMessage)) });
            // Copied through JSON into the returned shape, which extends the posted one.
            var stored = JsonSerializer.Deserialize<MeasurementDTO>(JsonSerializer.Serialize(measurement))!;
            stored.Id = Guid.NewGuid();
            Save(dataFolder, stored);
            return Results.Ok(stored);
        });

        app.MapPost("/Measurement/{id:guid}/Recording", async (Guid id, HttpRequest request) =>
        {
            string path = Path.Combine(dataFolder, $"{id}.json");
            if (!File.Exists(path))
                return Results.NotFound(new ErrorResultDTO { Message = $"Measurement '{id}' not found" });
            await using (var file = File.Create(Path.Combine(dataFolder, $"{id}.wav")))
                await request.Body.CopyToAsync(file);
            var measurement = JsonSerializer.Deserialize<MeasurementDTO>(File.ReadAllText(path))!;
            measurement.HasAudioRecording = true;
            Save(dataFolder, measurement);
            return Results.Ok(measurement);
        });

        await app.StartAsync();
        return app;
    }

    /// <summary>
    /// Checks the annotations of the object and of every nested object it holds, as the DTOs are annotated.
    /// </summary>
    private static void Validate(object instance, List<ValidationResult> errors)
    {
        Validator.TryValidateObject(instance, new ValidationContext(instance), errors, validateAllProperties: true);
        foreach (var property in instance.GetType().GetProperties())
        {
            if (property.PropertyType.Assembly == typeof(SurveyDTO).Assembly && property.GetValue(instance) is { } nested)
                Validate(nested, errors);
        }
    }

    private static void Save(string dataFolder, MeasurementDTO measurement) =>
        File.WriteAllText(Path.Combine(dataFolder, $"{measurement.Id}.json"), JsonSerializer.Serialize(measurement));
}
