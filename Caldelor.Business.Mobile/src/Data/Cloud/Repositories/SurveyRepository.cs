/*
 * Fetches surveys from the cloud API through the GetAsync helper of BaseCloudRepository and turns
 * each SurveyDTO into a Survey with ToModel. GetSurveysAsync reads the whole list at /Survey, and
 * GetSurveyAsync reads one survey at /Survey/{id}.
 */
using Caldelor.Business.Mobile.Storage.Cloud.Repositories;
using Caldelor.Business.Mobile.Storage.Cloud.Infrastructure;
using Caldelor.Business.Mobile.Data.Models.Survey;
using Caldelor.Business.Mobile.Data.Cloud.Repositories;
using Caldelor.Presentation.MobileWebApi.DTO.Survey;

namespace Caldelor.Business.Mobile.Data.Cloud.Repositories;

public class SurveyRepository : BaseCloudRepository
{
    public SurveyRepository(CloudHttpClient cloudHttpClient) : base(cloudHttpClient)
    {
    }

    public async Task<IList<Survey>> GetSurveysAsync()
    {
        var dtoSurveys = await GetAsync<IList<SurveyDTO>>($"/Survey");
        return dtoSurveys.Select((surveyDto) => surveyDto.ToModel()).ToList();
    }
    
    public async Task<Survey?> GetSurveyAsync(string id)
    {
        // id is placed into the path as given, without escaping.
        return (await GetAsync<SurveyDTO>($"/Survey/{id}")).ToModel();
    }
}
