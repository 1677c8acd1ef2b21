/*
 * Validates an answer to a survey question, given as an array of strings with one string per
 * entry. Each check throws on the first rule broken, with ArgumentException, FormatException or
 * ArgumentOutOfRangeException, and returns nothing on success. The common checks run first, then
 * the checks chosen by the question type.
 */
using System.Globalization;

namespace Caldelor.Business.Mobile.Data.Models.Survey;

using System;
using System.Linq;

public static class SurveyQuestionTypeExtensions
{
    /// <summary>
    /// An optional question left without an answer passes; any answer given, optional or not, is
    /// checked against the rules of its type.
    /// </summary>
    public static void ValidateResponse(this SurveyQuestionType type, SurveyQuestion question,
        params string[] response)
    {
        if (question.IsOptional)
        {
            ValidateOptionalResponse(question, response);
            if (response.Length == 0)
                return;
        }

        // Nulls are rejected before the length check, which would otherwise fail on r.Length.
        ValidateNoNullResponse(response);
        // 9000 characters is the longest any single entry may be; an entry of 9001 characters
        // throws.
        ValidateMaxTextLength(response, 9000);
        switch (type)
        {
            case SurveyQuestionType.Text:
                // Single-answer types need exactly one entry.
                ValidateSingleResponse(response);
                break;
            case SurveyQuestionType.Select:
                ValidateSingleResponse(response);
                // Entries are compared with Options.Contains, so "Neutral" fails where the option
                // is "neutral".
                ValidateShouldBeOption(question, response);
                break;
            case SurveyQuestionType.SelectOther:
                ValidateSingleResponse(response);
                break;
            // MultiSelect sets no bound on the count, so an empty array or a repeated option
            // passes.
            case SurveyQuestionType.MultiSelect:
                ValidateShouldBeOption(question, response);
                break;
            case SurveyQuestionType.MultiSelectOther:
                // An entry counts as "other" when it is not in Options. With Options {"A","B"},
                // ["A","x"] passes and ["x","y"] throws.
                ValidateOnlyOneOther(question, response);
                break;
            case SurveyQuestionType.Ratio:
                ValidateSingleResponse(response);
                // Both bounds are inclusive: 0 and 1 pass, while -0.1 and 1.01 throw.
                ValidateNumber(response, 0f, 1f);
                break;
        }
    }

    private static void ValidateNoNullResponse(string[] response)
    {
        if (response.Any(r => r == null))
            throw new ArgumentException("Response cannot be null");
    }
    
    private static void ValidateMaxTextLength(string[] response, int maxLength)
    {
        if (response.Length == 0)
            return;
        // Max throws on an empty sequence, hence the early return above.
        if (response.Max(r => r.Length) > maxLength)
            throw new ArgumentException($"Response is too long");
    }

    private static void ValidateSingleResponse(string[] response)
    {
        if (response.Length == 0)
            throw new ArgumentException("A response is required");
        if (response.Length > 1)
            throw new ArgumentException("Only a single response is allowed");
    }

    private static void ValidateShouldBeOption(SurveyQuestion question, string[] response)
    {
        if (!response.All(r => question.Options.Contains(r)))
            throw new ArgumentException("Selected option is not in the list of options");
    }

    private static void ValidateOnlyOneOther(SurveyQuestion question, string[] response)
    {
        if (response.Count(r => !question.Options.Contains(r)) > 1)
            throw new ArgumentException("Only one 'other' option is allowed");
    }

    private static void ValidateNumber(string[] response, float? min, float? max)
    {
        float parsedNumber;
        // Only the first entry is read. The invariant culture means "0.5" parses on any device,
        // and "0,5" is never read as 0.5.
        if (!float.TryParse(response[0], CultureInfo.InvariantCulture, out parsedNumber))
            throw new FormatException("Response should be a number");

        // A null bound skips its check.
        if (min.HasValue && parsedNumber < min.Value)
            throw new ArgumentOutOfRangeException($"Response should be greater than {min.Value}");
        
        if (max.HasValue && parsedNumber > max.Value)
            throw new ArgumentOutOfRangeException($"Response should be less than {max.Value}");
    }

    private static void ValidateOptionalResponse(SurveyQuestion question, string[] response)
    {
        if (!question.IsOptional)
            return;
        response = [""];
    }
}

public enum SurveyQuestionType
{
    Text,
    Select,
    SelectOther,
    MultiSelect,
    MultiSelectOther,
    Ratio,
}
