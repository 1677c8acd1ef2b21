/*
 * Tracks a user's position in a survey's ordered question list and keeps one response per question
 * position. Navigation moves a single index forward or back within 0 to Count - 1, and Respond
 * stores the current question's answer in an array slot at that same index, replacing any earlier
 * answer to it. Complete turns the survey and that array into a CompletedSurvey and marks the
 * survey completed, after which Respond throws.
 */
using System.Globalization;
using Caldelor.Business.Mobile.Data.Models.Survey;

namespace Caldelor.Business.Mobile.Services.Surveys;

/// <summary>
/// A representation of an active/running survey.
/// </summary>
public class LiveSurvey
{
    public Survey Survey { get; init; }
    public SurveyQuestion CurrentQuestion => Survey.Questions[_currentQuestionIndex];
    /// <summary>
    /// Uses the current index, not the number of answered questions: question index 2 of 5 gives
    /// 0.4, and since the index stops at Count - 1 the value tops out at 0.8 for five questions.
    /// </summary>
    public float Progress => (float) _currentQuestionIndex / Survey.Questions.Count;
    public bool IsCompleted => _isCompleted;
    public int CurrentQuestionIndex => _currentQuestionIndex;
    /// <summary>
    /// Read-only wrapper over the live array, sized to the question count; a slot stays null until
    /// its question gets a response.
    /// </summary>
    public IReadOnlyList<CompletedSurveyQuestion> CompletedQuestions => Array.AsReadOnly(_completedQuestions);

    private bool _isCompleted;
    private int _currentQuestionIndex;
    private CompletedSurveyQuestion[] _completedQuestions;

    public LiveSurvey(Survey survey)
    {
        Survey = survey;
        _completedQuestions = new CompletedSurveyQuestion[survey.Questions.Count];
    }

    public bool HasNextQuestion()
    {
        // With three questions this is true at indexes 0 and 1 and false at 2, the last index.
        return _currentQuestionIndex < Survey.Questions.Count - 1;
    }

    public SurveyQuestion? PeekNextQuestion()
    {
        if (!HasNextQuestion())
        {
            return null;
        }

        return Survey.Questions[_currentQuestionIndex + 1];
    }

    public SurveyQuestion GoToNextQuestion()
    {
        if (!HasNextQuestion())
        {
            throw new InvalidOperationException("Cannot go to next question, this is the last question");
        }
        _currentQuestionIndex++;

        return CurrentQuestion;
    }
    
    public bool HasPreviousQuestion()
    {
        return _currentQuestionIndex > 0;
    }

    public SurveyQuestion? PeekPreviousQuestion()
    {
        if (!HasPreviousQuestion())
        {
            return null;
        }

        return Survey.Questions[_currentQuestionIndex - 1];
    }

    public SurveyQuestion GoToPreviousQuestion()
    {
        if (_currentQuestionIndex == 0)
        {
            throw new InvalidOperationException("Cannot go to previous question, this is the first question");
        }
        _currentQuestionIndex--;

        return CurrentQuestion;
    }

    public CompletedSurveyQuestion Respond(float numberResponse)
    {
        // Formats with up to two decimals, e.g. 3.456 becomes "3.46" and 3 becomes "3", with the
        // invariant separator that validation and the profile read.
        return Respond(numberResponse.ToString("0.##", CultureInfo.InvariantCulture));
    }
    
    public CompletedSurveyQuestion Respond(params string[] responses)
    {
        if (_isCompleted)
        {
            throw new InvalidOperationException("Cannot respond to a completed survey");
        }
        var completedQuestion = CompletedSurveyQuestion.FromSurveyQuestionAndResponse(CurrentQuestion, responses);
        // Indexed by position, so answering the same question again overwrites its earlier
        // CompletedSurveyQuestion.
        _completedQuestions[_currentQuestionIndex] = completedQuestion;
        
        return completedQuestion;
    }
    
    public CompletedSurvey Complete()
    {
        if (_completedQuestions.Length != Survey.Questions.Count)
        {
            throw new InvalidOperationException("Cannot complete survey before all questions have been answered");
        }
        var completedSurvey = CompletedSurvey.FromSurveyAndCompletedQuestions(Survey, _completedQuestions);
        // Set only after the CompletedSurvey is built, so if that construction throws the survey
        // still accepts responses.
        _isCompleted = true;
        
        return completedSurvey;
    }

}
