/*
 * Converts measurements between the app's data models and the mobile web API DTOs, with Mapperly
 * supplying the bodies of these partial methods. The public extension methods are the entry
 * points, and Mapperly uses the private methods below for nested acoustics, coordinates, completed
 * surveys and their questions. The MeasurementDTO overload sends the server Id into CloudId, while
 * the create-or-update path maps by matching property names only.
 */
namespace Caldelor.Business.Mobile.Storage.Cloud.Repositories;

using Riok.Mapperly.Abstractions;

[Mapper]
public static partial class MeasurementMapper
{
    // Measurement to CreateOrUpdateMeasurementDTO
    public static partial Presentation.MobileWebApi.DTO.Measurement.CreateOrUpdateMeasurementDTO ToDTO(this Data.Models.Measurement model);

    // CreateOrUpdateMeasurementDTO to Measurement
    public static partial Data.Models.Measurement ToModel(this Presentation.MobileWebApi.DTO.Measurement.CreateOrUpdateMeasurementDTO dto);

    // MeasurementDTO to Measurement
    [MapProperty(nameof(Presentation.MobileWebApi.DTO.Measurement.MeasurementDTO.Id), nameof(Data.Models.Measurement.CloudId))]
    public static partial Data.Models.Measurement ToModel(this Presentation.MobileWebApi.DTO.Measurement.MeasurementDTO dto);

    // DeviceInformation to DeviceInformationDTO
    public static partial Presentation.MobileWebApi.DTO.Measurement.DeviceInformationDTO ToDTO(this Data.Models.DeviceInformation model);

    // Helper mapping methods for explicit type conversions
    private static partial Presentation.MobileWebApi.DTO.Measurement.AcousticsDTO MapToAcousticsDTO(Data.Models.Acoustics source);
    private static partial Presentation.MobileWebApi.DTO.Measurement.CoordinatesDTO MapToCoordinatesDTO(Data.Models.Coordinates source);
    private static partial Presentation.MobileWebApi.DTO.Survey.CompletedSurveyDTO MapToCompletedSurveyDTO(Data.Models.Survey.CompletedSurvey source);
    private static partial Presentation.MobileWebApi.DTO.Survey.CompletedSurveyQuestionDTO MapToCompletedSurveyQuestionDTO(Data.Models.Survey.CompletedSurveyQuestion source);

    /// <summary>
    /// Turns the model's ICollection of answered questions into the List the DTO holds, each
    /// element going through MapToCompletedSurveyQuestionDTO; the overload below does the reverse,
    /// chosen by parameter type.
    /// </summary>
    private static partial System.Collections.Generic.List<Presentation.MobileWebApi.DTO.Survey.CompletedSurveyQuestionDTO> MapToList(System.Collections.Generic.ICollection<Data.Models.Survey.CompletedSurveyQuestion> source);
    /// <summary>
    /// The question type is a model enum but travels as text in the DTO, and
    /// MapToSurveyQuestionType turns it back, so both sides must agree on the same member names.
    /// </summary>
    private static partial string MapToString(Data.Models.Survey.SurveyQuestionType source);

    /// <summary>
    /// The methods from here down serve the ToModel paths, rebuilding model objects from API
    /// responses.
    /// </summary>
    private static partial Data.Models.Acoustics MapToAcoustics(Presentation.MobileWebApi.DTO.Measurement.AcousticsDTO source);
    private static partial Data.Models.Coordinates MapToCoordinates(Presentation.MobileWebApi.DTO.Measurement.CoordinatesDTO source);
    private static partial Data.Models.Survey.CompletedSurvey MapToCompletedSurvey(Presentation.MobileWebApi.DTO.Survey.CompletedSurveyDTO source);
    private static partial Data.Models.Survey.CompletedSurveyQuestion MapToCompletedSurveyQuestion(Presentation.MobileWebApi.DTO.Survey.CompletedSurveyQuestionDTO source);
    private static partial System.Collections.Generic.List<Data.Models.Survey.CompletedSurveyQuestion> MapToList(System.Collections.Generic.ICollection<Presentation.MobileWebApi.DTO.Survey.CompletedSurveyQuestionDTO> source);
    private static partial Data.Models.Survey.SurveyQuestionType MapToSurveyQuestionType(string source);
}
