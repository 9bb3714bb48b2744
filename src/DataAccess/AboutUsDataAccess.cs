/*
 * Fetches the about-us details from the REST API and wraps RestSharp's callback-based call in an
 * awaitable task. The client is built once per instance from the base address in Global.
 */
using RestSharp;
using System;
using System.Threading.Tasks;

namespace caldevik.DataAccess
{
    public class AboutUsDataAccess
    {
        RestClient restClient;

        public AboutUsDataAccess()
        {
            restClient = new RestClient(Global.APIBaseURL);
        }

        #region Get
        public async Task<IRestResponse> GetAboutUsDetailsAsync()
        {
            // Completed from the ExecuteAsync callback; awaiting its task suspends the caller
            // until the response arrives.
            var tcs = new TaskCompletionSource<IRestResponse>();

            try
            {
                var request = new RestRequest("/Welcome/GetAboutUsDetails", Method.GET);
                request.AddHeader("Authorization", "AuthorizedToken");

                restClient.ExecuteAsync(request, restResponse =>
                {
                    // A transport failure faults the task with a wrapping exception. Any other
                    // response, whatever its HTTP status, is returned for the caller to check.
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
