/*
 * Fetches a survey once and shares the in-flight task. BeginGetSurveyAsync starts the fetch.
 * GetSurveyAsync waits up to a timeout for it and returns a built-in template if the fetch failed,
 * was cancelled, threw or is still running. GetSurveyAsync reads the task that BeginGetSurveyAsync
 * creates, so Begin must be called first.
 */
using System;
using System.Threading.Tasks;
using Caldelor.Business.Mobile.Data.Cloud.Repositories;
using Caldelor.Business.Mobile.Data.Models.Survey;
namespace Caldelor.Business.Mobile.Services.Surveys
{
    public class SurveyService
    {
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(3.0);

        private readonly SurveyRepository _surveyRepository;

        private Task<Survey> _surveyFetchTask;

        public SurveyService(SurveyRepository surveyRepository)
        {
            _surveyRepository = surveyRepository;
        }

        public async Task<Survey> BeginGetSurveyAsync()
        {
            if (_surveyFetchTask == null)
            {
                _surveyFetchTask = _surveyRepository.GetSurveyAsync("noise_awareness_day");
            }
            return await _surveyFetchTask;
        }

        public async Task<Survey> GetSurveyAsync(TimeSpan? timeout = null)
        {
            timeout = timeout ?? defaultTimeout;
            Survey fallback = NADSurveyTemplate.noise_awareness_day;
            if (_surveyFetchTask.IsFaulted || _surveyFetchTask.IsCanceled)
            {
                return fallback;
            }
            try
            {
                // With the default 3 s timeout and a fetch that takes 5 s, the delay wins and the
                // template is returned. The fetch keeps running and a later call can get its
                // result.
                if (await Task.WhenAny(_surveyFetchTask, Task.Delay(timeout.Value)) == _surveyFetchTask)
                {
                    fallback = await _surveyFetchTask;
                }
            }
            catch
            {
            }
            return fallback;
        }
    }
}
