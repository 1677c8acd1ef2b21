/*
 * Checks the mapping between the app's Measurement model and the web API's DTOs in both
 * directions. It also checks the validation attributes that decide whether a measurement may be
 * uploaded. The first test fills every part of a measurement, including a survey completed through
 * LiveSurvey, and compares each DTO field with its source.
 */
using System.ComponentModel.DataAnnotations;
using Caldelor.Business.Mobile.Data.Models;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Services.Surveys;
using Caldelor.Business.Mobile.Storage.Cloud.Repositories;
using Caldelor.Presentation.MobileWebApi.DTO.Measurement;
using Caldelor.Presentation.MobileWebApi.DTO.Survey;

namespace Caldelor.Tests.Business;

public class MeasurementUploadTests
{
    [Fact]
    public void MeasurementMapsToTheUploadShapeTheWebApiAccepts()
    {
        var live = new LiveSurvey(new Survey
        {
            Id = "s", Title = "Test",
            Questions = [new SurveyQuestion { Id = "level", Question = "How loud?", Type = SurveyQuestionType.Ratio, Options = ["Loud", "Soft"] }]
        });
        // "1" is the top of the 0..1 ratio range, so the answer is accepted.
        live.Respond("1");
        var measurement = new Measurement
        {
            Name = "Measurement", StartTimestampUTC = new DateTime(2025, 4, 30, 12, 0, 0, DateTimeKind.Utc), Duration = 6,
            MicrophoneCalibrationOffset = -1.5f,
            Acoustics = new Acoustics { LAeq = 55, LASmax = 60, LASmin = 50, LAFmax = 62, LAFmin = 48 },
            Coordinates = new Coordinates { Latitude = 52.09, Longitude = 5.12, Accuracy = 8 },
            Survey = live.Complete(),
            DeviceInfo = new DeviceInformation { Model = "Pixel 8", Manufacturer = "Google", Idiom = "Phone", DeviceType = "Physical", Platform = "Android", VersionString = "15" },
        };

        var dto = measurement.ToDTO();

        // Duration, set as 6, is compared as 6f, the float the DTO holds.
        Assert.Equal((measurement.Name, measurement.StartTimestampUTC, 6f, -1.5f), (dto.Name, dto.StartTimestampUTC, dto.Duration, dto.MicrophoneCalibrationOffset));
        Assert.Equal((55, 60, 50, 62, 48), (dto.Acoustics!.LAeq, dto.Acoustics.LASmax, dto.Acoustics.LASmin, dto.Acoustics.LAFmax, dto.Acoustics.LAFmin));
        Assert.Equal((52.09, 5.12, 8), (dto.Coordinates!.Latitude, dto.Coordinates.Longitude, dto.Coordinates.Accuracy!.Value));
        var question = Assert.Single(dto.Survey!.CompletedQuestions);
        // The question type reaches the DTO as the enum member's name. The response arrives as a
        // list holding the one answer.
        Assert.Equal(("s", "level", "Ratio", "How loud?", "1"), (dto.Survey.Id, question.Id, question.Type, question.Question, question.Response.Single()));
        Assert.Equal("Pixel 8|Google|Phone|Physical|Android|15", string.Join("|", dto.DeviceInfo!.Model, dto.DeviceInfo.Manufacturer,
            dto.DeviceInfo.Idiom, dto.DeviceInfo.DeviceType, dto.DeviceInfo.Platform, dto.DeviceInfo.VersionString));
        // The last argument makes the validator check every attribute on every property, not only
        // the required ones.
        Assert.True(Validator.TryValidateObject(dto, new ValidationContext(dto), null, true));
    }

    [Fact]
    public void StoredMeasurementIdBecomesTheCloudId()
    {
        var id = Guid.NewGuid();
        var model = new MeasurementDTO
        {
            Id = id, Duration = 6,
            Survey = new CompletedSurveyDTO { Id = "s", CompletedQuestions = [new CompletedSurveyQuestionDTO { Id = "q", Type = "MultiSelectOther", Options = [], Response = ["a", "b"] }] }
        }.ToModel();
        // A DTO's Id names the server's record, so it lands in CloudId while LocalId stays null.
        Assert.Equal((id, (Guid?)null), (model.CloudId, model.LocalId));
        // On the way back, the type string is parsed into the enum value.
        Assert.Equal(SurveyQuestionType.MultiSelectOther, model.Survey!.CompletedQuestions.Single().Type);
    }

    // The same check MeasurementService.Upload runs before any network call.
    [Theory]
    [InlineData(2025, 6f, true)]
    [InlineData(1999, 6f, false)]
    [InlineData(2025, -1f, false)]
    public void UploadRulesOnTheMeasurement(int year, float duration, bool valid)
    {
        var measurement = new Measurement { StartTimestampUTC = new DateTime(year, 1, 2), Duration = duration };
        // A start in 1999 or a negative duration each make the measurement invalid. A 2025 start
        // with a positive duration passes.
        Assert.Equal(valid, Validator.TryValidateObject(measurement, new ValidationContext(measurement), null, true));
    }
}
