/*
 * Fetches the Korean term list from the REST API and returns it through an awaitable task built
 * over RestSharp's callback call. The client is made once per instance from the base address in
 * Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class TaekwondoTermsDataAccess
    {
        RestClient restClient;

        public TaekwondoTermsDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region GET
        public async Task<IRestResponse> GetAllKoreanTermsAsync()
        {
            // The callback completes this source, so the caller awaits the raw response.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/KoreanTerm/GetKoreanTermDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // Only a transport-level error faults the task. A non-success status still
                    // arrives as a normal response.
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
