/*
 * Handles answers to the soundscape survey. IsMosartSurvey recognises the survey by a marker in
 * its question ids. GetSoundScapeProfile finds the four rated dimensions among the completed
 * answers and builds a SoundScapeProfile from them. ProgressToResult reports how far the user has
 * moved through the questions that lead to a result.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Caldelor.Business.Mobile.Data.Models.Survey;
namespace Caldelor.Business.Mobile.Services.Surveys
{
    public static class MosartSurveyHelpers
    {
        public static bool IsMosartSurvey(Survey survey)
        {
            // Ordinal, case-sensitive substring match. A single matching question is enough.
            return survey.Questions.Any(x => x.Id.Contains("mosart["));
        }

        public static SoundScapeProfile GetSoundScapeProfile(LiveSurvey liveSurvey)
        {
            // Null entries in the completed list are dropped before any Id is read.
            IEnumerable<CompletedSurveyQuestion> completedSurveyQuestions = liveSurvey.CompletedQuestions.Where((CompletedSurveyQuestion question) => question != null);
            // Takes the first answer whose id contains the key; any later duplicates are ignored.
            CompletedSurveyQuestion pleasantnessQuestion = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[pleasantness]")).FirstOrDefault();
            CompletedSurveyQuestion livelynessQuestion = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[livelyness]")).FirstOrDefault();
            CompletedSurveyQuestion calmnessQuestion = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[calmness]")).FirstOrDefault();
            CompletedSurveyQuestion eventfulnessQuestion = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[eventfulness]")).FirstOrDefault();
            // If any dimension is missing, the profile is built from all-zero input, which puts
            // the point at the origin: distance 0 and quadrant 0.
            if (pleasantnessQuestion == null || livelynessQuestion == null || calmnessQuestion == null || eventfulnessQuestion == null)
            {
                return new SoundScapeProfile(default(SoundScapeDimensionsInput));
            }
            SoundScapeDimensionsInput input = default(SoundScapeDimensionsInput);
            // Each response is read as a number and mapped by (1 - r) * 2 - 1, e.g. 0 gives 1, 0.5
            // gives 0, 1 gives -1. float.Parse reads the invariant format the answers are stored in
            // and throws on a non-numeric or empty response.
            input.Pleasantness = (1f - float.Parse(pleasantnessQuestion.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            input.Eventfulness = (1f - float.Parse(eventfulnessQuestion.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            input.Livelyness = (1f - float.Parse(livelynessQuestion.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            input.Calmness = (1f - float.Parse(calmnessQuestion.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            return new SoundScapeProfile(input);
        }

        public static float ProgressToResult(LiveSurvey liveSurvey)
        {
            // Questions whose id contains "feedback" do not count toward the result.
            float resultQuestionCount = liveSurvey.Survey.Questions.Where((SurveyQuestion x) => !x.Id.Contains("feedback")).Count();
            // CurrentQuestionIndex is zero-based. With 5 counted questions and index 1, progress
            // is (1 + 1) / 5 = 0.4. With no counted questions, float division yields infinity
            // rather than throwing.
            return ((float)liveSurvey.CurrentQuestionIndex + 1f) / resultQuestionCount;
        }
    }
}
