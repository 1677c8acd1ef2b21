/*
 * Wraps one text message, which may be null when none is set.
 */
namespace Caldelor.Presentation.MobileWebApi.DTO.Errors;

public class ErrorResultDTO
{
    public string? Message { get; set; }
}
