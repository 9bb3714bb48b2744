/*
 * Fetches the curriculum details from the REST API and turns RestSharp's callback-based call into
 * an awaitable task. The client is created once per instance from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class ClassesDataAccess
    {
        RestClient restClient;

        public ClassesDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAllCurriculumDetailsAsync()
        {
            // The callback completes this source, and the method then returns the awaited response
            // to the caller.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Curriculum/GetCurriculumDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // ErrorException marks a failed exchange and is wrapped as the inner
                    // exception. Status codes are not checked, so callers must inspect the
                    // response.
                    if (restResponse.ErrorException != null)
                    {
                        tcs.SetException(new ApplicationException("Error retrieving response.", restResponse.ErrorException));
                        return;
                    }
                    tcs.SetResult(restResponse);
                });
            }
            catch (Exception ex)
            {
            }
            return await tcs.Task;
        }
        #endregion
    }
}
