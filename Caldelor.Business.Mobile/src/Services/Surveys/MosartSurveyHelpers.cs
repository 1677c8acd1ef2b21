using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using Caldelor.Business.Mobile.Data.Models.Survey;
namespace Caldelor.Business.Mobile.Services.Surveys
{
    public static class MosartSurveyHelpers
    {
        /// <summary>
        /// A survey counts as MOSART when any question id contains "mosart[", so a survey mixing
        /// other questions still qualifies.
        /// </summary>
        public static bool IsMosartSurvey(Survey survey)
        {
            return survey.Questions.Any(x => x.Id.Contains("mosart["));
        }

        public static SoundScapeProfile GetSoundScapeProfile(LiveSurvey liveSurvey)
        {
            // Null entries are skipped; when several answers match one key, only the first is
            // used.
            IEnumerable<CompletedSurveyQuestion> completedSurveyQuestions = liveSurvey.CompletedQuestions.Where((CompletedSurveyQuestion question) => question != null);
            CompletedSurveyQuestion completedSurveyQuestion = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[pleasantness]")).FirstOrDefault();
            CompletedSurveyQuestion completedSurveyQuestion2 = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[livelyness]")).FirstOrDefault();
            CompletedSurveyQuestion completedSurveyQuestion3 = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[calmness]")).FirstOrDefault();
            CompletedSurveyQuestion completedSurveyQuestion4 = completedSurveyQuestions.Where((CompletedSurveyQuestion x) => x.Id.Contains("mosart[eventfulness]")).FirstOrDefault();
            // If any of the four dimensions is unanswered, the profile is built from all-zero
            // input, which places it at the origin.
            if (completedSurveyQuestion == null || completedSurveyQuestion2 == null || completedSurveyQuestion3 == null || completedSurveyQuestion4 == null)
            {
                return new SoundScapeProfile(default(SoundScapeDimensionsInput));
            }
            SoundScapeDimensionsInput item = default(SoundScapeDimensionsInput);
            // Each response is read as a number and mapped by (1 - r) * 2 - 1, e.g. 0 gives 1, 0.5
            // gives 0, 1 gives -1. float.Parse reads the invariant format the answers are stored in
            // and throws on a non-numeric or empty response.
            item.Pleasantness = (1f - float.Parse(completedSurveyQuestion.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            item.Eventfulness = (1f - float.Parse(completedSurveyQuestion4.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            item.Livelyness = (1f - float.Parse(completedSurveyQuestion2.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            item.Calmness = (1f - float.Parse(completedSurveyQuestion3.Response.ElementAt(0), CultureInfo.InvariantCulture)) * 2f - 1f;
            return new SoundScapeProfile(item);
        }

        /// <summary>
        /// Returns the fraction reached after the current question; feedback questions are left out
        /// of the total, so the value can exceed 1 while they are shown, and a survey with only
        /// feedback questions divides by zero.
        /// </summary>
        public static float ProgressToResult(LiveSurvey liveSurvey)
        {
            float num = liveSurvey.Survey.Questions.Where((SurveyQuestion x) => !x.Id.Contains("feedback")).Count();
            return ((float)liveSurvey.CurrentQuestionIndex + 1f) / num;
        }
    }
}
